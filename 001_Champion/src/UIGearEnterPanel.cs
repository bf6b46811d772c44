/*
 * Entry panel of gear management, which also handles the entry into omega fusion. OnEnter puts the
 * mode in glove menu mode, reads whether omega fusion is unlocked and whether its tutorial is
 * still pending, greys out the modify button when it is disabled, sets up the season-set
 * notification icons and subscribes a one-shot handler that places the indicator over the omega
 * object. OnClickOmegaFusion shows a monologue when fusion is locked. When it is unlocked, it
 * plays the pending tutorial and runs again once through OnTutorialEnd, or plays the season
 * cutscene before the laboratory, or goes straight to the laboratory. OnExit removes the tutorial
 * listener.
 */
using System.Collections.Generic;
using Evdebex;
using TelteRex;
using Evdebex.GameItem;
using Evdebex.Tutorial;
using Evdebex.Xml;
using Evdebex.GearSet;
using Evdebex.Constants;
using Evdebex.StringTable;
using Champion;
using Champion.Game;
using Champion.UI;
using Champion.SceneManagement;
using UnityEngine;

public class UIGearEnterPanel : UIPanelActivity
{
    #region Components

    [SerializeField]
    private GameObject monologue = null;

    [SerializeField]
    private UICustomButton _btnModify = null;

    #endregion

    /// <summary>
    /// Reads false when the object is missing or inactive in the hierarchy.
    /// </summary>
    private bool showMonologue
    {
        get { return (monologue != null && monologue.activeInHierarchy); }
        set
        {
            if (monologue != null)
                monologue.SetActive(value);
        }
    }

    /// <summary>
    /// Holds the fusion tutorial id only while the constant exists and the tutorial isn't
    /// completed; it is cleared once that tutorial ends.
    /// </summary>
    private System.Nullable<int> omegaFusionTutorialId;
    private bool activeOmegaFusion = false;

    private GearSetData seasonSet = null;
    
    #region Overrides
    
    public override void OnEnter()
    {
        base.OnEnter();

        // 모드 상태 초기화
        var mode = MonoSingleton<GameModeManager>.instance.GetGameModeOfType(GameType.GearManagementMode) as GearManagementMode;
        mode.SetMenuMode(eMenuMode.GLOVE_MODE);

        showMonologue = false;

        // 오메가 융합 고유화 튜토리얼
        activeOmegaFusion = ContentsUnlock.IsUnlock("OmegaFusion");

        omegaFusionTutorialId = null;
        if (ConstantTable.Instance.Exists(ConstantsType.OMEGA_FUSION_TUTORIAL_ID))
        {
            int tutorialId = (int) ConstantTable.Instance.Get(ConstantsType.OMEGA_FUSION_TUTORIAL_ID);

            if (MonoSingleton<OutGameTutorialManager>.instance.IsOutGameCompleteTutorial(tutorialId) == false)
                omegaFusionTutorialId = tutorialId;
        }

        // 일정기간 장갑 수정 불가
        if (_btnModify != null && MonoSingleton<GameManager>.instance.GearModifyDisabled)
        {
            var strModifyDisabled = StringTable.Instance.GetItem("FeedbackToast_ThisVersionUnable");
            _btnModify.SetDisable(strModifyDisabled);
        }

        // 오메가 셋
        omegaOpen.gameObject.SetActive(false);
        omegaCanEquip.gameObject.SetActive(false);

        seasonSet = GearSetTable.Instance.GetSeasonSet();
        if(seasonSet != null)
        {
            omegaOpen.gameObject.SetActive(true);
            omegaOpen.Format(seasonSet.ID);
            omegaOpen.Refresh();
        }
        
        // 오메가 셋 착용 가능 노티
        if(omegaOpen.current == null && MonoSingleton<PCDataManager>.instance.omegaSet == null)
        {
            omegaCanEquip.gameObject.SetActive(true);
            omegaCanEquip.Refresh();
        }

        // 로비 씬에서 컨트롤러 제어를 위해 예외처리
        MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnSceneChangeEnd;
    }

