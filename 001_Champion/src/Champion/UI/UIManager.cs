using UnityEngine;
using System;
using Evdebex.StringTable;
using Evdebex.Xml;
using Champion.SceneManagement;
using System.Collections.Generic;

namespace Champion.UI
{
    /// <summary>
    /// UI 총괄
    /// </summary>
    public class UIManager : MonoBehaviour, IBackupable, IBackable, IGameSceneHandler
    {
        #region singleton
        /// <summary>
        /// 인스턴스
        /// </summary>
        private static UIManager _instance;
        /// <summary>
        /// 인스턴스
        /// </summary>
        public static UIManager instance
        {
            // Lazily creates the manager on first access while playing; in edit mode this returns
            // null instead of adding a component.
            get
            {
                if (null == _instance
                    && Application.isPlaying == true)
                {
                    instance = CreateInstance();
                }
                return _instance;
            }
            private set
            {
                _instance = value;
            }
        }
        /// <summary>
        /// 유효성 체크
        /// </summary>
        public static bool available
        {
            get
            {
                return _instance != null;
            }
        }
        /// <summary>
        /// Attaches the manager to the first registered UIRoot, falling back to a scene search; if
        /// neither exists, uiroot is null and AddComponent throws.
        /// </summary>
        static UIManager CreateInstance()
        {
            if (!Application.isPlaying)
            {
                return null;
            }
            UIRoot uiroot = null;
			if(UIRoot.list.Count == 0) {
				uiroot = FindObjectOfType<UIRoot>();
			} else {
				uiroot = UIRoot.list[0];
			}
			return uiroot.gameObject.AddComponent<UIManager>();
        }
        #endregion
        #region fade
        /// <summary>
        /// Fade 이벤트
        /// </summary>
        public delegate void FadeEvent();

        /// <summary>
        /// FadeScreen UI
        /// </summary>
        private UIFadeScreen fadeScreen;

        /// <summary>
        /// Fade 중인가
        /// </summary>
        public bool fading
        {
            get
            {
                return fadeScreen != null && fadeScreen.gameObject.activeSelf == true;
            }
        }
        #endregion
        #region backable
        /// <summary>
        /// backable 목록
        /// </summary>
        private List<IBackable> backables = new List<IBackable>();
        #endregion
        #region static
        /// <summary>
        /// 정적 객체가 붙을 루트
        /// </summary>
        public Transform staticObjects
        {
            get;
            private set;
        }
        #endregion
        /// <summary>
        /// 언어 폰트 정보
        /// </summary>
        private static LangId? fontLanguage = null;

        #region iBackupable

        /// <summary>
        /// 백업 저장 데이터
        /// </summary>
        class BackupData : IBackup
        {
            public IBackup panel;
        }
        /// <summary>
        /// 백업
        /// </summary>
        /// <returns>백업 데이터</returns>
        public IBackup Backup()
        {
            return new BackupData()
            {
                panel = UIPanelManager.instance.Backup()
            };
        }
        /// <summary>
        /// 백업 데이타로 복원
        /// </summary>
        /// <param name="backup">백업 정보</param>
        public void Restore(IBackup backup)
        {
            BackupData backupData = backup as BackupData;
            if (null == backupData)
            {
                return;
            }

            UIPanelManager.instance.Restore(backupData.panel);
        }

        #endregion

        #region IGameSceneHandler
        /// <summary>
        /// 윈도우 변경하기
        /// </summary>
        public void Change(GameSceneData scene)
        {
            if (null != topMenu)
            {
                topMenu.Change(scene);
            }
			// The current scene name is recorded before the panel switch, so panel code that runs
			// during ChangePanel already sees the new scene.
			GameManager.instance.curSceneName = scene.name;

			ChangePanel(scene.panelName);
            // Each scene decides whether toasts and notifications keep updating in LateUpdate.
            showToast = scene.showToast;
            showNotification = scene.showNotification;
        }
        #endregion

#region Panel
        /// <summary>
        /// A null or empty panel name leaves the current panel in place.
        /// </summary>
        public void ChangePanel(string panelName)
        {
            if (string.IsNullOrEmpty(panelName))
            {
                return;
            }
            UIPanelManager.instance.ChangePanel(panelName);
        }
#endregion

#region UI Method 
		/// <summary>
		/// 카메라
		/// </summary>
		private Camera uiCamera;
        /// <summary>
        /// 최상위 메뉴
        /// </summary>
        private UITopMenu topMenu = null;
        
