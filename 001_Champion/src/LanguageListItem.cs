/*
 * One row in a language list. SetLanguage stores the LangId, shows the language's localized name
 * from a key built with the enum name, renames the GameObject after the language, and keeps the
 * callback that OnItemClick later invokes with this row. SetSelected swaps which of two button
 * objects is visible.
 */
using System.Collections.Generic;

using Evdebex.StringTable;
using Evdebex.Xml;

using UnityEngine;

public class LanguageListItem : MonoBehaviour
{
    public delegate void EventDelegate(LanguageListItem item);

    [SerializeField] private UILabel _label;
    [SerializeField] private GameObject btnSelect;
    [SerializeField] private GameObject btnSelected;
    
    EventDelegate onClick;

    [HideInInspector]
    public LangId langId { get; private set; }

    public void SetLanguage(LangId langId, EventDelegate click = null)
    {
        string nameKey = string.Format("Scene_OptionPopup_Language_{0}", langId);
        string text = BaseTable<LangId, Dictionary<string, string>, StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(nameKey);

        this.langId = langId;
        _label.text = text;
        gameObject.name = langId.ToString();
        onClick = click;
    }
    public void OnItemClick()
    {
        if (onClick != null) onClick(this);
    }

    public void SetSelected(bool isSelected)
    {
        btnSelect.SetActive(!isSelected);
        btnSelected.SetActive(isSelected);
    }
}
