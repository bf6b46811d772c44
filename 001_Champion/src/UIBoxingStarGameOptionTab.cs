/*
 * Options tab of the settings screen, covering effect and music volume, vibration, language choice
 * and account linking. Entering the panel copies the current Options into the controls,
 * initializes the language popup and refreshes the account buttons. It then sets isInitialized one
 * fixed update later, so value-changed callbacks raised by that setup are ignored. The account
 * handlers link the default or extra platform through GameService; on success they refresh the
 * matching platform rows and enable the account buttons according to GameService.canLogout.
 * Confirmation popups are built from PopupInfo string keys set in the inspector.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Champion;
using Champion.UI;

using Evdebex;
using Evdebex.GameAuth;
using Evdebex.StringTable;
using Evdebex.Xml;

using TelteRex;

public class UIBoxingStarGameOptionTab : UITabActivity
{
    [System.Serializable]
    struct PopupInfo
    {
        public CommonPopupType type;
        public string titleId;
        public string descId;
        public string okId;
        public string cancelId;
    }

    [Header("Options")]
    [SerializeField] private UIBoxingStarLanguageChangePopup languageChangePopup;
    [SerializeField] private UISlider soundSlider;
    [SerializeField] private UISlider bgmSlider;
    [SerializeField] private UIToggle vibrationToggle;
    [SerializeField] private GameObject vibrationObj;

    [Header("Account")]
    [SerializeField] private UIPlatformItem[] platformItems;
    [SerializeField] private UIToggle toggleDomestic;
    [SerializeField] private UIButton[] buttonsAccount;
    [SerializeField] private UITable tableButtons;

    [Header("Popups")]
    [SerializeField] private PopupInfo popupWithdraw;
    [SerializeField] private PopupInfo popupLogoutCommon;
    [SerializeField] private PopupInfo popupLogoutGameCenter;
    [SerializeField] private PopupInfo popupLogoutGooglePlay;
    [SerializeField] private PopupInfo popupLinkSuccess;
    [SerializeField] private PopupInfo popupLinkGameCenter;
    [SerializeField] private PopupInfo popupLinkGooglePlay;

    bool isInitialized = false;

    #region Options
    public void OnChangeSoundValue()
    {
        if (!isInitialized) return;
        if (soundSlider == null) return;

        int value = (int)Mathf.Clamp(soundSlider.value * 10, 0, 10);

        // The slider value is clamped to 0..1 and stored without the true flag that the music
        // handler passes, and no Apply call follows here.
        Options.SetVolume(Mathf.Clamp(soundSlider.value, 0f, 1f));
    }

    public void OnChangeBgmValue()
    {
        if (!isInitialized) return;
        if (bgmSlider == null) return;

        // The music volume is read before and after the change to detect music going from silent
        // to audible, for example from 0 to 0.1.
        float prevBGMVolume = Options.bgmVolume;

        int value = (int)Mathf.Clamp(bgmSlider.value * 10, 0, 10);

        Options.SetVolume(Mathf.Clamp(bgmSlider.value, 0f, 1f), true);
        Options.Apply();

        float currentBGMVolume = Options.bgmVolume;

        // Only that muted-to-audible transition re-runs the scene's sound setup, and only when a
        // GameManager with a scene manager exists.
        bool needResume = prevBGMVolume == 0f && currentBGMVolume > 0f;
        if (MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.sceneManager != null && needResume)
            SoundManager.OnSceneEnter(MonoSingleton<GameManager>.instance.sceneManager.sceneData);
    }

    public void OnSoundPlus()
    {
        if (soundSlider != null)
        {
            // One step is 1/numberOfSteps, so a 10-step slider moves by 0.1; the change handler
            // then clamps the result to 0..1.
            soundSlider.value += (1f / soundSlider.numberOfSteps);
        }
        OnChangeSoundValue();

    }

    public void OnSoundMinus()
    {
        if (soundSlider != null)
        {
            soundSlider.value -= (1f / soundSlider.numberOfSteps);
        }
        OnChangeSoundValue();
    }

    public void OnBgmPlus()
    {
        if (bgmSlider != null)
        {
            bgmSlider.value += (1f / bgmSlider.numberOfSteps);
        }
        OnChangeBgmValue();
    }

    public void OnBgmMinus()
    {
        if (bgmSlider != null)
        {
            bgmSlider.value -= (1f / bgmSlider.numberOfSteps);
        }
        OnChangeBgmValue();
    }

    void SetSlider(ref UISlider slider, float value)
    {
        // Clamp01 keeps stored volumes outside 0..1 from reaching the slider.
        slider.value = Mathf.Clamp01(value);
    }

    public void OnVibrationToggle()
    {
        if (!isInitialized) return;

        // Ignored until DelayedInitialize finishes, so setting the toggle in Initialize is not
        // taken as a user change.
        Options.vibration = vibrationToggle.value;
    }

    void Initialize()
    {
        if (soundSlider != null)
            SetSlider(ref soundSlider, Options.soundVolume);

        if (bgmSlider != null)
            SetSlider(ref bgmSlider, Options.bgmVolume);

        // 해외 번역 기본값 국내.
        if (toggleDomestic != null)
        {
            toggleDomestic.value = MaldivesNative.IsDomestic();

            if (tableButtons != null)
                tableButtons.repositionNow = true;
        }

        OnActiveVibrationToggle(Options.vibration);

        // 언어 선택.
        languageChangePopup.Init();

        RefreshAccountButtons();

        // This must stay last: the flag that lets the handlers above act is set only after this
        // coroutine waits one fixed update.
        StartCoroutine(DelayedInitialize());
    }

    // 초기화 이후에 Value Changed가 먼저 들어오는 문제
    // 이미 OnSoundChange등에 들어 있는 초기화의 지연처리.
    IEnumerator DelayedInitialize()
    {
        yield return YieldInstructionCache.WaitForFixedUpdate;
        isInitialized = true;
    }

    void CheckVibrationSupport()
    {
        if (!SystemInfo.supportsVibration && vibrationObj != null)
        {
            // On devices without vibration support the option object is destroyed and the field
            // cleared, so later null checks skip it.
            GameObjectUtils.SafeDestroy(vibrationObj);
            vibrationObj = null;
        }
    }

    void OnActiveVibrationToggle(bool active)
    {
        if (vibrationToggle == null)
            return;

        vibrationToggle.value = active;
    }
    #endregion
    #region LifeCycle
    public override void OnEnterPanel()
    {
        Initialize();
    }

    public override void OnLeavePanel()
    {
        languageChangePopup.OnClose();
    }

    public override void OnClose()
    {
        languageChangePopup.OnClose();
    }
    #endregion
    #region Commons
    void ShowPopup(PopupInfo info, UIPopupActivity.OnClickAction ok, UIPopupActivity.OnClickAction cancel)
    {
        string title = null;
        string desc = null;
        string ok_label = null;
        string cancel_label = null;

        if(!string.IsNullOrEmpty(info.titleId))
            title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(info.titleId);
        if (!string.IsNullOrEmpty(info.descId))
            desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(info.descId);
        if (!string.IsNullOrEmpty(info.okId))
            ok_label = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(info.okId);
        if (!string.IsNullOrEmpty(info.cancelId))
            cancel_label = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(info.cancelId);

        UIPopupUtil.ShowCommonPopup(title, desc, info.type, ok, cancel, ok_label, cancel_label);
    }
    #endregion
    #region Account
    public void OnClickDefaultPlatform()
    {
        PlatformType platform = CustomSocial.DefaultPlatform;
        // An already linked platform returns early without sending a request.
        if (GameService.IsLinked(platform)) return;

        GameService.Link(platform, delegate(MaldivesResult result, GetLinkResult linkInfo)
        {
            if (result.isSuccess)
            {
                RefreshPlatformItem(platform);
                RefreshAccountButtons();
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result, null);
            }
        });
    }

    public void OnClickExtraPlatform()
    {
        PlatformType platform = CustomSocial.ExtraPlatform;
        if (GameService.IsLinked(platform)) return;

        GameService.Link(platform, delegate(MaldivesResult result, GetLinkResult linkInfo)
        {
            if (result.isSuccess)
            {
                // Only the NEW and ALREADY link types get a popup; any other value goes straight
                // to the refresh below.
                switch (linkInfo.platformLinkType)
                {
                case PlatformLinkType.NEW: // 신규 연동
                    bool isDefaultLinked = GameService.IsLinked(CustomSocial.DefaultPlatform);
                    if (isDefaultLinked == false) // 메인 계정 미연동
                    {
                        ShowLinkDefaultPlatformPopup();
                    }
                    else
                    {
                        OnLinkSuccessExtraPlatform();
                    }
                    break;
                case PlatformLinkType.ALREADY: // 서브 계정이 생성되어 있는 계정.
                    OnLinkErrorAlreadyExist(platform, linkInfo);
                    break;
                }

                RefreshPlatformItem(platform);
                RefreshAccountButtons();

                // Mail data is invalidated after every successful extra link, whatever the link
                // type.
                MaldivesBase<MaldivesMailPost>.Instance.Invalidate();
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result, null);
            }
        });
    }

    public void OnClickWithdraw()
    {
        // Withdraw runs only on OK; cancel does nothing.
        ShowPopup(popupWithdraw, GameService.Withdraw, null);
    }

    public void OnClickLogOut()
    {
        bool isDefaultLinked = GameService.IsLinked(CustomSocial.DefaultPlatform);
        // Without a default-platform link, the popup text is chosen by platform (GameCenter or
        // otherwise); OK starts the default link and cancel logs out. With a link, OK logs out.
        if (isDefaultLinked == false) // 메인 연동 계정이 아닐 때
        {
            bool isGC = CustomSocial.DefaultPlatform == PlatformType.GameCenter;
            var info = isGC ? popupLogoutGameCenter : popupLogoutGooglePlay;
            ShowPopup(info, OnClickDefaultPlatform, GameService.Logout);
        }
        else
        {
            ShowPopup(popupLogoutCommon, GameService.Logout, null);
        }
    }

    void ShowLinkDefaultPlatformPopup()
    {
        bool isGC = CustomSocial.DefaultPlatform == PlatformType.GameCenter;
        var info = isGC ? popupLinkGameCenter : popupLinkGooglePlay;
        ShowPopup(info, OnClickDefaultPlatform, null);
    }

    void OnLinkSuccessExtraPlatform()
    {
        ShowPopup(popupLinkSuccess, null, null);
    }

    void OnLinkErrorAlreadyExist(PlatformType platformType, GetLinkResult linkInfo)
    {
        Intent it = new Intent();
        // With no link info, the popup opens without LEVEL and USER_NAME data.
        if (linkInfo != null)
        {
            it.AddIntentData<int>("LEVEL", linkInfo.level);
            it.AddIntentData<string>("USER_NAME", linkInfo.userName);
        }

        // Confirming calls GameService.Change with the platform captured from the link attempt.
        UIPopupActivity.OnClickAction onClick = delegate()
        {
            GameService.Change(platformType);
        };
        it.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", onClick);
        UIPopupUtil.ShowPopup("GameHistoryFoundPopup", it, true);
    }

    void RefreshPlatformItem(PlatformType type)
    {
        // foreach requires platformItems to be assigned; every row whose platformType matches is
        // refreshed.
        foreach (UIPlatformItem item in platformItems)
        {
            if (item.platformType == type)
                item.Refresh();
        }
    }

    void RefreshAccountButtons()
    {
        if (buttonsAccount != null)
        {
            foreach (UIButton item in buttonsAccount)
            {
                if (item != null)
                    item.isEnabled = GameService.canLogout;
            }
        }
    }
    #endregion
}
