/*
 * One sponsor row in a selectable list. Init binds the container and VipInfo and fills the name,
 * background sprite, new-notification icon, grade, progress and equip mark. A click asks the
 * container to select this row. OnSelect and OnDeselect switch the highlight icon and restart the
 * named DOTween tweens. Refresh fetches the info again from VipManager by id and redraws the grade
 * and progress.
 */
using Evdebex.StringTable;
using Evdebex.Vip;
using Evdebex.Xml;
using TelteRex;
using UnityEngine;
using DG.Tweening;

namespace Champion.UI.Sponsor
{
    public class UISponsorListItem : MonoBehaviour, ISelectable
    {
        [SerializeField] UILabelHelper labelName;
        [SerializeField] UISponsorGrade gradeInfo;
        [SerializeField] UISponsorProgress progressInfo;
        [SerializeField] UIWidgetStyleController progressStyle;
        [SerializeField] UISprite spriteBackground;
        /// <summary>
        /// Format string that takes Vip_ID to build the background sprite name.
        /// </summary>
        [SerializeField] string formatBacgkroundName;

        [SerializeField] GameObject equipIcon;

        [SerializeField] GameObject highlightIcon;

        [SerializeField] UINotificationIcon newIcon;

        /// <summary>
        /// Target used to look up the tweens; when unset, this component is used instead.
        /// </summary>
        [SerializeField] Object tweenTarget;
        [SerializeField] string tweenSelect;
        [SerializeField] string tweenDeselect;

        private ISelectableContainer container;

        public VipInfo SponsorInfo
        {
            get;
            private set;
        }

        private bool Equipped
        {
            set
            {
                if (equipIcon != null)
                    equipIcon.SetActive(value);
            }
        } 
        
        /// <summary>
        /// Reads the highlight icon's active state, so the value is false when no icon is assigned.
        /// </summary>
        public bool Highlighted
        {
            get
            {
                return highlightIcon != null && highlightIcon.activeSelf;
            }
            private set
            {
                if (highlightIcon != null)
                    highlightIcon.SetActive(value);
            }
        }

        /// <summary>
        /// With null info, the name and background are empty, the new icon is hidden, the grade is
        /// None and the row shows as not equipped.
        /// </summary>
        public void Init(ISelectableContainer container, VipInfo info)
        {
            this.container = container;

            SponsorInfo = info;

            string name = string.Empty;
            string background = string.Empty;
            Highlighted = false;

            if (SponsorInfo != null)
            {
                VipData data = info.data;
                // Assumes info.data is set whenever info is.
                name = StringTable.Instance.GetItem(data.Name);
                background = string.Format(formatBacgkroundName, SponsorInfo.Vip_ID);
            }

            if (labelName != null)
                labelName.DoRefresh(name);

            if (spriteBackground != null)
                spriteBackground.spriteName = background;

            if(newIcon != null)
            {
                if (SponsorInfo != null)
                {
                    newIcon.gameObject.SetActive(true);
                    newIcon.Format(SponsorInfo.Vip_ID);
                    newIcon.Refresh();
                }
                else
                {
                    newIcon.gameObject.SetActive(false);
                }
            }

            UpdateGrade();
            UpdateProgress();
            UpdateEquipState();
        }

        public void UpdateGrade()
        {
            VipGradeType grade = SponsorInfo != null ? SponsorInfo.Current : VipGradeType.None;

            if (gradeInfo != null)
                gradeInfo.Set(grade);
        }

        /// <summary>
        /// Progress targets the next grade; once mastered it shows the current grade and uses style
        /// 1 instead of 0.
        /// </summary>
        public void UpdateProgress()
        {
            bool mastered = false;

            VipGradeType nextGrade = VipGradeType.None;
            if(SponsorInfo != null)
            {
                mastered = SponsorInfo.Mastered;
                // The next grade is the enum value one above the current grade.
                nextGrade = mastered ? SponsorInfo.Current : SponsorInfo.Current + 1;
            }

            if (progressInfo != null)
                progressInfo.Set(SponsorInfo, nextGrade);

            if(progressStyle != null)
            {
                int styleIndex = mastered ? 1 : 0;
                progressStyle.Select(styleIndex);
            }

        }

        public void UpdateEquipState()
        {
            Equipped = SponsorInfo != null && MonoSingleton<VipManager>.instance.IsEquip(SponsorInfo.Vip_ID);
        }

        public void OnSelect()
        {
            Highlighted = true;

            PlayTween(tweenSelect);
        }

        public void OnDeselect()
        {
            Highlighted = false;
            
            PlayTween(tweenDeselect);
        }

        /// <summary>
        /// An empty tween name plays nothing. Otherwise every tween with that target and id
        /// restarts, including its delay.
        /// </summary>
        private void PlayTween(string tweenName)
        {
            if (string.IsNullOrEmpty(tweenName))
                return;

            Object target = tweenTarget != null ? tweenTarget : this;
            DOTween.Restart(target, tweenName, true);
        }

        public void OnClickItem()
        {
            if (container != null)
                container.Select(this);
        }

        /// <summary>
        /// Needs SponsorInfo to be set already, because its Vip_ID is used to fetch the fresh info.
        /// The name, background and equip mark are not updated here.
        /// </summary>
        public void Refresh()
        {
            SponsorInfo = MonoSingleton<VipManager>.instance.GetVipInfo(SponsorInfo.Vip_ID);

            UpdateGrade();
            UpdateProgress();
        }
    }
}
