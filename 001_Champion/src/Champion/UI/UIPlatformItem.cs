/*
 * One login row for a platform. Awake hides the row when CustomSocial does not support the
 * platform. Refresh shows the login or logout state object according to GameService.IsLinked and
 * enables the buttons from CustomSocial.IsAvailable. Refresh runs on Start and, one frame late,
 * whenever the app regains focus.
 */
using System.Collections;
using UnityEngine;
using Evdebex.GameAuth;

namespace Champion.UI
{
    public class UIPlatformItem : MonoBehaviour
    {
        [SerializeField]
        private PlatformType _PlatformType;

        /// <summary>
        /// 로그인 되었을 때 활성화 될 객체
        /// </summary>
        [SerializeField]
        private GameObject _LoginState;

        /// <summary>
        /// 로그아웃 되었을 때 활성화 될 객체
        /// </summary>
        [SerializeField]
        private GameObject _LogoutState;
        
        [SerializeField]
        private UIButton loginButton;

        void Awake()
        {
            // Deactivating the GameObject here also keeps Start, and so Refresh, from running for
            // an unsupported platform while the object stays inactive.
            show = CustomSocial.IsSupport(this.platformType);
        }
        
        void Start()
        {
            Refresh();
        }

        public PlatformType platformType
        {
            get { return _PlatformType; }
        }

        public bool show
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        /// <summary>
        /// Both the logout-state button and loginButton are enabled by platform availability alone,
        /// regardless of the login flag.
        /// </summary>
        public void SetState(bool login)
        {
            if (_LoginState != null)
            {
                _LoginState.SetActive(login);
            }

            if (_LogoutState != null)
            {
                _LogoutState.SetActive(!login);

                // 버튼 스크립트가 붙어있다면, 활성화 가능 여부 결정
                var logoutButton = _LogoutState.GetComponent<UIButton>(); 
                if (logoutButton != null)
                {
                    var usable = CustomSocial.IsAvailable(this.platformType);
                    logoutButton.isEnabled = usable; 
                }
            }

            if (loginButton != null)
                loginButton.isEnabled = CustomSocial.IsAvailable(this.platformType);
        }

        public void Refresh()
        {
            SetState(GameService.IsLinked(this.platformType));
        }
        
        void OnApplicationFocus(bool focus)
        {
            // HACK: Frame 밀림으로 인한 Refresh 문제 해결.
            if (focus == true)
                StartCoroutine(LazyRefresh());
        }

        IEnumerator LazyRefresh()
        {
            yield return null;
            this.Refresh();
        }
    }
}