        /// <summary>
        /// 루트 UI 위치
        /// </summary>
        public Transform Root
        {
            get
            {
                return uiCamera != null ? uiCamera.transform : transform;
            }
        }
        #endregion

        #region 토스트
        /// <summary>
        /// 토스트 매니저
        /// </summary>
        ToastManager toastManager;

        /// <summary>
        /// 토스트 업데이트 하는가
        /// </summary>
        private bool showToast = true;

        /// <summary>
        /// 토스트 업데이트
        /// </summary>
        private bool updateToast
        {
            get { return showToast && toastManager != null; }
        }
        #endregion

        #region 보상 토스트
        /// <summary>
        /// 토스트 매니저
        /// </summary>
        ToastCommonRewardIconManager toastCRIManager;

        /// <summary>
        /// 토스트 업데이트
        /// </summary>
        private bool updateCRIToast
        {
            get { return showToast && toastCRIManager != null; }
        }
        #endregion

        #region 알림
        /// <summary>
        /// 노티피케이션 매니저
        /// </summary>
        private UINotificationManager notificationManager = null;
        /// <summary>
        /// 알림 UI 보여줄지 여부
        /// </summary>
        private bool showNotification = false;
		/// <summary>
		/// 알림 업데이트
		/// </summary>
		private bool updateNotification
		{
			get { return showNotification && notificationManager != null; }
		}
		#endregion

		#region MonoBehaviour

		void Awake()
		{
            // 카메라
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
            // InitCommon uses uiCamera, so the camera lookup must come first; if no camera renders
            // this layer, InitCommon throws.
            InitCommon();
            // The font swap runs at startup so labels use the user's language before the first
            // frame draws.
            SwitchFont(MaldivesLocale.userLanguage);
            PlayMakerUtils.SetGlobalVariable("uiManager", gameObject);
        }

        /// <summary>
        /// 공통 객체 초기화
        /// </summary>
        void InitCommon()
        {
            // 정적 객체 초기화
            staticObjects = uiCamera.transform.Find("Statics");
            // The lookup is for "Statics" but the created object is named "Static", so each Awake
            // on a fresh hierarchy builds a new root.
            if (null == staticObjects)
			{
				GameObject go = new GameObject("Static");
				go.transform.SetParent(uiCamera.transform, false);
				staticObjects = go.transform;
				go.layer = uiCamera.gameObject.layer;
			}

            // Fade 초기화
            if (null == fadeScreen)
            {
                fadeScreen = UIFadeScreen.Create(staticObjects, "prefabs/ui/common/fadescreen");
            }

            // 토스트 초기화
			if (null == toastManager)
			{
				toastManager = new ToastManager(uiCamera.transform);
			}

			// backable 등록
			if (UIPanelManager.available)
			{
				// Panels are registered before popups, and Back polls in registration order.
				Add(UIPanelManager.instance);
			}

			if (UIPopupManager.available)
			{
				Add(UIPopupManager.instance);
			}
        }

        #region 게임

		/// <summary>
		/// 컨텐츠 관련 초기화
		/// </summary>
		public void InitForGame()
		{
			// 최상위 UI 초기화
			if (null == topMenu)
			{
				// The top menu starts hidden; scene changes and SetViewTopMenu control it
				// afterwards.
				topMenu = UITopMenu.Create(staticObjects,
					   "prefabs/ui/common/topmenu", UIPopupManager.instance);
				if (null != topMenu)
				{
                    topMenu.Show(false);
				}
			}

            //보상 토스트 초기화
            if (null == toastCRIManager)
            {
                toastCRIManager = new ToastCommonRewardIconManager(uiCamera.transform);
            }
            
            #region 알림 초기화
            string nameNotification = "Notification";
			Transform nt = uiCamera.transform.Find(nameNotification);
			if (null == nt)
			{
				UIPanel panel = NGUITools.AddChild<UIPanel>(uiCamera.gameObject, false);
				panel.name = nameNotification;
				// A fixed high panel depth keeps notifications drawn above the other panels.
				panel.depth = 7000;
				nt = panel.transform;
			}

			if (null == notificationManager)
			{
				notificationManager = new UINotificationManager(nt);
			}
            #endregion
            
		}
        #endregion

        #region 대기 상태 UI
        /// <summary>
        /// 대기 상태 UI 초기화
        /// </summary>
        public void InitWaitResponse()
		{
			if (UIWaitResponse.available == false)
			{
				UIWaitResponse.Create(staticObjects, "prefabs/ui/system/waitresponseui");
			}
        }
        #endregion

        void Start()
        {
        }

