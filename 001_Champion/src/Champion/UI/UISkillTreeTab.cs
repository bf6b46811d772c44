using UnityEngine;
using Evdebex;
using Evdebex.Skill;

namespace Champion.UI
{
    /// <summary>
    /// - UISkillTreeTab 의 GameObject 를 켜 놓으면 left menu.
    /// - 다른 Panel 에 포함되어 열림.
    /// - UIManager 에 붙을 수 없음. (parent 없이 생성 됨)
    /// </summary>
	public class UISkillTreeTab : MonoBehaviour
    {
        [SerializeField]
		SkillCategoryType	category;

        [SerializeField]
        public GameObject	tabOn;

        [SerializeField]
        public GameObject	tabOff;

		[SerializeField]
        public GameObject	contents;

		[SerializeField]
		private UINotificationIcon newIcon;

        [SerializeField]
        private UILabelHelper labelTotalPoint;

        [SerializeField]
        private UIButton buttonResetPoint;
        
		public SkillCategoryType Category { get { return category; } }

        /// <summary>
        /// Tabs start unselected with zero points, and the reset button stays disabled until the
        /// panel sets a real value.
        /// </summary>
        void Awake()
        {
            SetSelected(SkillCategoryType.NONE);
            SetPoint(0);
        }

        /// <summary>
        /// 스킬 옵션 화면에서 해당 탭에 진입했을 때 동작.
        /// </summary>
        public void SetSelected( SkillCategoryType category )
        {
            // The same call from the panel reaches every tab, so exactly the matching tab shows
            // its on state and contents and the others switch off.
            bool selected = Category == category;
			
            if (tabOn != null)  tabOn.SetActive(selected);
            if (tabOff != null) tabOff.SetActive(!selected);
			if (contents != null) contents.gameObject.SetActive(selected);
        }

        /// <summary>
        /// 해당 탭의 스킬 포인트 사용량을 갱신.
        /// </summary>
        public void SetPoint(int point)
        {
            if (labelTotalPoint != null)
            {
                // A label without a string ID shows the bare number; one with an ID formats the
                // number through its string entry.
                if ( string.IsNullOrEmpty(labelTotalPoint.StringId) )
                    labelTotalPoint.Text = string.Format("{0:D}", point);
                else
                    labelTotalPoint.DoRefresh(point);
            }

            // Reset is only possible once at least one point is spent in this tab.
            bool enableRewardButton = (0 < point);

            if (buttonResetPoint != null)
                buttonResetPoint.isEnabled = enableRewardButton;
        }

		/// <summary>
		/// 해당 탭 중 New와 Notification 중 하나라도 표시되면 아이콘 보이게 함.
		/// 스킬 구매/ 스킬 자동 착용 / 강화 시 Refresh 호출필요.
		/// </summary>
		public void RefreshNewIcon()
		{
			if (newIcon != null)
				newIcon.Refresh ();
		}
    }
}
