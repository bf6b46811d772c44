/*
 * Lets the player compose a clan mark from a background, a symbol and a decoration image, plus a
 * background color and a decoration color, and hands the result back to the popup that opened it.
 * OnCreate stores that parent popup and starts a coroutine. The coroutine builds one list item per
 * available mark texture and per configured color, lays out the tables, waits a frame and then
 * selects the first entry of each list. The public SetPickMarkItem and SetColorPickItem update the
 * preview textures and remember the chosen indices. OnMakeClick packs the five indices into a
 * comma-separated string for the parent popup and closes.
 */
using Evdebex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 클랜 마크를 수정하는 팝업
/// </summary>
public class UICreateClanMarkPopup : UIPopupActivity
{
    [SerializeField]
    private UITable backgroundColorTable = null;
    [SerializeField]
    private UITable decoColorTable = null;
    [SerializeField]
    private UITable backgroundTable = null;
    [SerializeField]
    private UITable symbolTable = null;
    [SerializeField]
    private UITable decoTable = null;

    [SerializeField]
    private UITexture backgroundTexture = null;
    [SerializeField]
    private UITexture symbolTexture = null;
    [SerializeField]
    private UITexture decoTexture = null;

    /// <summary>
    /// This is set from the intent's CREATE_CLAN_POPUP entry. While it is null, OnMakeClick returns
    /// without sending anything.
    /// </summary>
    private UICreateClanPopup parentPopup = null;

    /// <summary>
    /// All five selected indices start at 0, which matches the first entries that OnRefreshTable
    /// selects after the lists are built.
    /// </summary>
    private int selectedBackgroundIndex = 0;
    private int selectedSymbolIndex = 0;
    private int selectedDecoIndex = 0;
    private int selectedBackColorIndex = 0;
    private int selectedDecoColorIndex = 0;

    /// <summary>
    /// OnCreateColors clears both color lists before rebuilding them, while the three mark lists
    /// are only appended to.
    /// </summary>
    private List<UIColorPickItem> backgroundColorList = new List<UIColorPickItem>();
    private List<UIColorPickItem> decoColorList = new List<UIColorPickItem>();

    private List<UIClanMarkItem> backgroundList = new List<UIClanMarkItem>();
    private List<UIClanMarkItem> symbolList = new List<UIClanMarkItem>();
    private List<UIClanMarkItem> decoList = new List<UIClanMarkItem>();

    public override void OnCreate(Intent it)
    {
        parentPopup = (UICreateClanPopup)it["CREATE_CLAN_POPUP"];
        // The coroutine is started by method name. Renaming OnCreateClanMark without updating this
        // string would stop the popup from building anything.
        StartCoroutine("OnCreateClanMark");
    }


    /// <summary>
    /// 클랜 마크 만드는 코루틴
    /// </summary>
    private IEnumerator OnCreateClanMark()
    {
        // All marks and colors are created and their tables repositioned in a single frame, before
        // anything is selected.
        OnCreateMarks(ClanMarkType.BACK_GROUND, backgroundTable);
        OnCreateMarks(ClanMarkType.SYMBOL, symbolTable);
        OnCreateMarks(ClanMarkType.DECO, decoTable);
        OnCreateColors();

        backgroundTable.Reposition();
        symbolTable.Reposition();
        decoTable.Reposition();

        // Waiting for the end of the frame lets the table layout settle before the first items are
        // clicked.
        yield return new WaitForEndOfFrame();

        OnRefreshTable();
    }

    /// <summary>
    /// Selects index 0 in each list through that item's own click handler. An empty list is
    /// skipped, which leaves its preview unchanged.
    /// </summary>
    private void OnRefreshTable()
    {
        if (backgroundList.Count > 0)
        {
            backgroundList[0].OnMarkClick();
        }

        if (symbolList.Count > 0)
        {
            symbolList[0].OnMarkClick();
        }

        if (decoList.Count > 0)
        {
            decoList[0].OnMarkClick();
        }

        if (backgroundColorList.Count > 0)
        {
            backgroundColorList[0].OnColorClick();
        }

        if (decoColorList.Count > 0)
        {
            decoColorList[0].OnColorClick();
        }
    }