        /// <summary>
        /// 제거
        /// </summary>
        void OnDestroy()
		{
			// Clearing the static reference lets the next access to instance create a fresh
			// manager.
			instance = null;
		}

        /// <summary>
        /// 페이드 인/아웃
        /// </summary>
        /// <param name="fadeOut">페이드 아웃 인가</param>
        /// <param name="onFade">페이드 끝난 후 실행할 델리게이트</param>
        public void Fade(bool fadeOut, FadeEvent onFade = null)
        {
            // A fade request made while another fade is playing is dropped, and its callback never
            // runs.
            if (true == fadeScreen.isPlaying)
                return;

            if (fadeOut == true)        // FadeOut (밝아짐)
            {
                fadeScreen.onFadeOut = onFade;
                fadeScreen.FadeOut();

                // 페이드 아웃 하는 시점에서 토스트 리셋
                if (null != toastManager)
                {
                    // Queued toasts and notifications are discarded when the screen brightens, so
                    // messages from the previous scene do not carry over.
                    toastManager.Reset();
                }
                // 페이드 아웃 하는 시점에서 알림 리셋
                if (null != notificationManager)
                {
                    notificationManager.Rewind();
                }
            }
            else                                // FadeIn (어두워짐)
            {
                fadeScreen.onFadeIn = onFade;
                fadeScreen.FadeIn();
            }
        }

        /// <summary>
        /// 차폐막 업데이트
        /// </summary>
        /// <param name="c">설정할 색</param>
        public void UpdateFade(Color c)
        {
            if (null == fadeScreen)
            {
                return;
            }
            fadeScreen.UpdateColor(c);
        }
        /// <summary>
        /// 차폐막 초기화
        /// </summary>
        public void ResetFade()
        {
            if (null == fadeScreen)
            {
                return;
            }
            fadeScreen.ResetFade();
        }