    /// <summary>
    /// Unsubscribes first, so it runs once per OnEnter. It maps the omega object's world position
    /// to viewport space on its own camera, then back to world space on the indicator's camera; for
    /// example viewport (0.5, 0.5) lands at the UI camera's center. z is set to 0 to keep the
    /// indicator on the UI plane.
    /// </summary>
    private void OnSceneChangeEnd(GameSceneData scene)
    {
        MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnSceneChangeEnd;

        var tr = OmegaObjectController.GetTransform("Omega");

        if (tr != null)
        {
            var srcCam = NGUITools.FindCameraForLayer(tr.gameObject.layer);
            var dstCam = NGUITools.FindCameraForLayer(omegaIndicator.gameObject.layer);

            var relativePos = srcCam.WorldToViewportPoint(tr.transform.position);
            var pos = dstCam.ViewportToWorldPoint(relativePos);
            pos.z = 0.0f;

            omegaIndicator.position = pos;
        }
    }

    /// <summary>
    /// Ignores any other tutorial. The id is cleared before the call, so OnClickOmegaFusion skips
    /// the tutorial and goes on to the cutscene or the laboratory.
    /// </summary>
    private void OnTutorialEnd(int tutorialId)
    {
        if (omegaFusionTutorialId.HasValue == false || omegaFusionTutorialId.Value != tutorialId)
            return;

        MonoSingleton<OutGameTutorialManager>.instance.TutorialEnd -= OnTutorialEnd;

        // 1회만 실행
        omegaFusionTutorialId = null;

        OnClickOmegaFusion();
    }

    public override void OnExit()
    {
        // 이벤트용 튜토리얼에 리스너가 등록됬을 수도 있음. 해제
        if (MonoSingleton<OutGameTutorialManager>.available)
            MonoSingleton<OutGameTutorialManager>.instance.TutorialEnd -= OnTutorialEnd;

    }

    #endregion

    #region IconClick

    /// <summary>
    /// Logs a different action depending on whether the sponsor notification still exists.
    /// </summary>
    public void OnClickSponsor()
    {
        // 알림팝업을 사용자가 첫 진입 때에만 노출하고 있기 때문에 첫 진입과 그 외 구분용 LOG
        var hasNoti = NotificationExtension.Exist("Notification/Sponsor");
        LogBase.ActionName logName = hasNoti ? LogBase.ActionName.ENTER_TEAM_SPONSOR_NEW : LogBase.ActionName.ENTER_TEAM_SPONSOR;
        LogManager.instance.UserAction(logName);
    }

    [SerializeField]
    private UnityEngine.Transform omegaIndicator;

    [SerializeField]
    private UINotificationIcon omegaOpen;

    [SerializeField]
    private UINotificationIcon omegaCanEquip;

    public void OnClickOmegaFusion()
    {
        if(activeOmegaFusion)
        {
            MonoSingleton<OutGameTutorialManager>.instance.EndIndicator(CheckTimingType.GEAR_OMEGA_OPEN);

            // The listener is added before playback so that the end of the tutorial brings the
            // player back into this method.
            if (omegaFusionTutorialId.HasValue)
            {
                MonoSingleton<OutGameTutorialManager>.instance.TutorialEnd += OnTutorialEnd;
                MonoSingleton<OutGameTutorialManager>.instance.PlayTutotial(CheckTimingType.GEAR_OMEGA_OPEN);
                return;
            }

            // 오메가 스토리 컷씬 재생 필요 여부
            if (seasonSet != null && NotificationExtension.GearSet.IsShowNotice(seasonSet.ID))
            {
                // The notice is cleared before playback, so the cutscene plays only once per
                // season set.
                NotificationExtension.GearSet.ResetNotice(seasonSet.ID);

                // STORY도 컷씬 Sequence 사용.
                if (string.IsNullOrEmpty(seasonSet.CutScene) == false)
                {
                    var intent = new Intent();
                    intent.AddIntentData<List<string>>("SEQUENCE_NAME", seasonSet.Sequences);
                    intent.AddIntentData<System.Action>("ON_CUTSCENE_END", OnCutsceneEnd);

                    MonoSingleton<GameManager>.instance.Goto(seasonSet.CutScene, intent);
                    return;
                }
            }

            MonoSingleton<GameManager>.instance.Goto("OmegaLaboratory");
        }
        else
        {
            showMonologue = true;
        }
    }

    /// <summary>
    /// Runs as the cutscene callback and sends the season set id to the laboratory.
    /// </summary>
    private void OnCutsceneEnd()
    {
        Intent intent = new Intent();
        intent.AddIntentData<int>("SEASON_SET", seasonSet.ID);

        MonoSingleton<GameManager>.instance.Goto("OmegaLaboratory", intent);
    }
    #endregion IconClick

}