    /// <summary>
    /// Probes mark textures by index from 0 upward and creates an item for each one, stopping at
    /// the first missing texture. For example, if indices 0 to 2 return textures and 3 returns
    /// null, four lookups produce three items with indices 0, 1 and 2. Any texture past the first
    /// gap is never reached.
    /// </summary>
    private void OnCreateMarks(ClanMarkType type, UITable targetTable)
    {
        int sumNumber = 0;
        Texture temp = null;
        do
        {
            // A type outside the three cases leaves temp null, so the loop ends after one pass
            // without creating an item.
            switch (type)
            {
                case ClanMarkType.BACK_GROUND:
                    temp = ClanExtensions.GetClanMarkToBackground(sumNumber);
                    if (temp != null)
                    {
                        UIClanMarkItem item = GameObjectUtils.AttatchObject<UIClanMarkItem>(backgroundTable.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.LISTITEM, "ClanMarkItem"));
                        item.Initialization(sumNumber, temp, this, type);
                        backgroundList.Add(item);
                    }
                    break;
                case ClanMarkType.SYMBOL:
                    temp = ClanExtensions.GetClanMarkToSymbol(sumNumber);
                    if (temp != null)
                    {
                        UIClanMarkItem item = GameObjectUtils.AttatchObject<UIClanMarkItem>(symbolTable.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.LISTITEM, "ClanMarkItem"));
                        item.Initialization(sumNumber, temp, this, type);
                        symbolList.Add(item);

                    }
                    break;
                case ClanMarkType.DECO:
                    temp = ClanExtensions.GetClanMarkToDeco(sumNumber);
                    if (temp != null)
                    {
                        UIClanMarkItem item = GameObjectUtils.AttatchObject<UIClanMarkItem>(decoTable.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.LISTITEM, "ClanMarkItem"));
                        item.Initialization(sumNumber, temp, this, type);
                        decoList.Add(item);
                    }
                    break;
            }
            sumNumber++;
        }
        while (temp != null);
    }

    /// <summary>
    /// 배경색이랑 색깔수정한거 만드는곳
    /// </summary>
    private void OnCreateColors()
    {
        backgroundColorList.Clear();
        decoColorList.Clear();

        // Each color array may be null or empty. In that case the table and its list stay empty,
        // and OnRefreshTable then skips that list.
        if (MonoSingleton<Constants>.instance.clanBackgroundColors != null && MonoSingleton<Constants>.instance.clanBackgroundColors.Length > 0)
        {
            for (int i = 0; i < MonoSingleton<Constants>.instance.clanBackgroundColors.Length; i++)
            {
                UIColorPickItem item = GameObjectUtils.AttatchObject<UIColorPickItem>(backgroundColorTable.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ColorPickItem"));
                // The array index becomes the color's id. The final argument is true for the
                // background set and false for the deco set.
                item.Initialization(i, MonoSingleton<Constants>.instance.clanBackgroundColors[i], this, true);
                backgroundColorList.Add(item);
            }
            backgroundColorTable.Reposition();
        }

        if (MonoSingleton<Constants>.instance.clanDecoColors != null && MonoSingleton<Constants>.instance.clanDecoColors.Length > 0)
        {
            for (int i = 0; i < MonoSingleton<Constants>.instance.clanDecoColors.Length; i++)
            {
                UIColorPickItem item = GameObjectUtils.AttatchObject<UIColorPickItem>(decoColorTable.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ColorPickItem"));
                item.Initialization(i, MonoSingleton<Constants>.instance.clanDecoColors[i], this, false);
                decoColorList.Add(item);
            }
            decoColorTable.Reposition();
        }
    }

    /// <summary>
    /// 선택된 색깔 채우기
    /// </summary>
    /// <param name="selectedIndex"></param>
    public void SetColorPickItem(int selectedIndex, bool isBackground, Color targetColor)
    {
        if (isBackground)
        {
            for (int i = 0; i < backgroundColorList.Count; i++)
            {
                backgroundColorList[i].SetColorPickItem(selectedIndex);
            }
            selectedBackColorIndex = selectedIndex;
            backgroundTexture.color = targetColor;
        }
        else
        {
            for (int i = 0; i < decoColorList.Count; i++)
            {
                decoColorList[i].SetColorPickItem(selectedIndex);
            }
            selectedDecoColorIndex = selectedIndex;
            decoTexture.color = targetColor;
        }
    }

    /// <summary>
    /// 선택된 클랜마크 채우기
    /// </summary>
    /// <param name="selectedIndex"></param>
    public void SetPickMarkItem(int selectedIndex, ClanMarkType type, Texture texture)
    {
        switch (type)
        {
            case ClanMarkType.BACK_GROUND:
                for (int i = 0; i < backgroundList.Count; i++)
                {
                    backgroundList[i].SetPickMarkItem(selectedIndex);
                }
                backgroundTexture.mainTexture = texture;
                selectedBackgroundIndex = selectedIndex;
                break;
            case ClanMarkType.SYMBOL:
                for (int i = 0; i < symbolList.Count; i++)
                {
                    symbolList[i].SetPickMarkItem(selectedIndex);
                }
                symbolTexture.mainTexture = texture;
                selectedSymbolIndex = selectedIndex;
                break;
            case ClanMarkType.DECO:
                for (int i = 0; i < decoList.Count; i++)
                {
                    decoList[i].SetPickMarkItem(selectedIndex);
                }
                decoTexture.mainTexture = texture;
                selectedDecoIndex = selectedIndex;
                break;
        }

    }

    /// <summary>
    /// 확인버튼 눌렀을때
    /// </summary>
    public void OnMakeClick()
    {
        if (parentPopup == null)
            return;

        // The string order is background, background color, symbol, deco, deco color, which
        // differs from the field order. For example, background 2, background color 0, symbol 5,
        // deco 1 and deco color 3 become "2,0,5,1,3".
        parentPopup.SetSymbolMarkIds(string.Format("{0},{1},{2},{3},{4}", selectedBackgroundIndex, selectedBackColorIndex, selectedSymbolIndex, selectedDecoIndex, selectedDecoColorIndex));
        // The popup closes with OnCancel after the string is handed over, so the result reaches
        // the parent only through SetSymbolMarkIds.
        OnCancel();
    }

    public override void OnClose()
    {

    }
}
