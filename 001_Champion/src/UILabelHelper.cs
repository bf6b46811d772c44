/*
 * Drives the text of every UILabel under this object, either from a string-table id or from text
 * set directly. Awake collects the labels. Start reapplies any stored text and then, unless text
 * was set manually, looks up StringId. UpdateText caches the text and writes it to each label.
 * When _CheckEncoding is on, it strips bracket tags for labels that do not support encoding.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Evdebex.Xml;
using Evdebex.StringTable;

public class UILabelHelper : MonoBehaviour, CustomInspectorHelper
{
    /// <summary>
    /// Matches a bracketed word or "[-]". For example, "[ff0000]Hi[-]" becomes "Hi" once the
    /// matches are removed.
    /// </summary>
    public static readonly string EncodingPattern = @"\[(\w+?|-)\]";
    public static Regex EncodingRegex = new Regex(EncodingPattern);

    public string StringId;
    public bool _CheckEncoding = false;

    protected UILabel[] _labels = null;

    protected bool _isManualText = false;
    /// <summary>
    /// Keeps the last text even when no labels were collected, so Start can push it to the labels
    /// later.
    /// </summary>
    protected string _printTexts = string.Empty;
    public UILabel[] Labels
    {
        get
        {
            return _labels;
        }
    }

    void Start()
    {
        // The stored text is applied first, and DoRefresh then overwrites it from StringId unless
        // the text was set manually.
        UpdateText(_printTexts);

        if (!_isManualText)
            DoRefresh();
    }

    void Awake()
    {
        _labels = GetComponentsInChildren<UILabel>();
    }

    public void Show(bool show)
    {
        if (_labels == null)
            return;

        for (int i = 0; i < _labels.Length; ++i)
        {
            _labels[i].enabled = show;
        }
    }
    public void SetTextWithId(string stringId)
    {
        StringId = stringId;
        DoRefresh();
    }

    public void SetTextWithId(string stringId, params object[] objs)
    {
        StringId = stringId;
        DoRefresh(objs);
    }

    public virtual void DoRefresh()
    {
        // Returns without changing anything while the string table does not exist yet.
        if (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance == null)
            return;

        bool validStringId = !string.IsNullOrEmpty(StringId);
        if (validStringId)
        {
            string strTable = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(StringId);
            // Does not set _isManualText, so a later Start still refreshes from StringId.
            UpdateText(strTable);
        }
    }

    public virtual void DoRefresh(params object[] objs)
    {
        string str = string.Empty;

        try
        {
            bool validStringId = !string.IsNullOrEmpty(StringId);

            if (validStringId)
            {
                str = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(StringId, objs);
            }
            else
            {
                // Without a StringId, a single string argument is shown as it is, and any other
                // arguments produce empty text.
                bool validStringText = objs.Length == 1 && objs[0] is string;

                if (validStringText)
                    str = objs[0] as string;
            }

       
            UpdateText(str);
            // Marks the text as manual so Start will not replace it with the plain StringId entry.
            // If an exception occurs, for example during formatting, it is swallowed, the labels
            // keep their old text and the flag stays unset.
            _isManualText = true;
                
             
        }
        catch (Exception)
        {
        }
    }

    public virtual string Text
    {
        get
        {
            return _printTexts;
        }
        set
        {
            UpdateText(value);
            _isManualText = true;
        }
    }

    protected void UpdateText(string str)
    {
        string encodingReplaced = null;
        _printTexts = str;

        if (_labels == null)
            return;

        for (int i = 0; i < _labels.Length; ++i)
        {
            UILabel label = _labels[i];

            if (_CheckEncoding && !label.supportEncoding)
            {
                // The stripped text is computed once per call and reused for every label that
                // needs it. An empty result is recomputed for each such label because the check is
                // IsNullOrEmpty.
                if (string.IsNullOrEmpty(encodingReplaced))
                {
                    if (IsContainEncoding(str))
                    {
                        encodingReplaced = ReplaceEncodings(str);
                    }
                    else
                    {
                        encodingReplaced = str;
                    }
                }

                label.text = encodingReplaced;
            }
            else
            {
                label.text = str;
            }

            // Tells NGUI that the label changed so it rebuilds the label's display.
            label.MarkAsChanged();
        }
    }

    protected bool IsContainEncoding(string str)
    {
        return EncodingRegex.IsMatch(str);
    }

    protected string ReplaceEncodings(string str)
    {
        return EncodingRegex.Replace(str, string.Empty);
    }
}