        /// <summary>
        /// 뒤로가기 입력을 하위 UI에 전달한다.
        /// </summary>
        /// <returns>처리 여부</returns>
        public bool Back()
		{
			// While a server response is pending, back input is consumed and reaches no UI.
			if (UIWaitResponse.waiting == true)
			{
				return true;
			}
			// The first backable that handles the input stops the search, so the
			// earlier-registered ones take priority.
			foreach (IBackable backable in backables)
			{
				if (backable.Back() == true)
				{
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// 토스트 메시지 추가
        /// </summary>
        /// <param name="toast">토스트</param>
        public void Add(Toast toast)
        {
            if (null != toastManager)
            {
                toastManager.Add(toast);
            }
        }
        /// <summary>
        /// 상단 알림 추가
        /// </summary>
        /// <param name="notification">알림</param>
        public void Add(Notification notification)
        {
            if (null != notificationManager)
            {
                notificationManager.Add(notification);
            }
        }
        /// <summary>
        /// 보상 토스트 추가
        /// </summary>
        /// <param name="toast">토스트</param>
        public void Add(ToastCommonRewardIcon toast)
        {
            if (null != toastCRIManager)
            {
                toastCRIManager.Add(toast);
            }
        }
        /// <summary>
        /// back 등록
        /// </summary>
        /// <param name="backable">back 이벤트 수신 객체</param>
        public void Add(IBackable backable)
		{
			// Registering the same object twice is ignored, so it receives back input only once.
			if(backables.Contains(backable) == true)
			{
				return;
			}
			backables.Add(backable);
		}
		/// <summary>
		/// back 해제
		/// </summary>
		/// <param name="backable">back 이벤트 수신 객체</param>
		public void Remove(IBackable backable)
		{
			backables.Remove(backable);
		}
        /// <summary>
        /// 토스트 띄우기
        /// </summary>
        /// <param name="stringId">메세지</param>
        public void ShowToast(string stringId)
        {
			string text = StringTable.Instance.GetItem(stringId);
            Toast toast = Toast.Create(text);
            toast.Show();
        }
        private void LateUpdate()
		{
			// Nothing updates during a fade, so queued messages wait until the screen is clear.
			if(fading == true) {
				return;
			}

			bool updateRemainToast = false;
			if (updateNotification == true)
			{
				notificationManager.Update();
				// While a notification is playing, pending toasts are reset instead of updated, so
				// they never show over it.
				updateRemainToast = notificationManager.isPlaying;
			}

			if (updateToast == true)
			{
				// 알림 이벤트가 끝날 때 뜰 토스트 리셋하기
				if (updateRemainToast == true)
				{
					toastManager.Reset();
				}
				else
				{
					toastManager.Update();
				}
			}

			if(updateCRIToast == true)
			{
				// 알림 이벤트가 끝날 때 뜰 토스트 리셋하기
				if(updateRemainToast == true)
				{
					toastCRIManager.Reset();
				}
				else
				{
					toastCRIManager.Update();
				}
			}
		}

		void OnApplicationQuit()
        {
		}
        #endregion

        #region SendMessage
        /// <summary>
        /// 메시지 전달
        /// </summary>
        /// <param name="methodName">메소드 명</param>
        public void Notify(string methodName)
        {
            // Sends to every component on this object and its children; a missing receiver is not
            // an error.
            gameObject.BroadcastMessage(methodName, SendMessageOptions.DontRequireReceiver);
        }
        /// <summary>
        /// 메시지 전달 (파라메터 있음)
        /// </summary>
        /// <param name="methodName">메소드 명</param>
        /// <param name="parameter">메소드 파라메터</param>
        public void Notify(string methodName, object parameter)
        {
            gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }
        #endregion

        #region font
		/// <summary>
		/// 언어에 맞는 폰트로 전환
		/// </summary>
		/// <param name="lang">언어</param>
		public static void SwitchFont(LangId lang)
		{
			// Calling again with the current language does nothing. The comparison is with a
			// nullable, so the first call always runs.
			if (fontLanguage == lang)
			{
				return;
			}

            // 모든 UIFont 로딩
            UIFont[] fonts = Resources.LoadAll<UIFont>("Font/Helvetica");
            if (null != fonts)
			{
				foreach (var font in fonts)
				{
					// Only reference fonts that already point to a replacement are redirected; the
					// Helvetica fonts themselves are never changed.
					bool replaceable = (null != font.replacement);
					if (false == replaceable)
					{
						continue;
					}
					
					// For example, English and a font named Title load "Font/English/Title". If
					// that asset is missing, the old replacement stays.
					string path = string.Format("Font/{0}/{1}", lang.ToString(), font.name);
					UIFont newFont = Resources.Load<UIFont>(path);
					if (null != newFont)
					{
						font.replacement = newFont;
					}
				}
			}

			fontLanguage = lang;
		}

		/// <summary>
		/// 언어에 맞는 폰트로 전환
		/// </summary>
		void RestoreFont()
		{
			// If no language was applied yet, nothing is restored.
			if(null == fontLanguage)
			{
				return;
			}

			SwitchFont(LangId.English);
		}
		#endregion

		#region effect
		/// <summary>
		/// 이펙트 보여주기
		/// </summary>
		/// <param name="effectName">이펙트 이름</param>
		public void ShowEffect(string effectName)
        {
            EffectObject effect = EffectObject.Create(gameObject, effectName);
            if (null != effect)
            {
                effect.Play();
            }
        }
        #endregion

        /// <summary>
        /// Top Menu UI 띄우기
        /// </summary>
        /// <param name="enable">활성화 여부</param>
        public void SetViewTopMenu(bool enable)
        {
            if (null != topMenu)
            {
                topMenu.gameObject.SetActive(enable);
            }
        }

		/// <summary>
		/// 띄우기
		/// </summary>
		public void Show()
        {
            if (UIPanelManager.available)
			{
				Transform panelRoot = UIPanelManager.instance.PanelRoot;
				if (null != panelRoot)
				{
					panelRoot.gameObject.SetActive(true);
				}
			}

			if (UIPopupManager.available)
			{
				Transform popupRoot = UIPopupManager.instance.Root;
				if (null != popupRoot)
				{
					popupRoot.gameObject.SetActive(true);
				}
			}

			if (null != staticObjects)
			{
				staticObjects.gameObject.SetActive(true);
			}
		}
		/// <summary>
		/// 감추기
		/// </summary>
		public void Hide()
        {
            if (UIPanelManager.available)
            {
                Transform panelRoot = UIPanelManager.instance.PanelRoot;
                if (null != panelRoot)
                {
                    panelRoot.gameObject.SetActive(false);
                }
            }

            if (UIPopupManager.available)
            {
                Transform popupRoot = UIPopupManager.instance.Root;
                if (null != popupRoot)
                {
                    popupRoot.gameObject.SetActive(false);
                }
            }

			if (null != staticObjects)
			{
				staticObjects.gameObject.SetActive(false);
			}

			// 토스트 리셋
			if (null != toastManager)
			{
				toastManager.Reset();
			}

			// 토스트 리셋
			if (null != toastCRIManager)
			{
				toastCRIManager.Reset();
			}
		}
	}
}
