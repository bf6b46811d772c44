/*
 * Shows a reward-box gauge that fills up to REWARD_POINT_MAX and switches among three views:
 * waiting, filling and ready to open. Refresh reads current stamina as the active point and the
 * box points from a PlayerTimeBox. SetWinningRewardUI then sets the gauge, the box image and the
 * visible view for the chosen state. In Wait a countdown runs, and when it ends the box info is
 * requested again and fed back into Refresh. OnClick opens the box only in Open, after an
 * inventory check. A successful result shows the reward popup and resets the points to zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Evdebex.StringTable;
using TelteRex.Util;
using Evdebex.UserData;
using Evdebex.Box;
using Champion.Game;
using Champion.UI;
using Evdebex.Rewards;

public class UIWinningReward : MonoBehaviour
{
    /// <summary>
    /// Upper bound for rewardPoint; the slider shows points divided by this value.
    /// </summary>
    public static readonly int REWARD_POINT_MAX = 10;

    [SerializeField]
    private UIRemainTime remainTime;

    /// <summary>
    /// Values are used as indices into listState and listBoxTexture, so those lists need entries in
    /// Wait, Normal, Open order.
    /// </summary>
    public enum WinningRewardState
    {
        Wait,
        Normal,
        Open
    }

    //현재 액션 포인트
    private int _activePoint = 0;
    private int activePointMax;
    //현재 보상 포인트
    [SerializeField]
    private UILabelHelper labelRewardPoint;

    private int _rewardPoint = 0;
    [SerializeField]
    private UISlider sliderRewardPoint;

    /// <summary>
    /// ChangeState hides the object at this index before showing the new one.
    /// </summary>
    private WinningRewardState state = WinningRewardState.Normal;

    [SerializeField]
    private List<GameObject> listState = new List<GameObject>();

    [SerializeField]
    private List<UITexture> listBoxTexture = new List<UITexture>();

    public int activePoint{
        get { return _activePoint; }
        set { _activePoint = value; }
    }

    public int rewardPoint{
        get { return _rewardPoint; }
		// Clamped to 0..10: setting 12 stores 10, and setting -1 stores 0.
		set { _rewardPoint = Mathf.Clamp(value, 0, REWARD_POINT_MAX);}
    }

    public bool isActive{
        get { return _activePoint > 0; }
    }

    /// <summary>
    /// 보물상자 갱신
    /// </summary>
    /// <param name="timeBox">Time box.</param>
    public void Refresh(PlayerTimeBox timeBox)
    {
        if (null == timeBox)
            return;

        SetActivePoint((int)PCDataManager.instance.CurrentStamina, (int)PCDataManager.instance.MaxChargeStamina);
        SetWinningRewardUI(timeBox.winningbox_point);
    }

    //초기화
    public void Reset()
    {
        SetWinningRewardUI(0);
    }

    #region WINNING_BOX

    public void SetWinningRewardUI(int point)
    {
        // Runs before the new state is picked, so it checks the previous state.
        SetPoint(point);
		BoxData boxData = TimeBox.GetWinningBoxData ();
        if (null == boxData)
            return;

        // A full gauge means Open whatever the stamina; otherwise zero stamina means Wait, and any
        // stamina means Normal. For example, 10 points with 0 stamina still gives Open.
        if (rewardPoint >= REWARD_POINT_MAX)
        {
            SetBoxImageUI(boxData.BoxImage, WinningRewardState.Open);
            ChangeState(WinningRewardState.Open);
        }
        else if (!isActive)
        {
            SetBoxImageUI(boxData.BoxImage, WinningRewardState.Wait);
            ChangeState(WinningRewardState.Wait);
        }
        else if (isActive)
        {
            SetBoxImageUI(boxData.BoxImage,WinningRewardState.Normal);
            ChangeState(WinningRewardState.Normal);
        }
    }

    void SetPoint(int point)
    {
        if (null == labelRewardPoint || null == sliderRewardPoint)
            return;
        
		// While in Wait, the points, label and slider keep their old values; the first call after
		// leaving Wait updates them.
		if (state != WinningRewardState.Wait)
        {
            rewardPoint = point;
            labelRewardPoint.DoRefresh(new object[] { rewardPoint, REWARD_POINT_MAX });

            // For example, 4 points gives a slider value of 0.4.
            float percent = Mathf.Clamp01(((float)rewardPoint / (float)REWARD_POINT_MAX));
            sliderRewardPoint.value = percent;

            NotificationExtension.SetWinningReward(rewardPoint);
        }
    }

    void SetBoxImageUI(string boxImage, WinningRewardState state)
    {
        if (listBoxTexture.Count == 0)
            return;

        int index = (int)state;
        listBoxTexture[index].SetTexture(boxImage);
    }

    void SetActivePoint(int currentPoint, int maxPoint)
    {
        activePointMax = maxPoint;
        activePoint = currentPoint;
    }

    void ChangeState(WinningRewardState newState)
    {
        if (listState.Count == 0)
            return;
        
        // If newState equals the current state, its object is hidden and then shown again.
        listState[((int)state)].SetActive(false);
        state = newState;
		listState[((int)newState)].SetActive(true);
        if (state == WinningRewardState.Wait)
        {
            // 상단 오픈 시간 갱신
            DateTime remainDT = CommonUtil.UTCNow + PCDataManager.instance.ChargeRemain;
            remainTime.Set(remainDT);

            // 상단 갱신 시간 만료 종료 시점 이벤트 등록
            remainTime.Finished -= OnWaitTimeExpired;
            remainTime.Finished += OnWaitTimeExpired;
        }
        else
        {
            // 상단 갱신 시간 만료 종료 시점 이벤트 삭제
            remainTime.Finished -= OnWaitTimeExpired;
        }
    }

    /// <summary>
    /// Requests fresh box info once and unsubscribes itself, so each countdown triggers only one
    /// request.
    /// </summary>
    private void OnWaitTimeExpired()
    {
        // 상단 이벤트 타이머 만료
        TimeBoxService.RequestTimeBoxInfo(OnResultTimeBoxInfo);

        // 이벤트 핸들러 삭제
        remainTime.Finished -= OnWaitTimeExpired;
    }

    //보물상자 오픈 버튼 클릭
    public void OnClick()
    {
        if(state != WinningRewardState.Open)
        {
            return;
        }

		// USER_TREASURE_BOX_WINNING.xml 받아오기
		BoxData boxData = TimeBox.GetWinningBoxData();
		// The open request is sent only from the callback that CheckInventory receives.
		ResourceShortage.CheckInventory(boxData.InventoyCheckValue,
			() =>
		     {
				// 요청하고 결과 오는 동안 처리와 같이 처리
				TimeBoxService.RequestWinningBoxOpen(OnWinningBoxResult);
		     });
    }
    #endregion

    #region 인터페이스

    //상단 보물상자 결과
    public void OnWinningBoxResult(global::TelteRex.MaldivesResult result, PlayerTimeBox timeBox, Intent it = null)
    {

        if (result.isSuccess == true)
        {
            if (null != it)
            {
                // The result intent carries the box id under "BOX_ID" and the rewards under
                // "REWARD_LIST".
                int ticket_id = (int)it["BOX_ID"];
				var reward = it["REWARD_LIST"] as List<GameItemReward>;

				UIPopupUtil.ShowBoxOpenPopup(ticket_id, reward, -1, null);
            }

            // Stamina is read again before Reset sets the points to zero and picks the state.
            SetActivePoint((int)PCDataManager.instance.CurrentStamina, (int)PCDataManager.instance.MaxChargeStamina);
            Reset();
        }
        else
        {   
            // On failure only the error popup is shown, and the gauge and state stay as they were.
            UIPopupShortcut.CreateServerRequestFailed(result);
        }

    }

    public void OnResultTimeBoxInfo(TelteRex.MaldivesResult result, PlayerTimeBox timeBox)
	{
		if (result.isSuccess)
		{
			Refresh(timeBox);
		}
        else
        {
            UIPopupShortcut.CreateServerRequestFailed(result);
        }
    }

    #endregion
}
