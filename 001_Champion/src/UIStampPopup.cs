using System.Collections.Generic;
using TelteRex;
using Evdebex.Stamp;
using UnityEngine;

/// <summary>
/// 출석부 팝업
/// </summary>
public class UIStampPopup : UIPopupActivity
{
    #region UI data
    [SerializeField]
    private UITable     _table;
    [SerializeField]
    private UILabel     _title;
    [SerializeField]
    private UISprite    _background;
    [SerializeField]
    private GameObject  _button;
    [SerializeField]
    private int         _revisionY;
    #endregion

    private bool                        _isConfirm;
    private List<UIStampListItem>       _stampList = new List<UIStampListItem>();
    public override void OnCreate(Intent it)
    {
        // With no stamp availability, stamp info or stamp items, the popup closes and returns
        // before any list is built.
        if(CheckClosePopup())
        {
            MonoSingleton<UIPopupManager>.instance.ClosePopup();
            return;
        }

        if(it.Contains("CONFIRM"))
        {
            // _isConfirm stays false when the intent has no CONFIRM key, so the popup then behaves
            // as the attendance result and stamps today's slot.
            _isConfirm = (bool)it["CONFIRM"];       // true : 도장찍기 조건 확인을 위해 팝업 활성한 경우, false : 출석체크 결과 팝업인 경우.
        }

        // Order matters: InitResize reads _stampList, which InitListItem fills, so resizing must
        // come last.
        InitUIData();
        InitListItem ();
        InitResize();
    }

    public override void OnCreateCompleted()
    {
        base.OnCreateCompleted();

        // 접속 시 출석체크 진행 후 처리
        if(_isConfirm == false)
        {
            // This runs after creation completes so the stamp effect plays on items that
            // InitListItem has already built.
            OnStampResult();
        }
    }

    public override void OnClose()
    {
    }

    /// <summary>
    /// UI에 보여지는 데이터를 초기화. (버튼 visible, title 등)
    /// </summary>
    private void InitUIData()
    {
        if( _title)
        {
            _title.text = IxbenixsStamp.Instance.stampInfo.StampTitle;
        }

        if(_isConfirm && _button)
        {
            _button.SetActive(true);
        }
    }

    /// <summary>
    /// 도장이 차례대로 찍힌 리스트 생성 후 init
    /// </summary>
    private void InitListItem ()
    {
        List<StampRewardItemInfo> stampItemList = IxbenixsStamp.Instance.stampInfo.RewardInfo;
        if(stampItemList.Count <= 0 || _table == null)
        {
            return;
        }

        for(int i = 0; i < stampItemList.Count; ++i)
        {
            // Every slot's prefab depends on its column, so the path is chosen per index.
            string path = GetStampPathName(i);
            UIStampListItem item = GameObjectUtils.AttatchObject<UIStampListItem>(_table.transform, path);
            item.Init(stampItemList[i], _isConfirm);
            _stampList.Add(item);
        }

        // Reposition lays the new items out in the table grid after they are all attached.
        _table.Reposition();
    }

    private void InitResize()
    {
        if(_background == null || _stampList.Count <= 0 || _stampList[0] == null)
        {
            return;
        }

        UIWidget background = _background.GetComponent<UIWidget>();
        if(background == null)
        {
            return;
        }

        // Row height is the first item's widget height plus _revisionY, so every row is taken to
        // be as tall as the first slot.
        int height = _stampList[0].GetComponentInChildren<UIWidget>().height + _revisionY;
        // The background grows only for rows after the first, since the prefab already fits one
        // row.
        background.height += GetLineCount() * height;
    }

    /// <summary>
    /// 누적 출석 수가 갱신 된 후 도장을 찍는 연출
    /// </summary>
    private void OnStampResult()
    {
        UIStampListItem item = CurStampItem();
        if(item == null)
        {
            return;
        }

        item.OnResult();

        if(_button)
        {
            _button.SetActive(true);
        }
    }

    /// <summary>
    /// stampList의 index를 파라미터로 넘기면 해당 위치에 있는 prefab의 path를 리턴한다.
    /// </summary>
    /// <param name="index">0 ~ count-1</param>
    /// <returns>Prefab 경로</returns>
    private string GetStampPathName(int index)
    {
        // The column position repeats every columnLimit slots. With columnLimit 7 and
        // stampSpecialLine 7, indices 6, 13 and 20 use the special prefab.
        int nRemainder = index % IxbenixsStamp.columnLimit;
        string prefabName = nRemainder == MonoSingleton<Constants>.instance.stampSpecialLine - 1 ? "UIStampSpecialListItem" : "UIStampNormalListItem";
        return MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.LISTITEM, prefabName);
    }

    private int GetLineCount()
    {
        // Extra rows are the total rows minus one. With 10 stamps and columnLimit 7, there are 2
        // rows, so this returns 1. With 7 or fewer stamps it returns 0.
        if(_stampList.Count <= IxbenixsStamp.columnLimit)
        {
            return 0;
        }

        int nLineCount = _stampList.Count / IxbenixsStamp.columnLimit;
        if(_stampList.Count % IxbenixsStamp.columnLimit > 0)
        {
            ++nLineCount;
        }

        return nLineCount - 1;
    }

    /// <summary>
    /// 유저의 스탬프 수가 갱신된 후 해당 UIListItem 리턴
    /// </summary>
    private UIStampListItem CurStampItem()
    {
        // userStampCount is 1-based. A count of 3 maps to index 2, and a count of 0 gives null.
        int nCurIndex = IxbenixsStamp.Instance.userStampCount - 1;
        if((_stampList == null) || (nCurIndex < 0 || nCurIndex >= _stampList.Count))
        {
            return null;
        }

        return _stampList[nCurIndex];
    }

    /// <summary>
    /// UIButton Click callback
    /// </summary>
    public void OnButtonClick()
    {
        // The popup closes first, so the reward popup opens on its own even though this method
        // returns early in confirm mode.
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
        if(_isConfirm)
        {
            return;
        }

        UIStampListItem item = CurStampItem();
        if((item == null) || (item.commonReward == null))
        {
            return;
        }

        UIPopupUtil.ShowRewardPopup(new Evdebex.Rewards.RewardItem(item.commonReward._rewardType, item.commonReward._rewardID, item.commonReward._amount)
            , Evdebex.StringTable.BaseStringTable.Instance.GetItem("Popup_AttendCheckResult_Title")      // 보상 찾기
            , Evdebex.StringTable.BaseStringTable.Instance.GetItem("Popup_AttendCheckResult_Desc"));      // "찾으신 보상은 우편함에 보관되어있습니다."
    }

    /// <summary>
    /// IxbenixsStamp 데이터가 존재하지 않을 때 팝업을 닫는 method
    /// </summary>
    /// <returns>true : 팝업을 닫는다. / false : 팝업 정상출현.</returns>
    private bool CheckClosePopup()
    {
        return ( IxbenixsStamp.Available == false ) ||
            (IxbenixsStamp.Instance.stampInfo == null) || (IxbenixsStamp.Instance.stampItems == null || IxbenixsStamp.Instance.stampItems.Count <= 0);
    }
}
