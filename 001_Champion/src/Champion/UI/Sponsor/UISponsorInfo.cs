/*
 * Fills a sponsor panel with the name, icon, grade, grade-specific image and description. Set
 * stores the data and then refreshes the basic info, the style and the grade in that order;
 * SetGrade also updates the description. With null data, texts are empty and the icon and image
 * are hidden. The members are virtual so derived panels can change the filling.
 */
using Evdebex.Constants;
using Evdebex.StringTable;
using Evdebex.Vip;
using Evdebex.Xml;
using UnityEngine;


namespace Champion.UI.Sponsor
{
    public class UISponsorInfo : MonoBehaviour
    {
        [SerializeField] protected UILabelHelper labelName;
        [SerializeField] protected UILabel labelDesc;
        [SerializeField] protected UITexture sponsorImage;
        [SerializeField] protected UITexture sponsorIcon;
        [SerializeField] protected UISponsorGrade sponsorGrade;
        [SerializeField] protected UIWidgetStyleController sponsorStyle;

        private VipData sponsorData;

        public virtual void Set(VipData sponsorData, VipGradeType grade = VipGradeType.None)
        {
            this.sponsorData = sponsorData;

            UpdateBasicInfo();
            UpdateStyle();
            SetGrade(grade);
        }

        /// <summary>
        /// Takes the data and current grade from the info. A null info shows an empty panel with
        /// grade None.
        /// </summary>
        public virtual void Set(VipInfo sponsorInfo)
        {
            VipData data = null;
            VipGradeType grade = VipGradeType.None;

            if(sponsorInfo != null)
            {
                data = sponsorInfo.data;
                grade = sponsorInfo.Current;
            }

            Set(data, grade);
        }

        /// <summary>
        /// Picks the style named after the sponsor id, or the controller's default style when there
        /// is no data.
        /// </summary>
        protected void UpdateStyle()
        {
            if(sponsorStyle != null)
            {
                string styleName = sponsorStyle.DefaultStyleName;
                if (sponsorData != null)
                {
                    styleName = sponsorData.Id.ToString();
                }

                sponsorStyle.Select(styleName);
            }
        }

        /// <summary>
        /// The icon object is hidden whenever there is no icon name, so no texture is set for a
        /// missing icon.
        /// </summary>
        protected virtual void UpdateBasicInfo()
        {
            if(labelName != null)
            {
                string name = string.Empty;
                if (sponsorData != null)
                    name = StringTable.Instance.GetItem(sponsorData.Name);

                labelName.DoRefresh(name);
            }

            if(sponsorIcon != null)
            {
                string iconName = string.Empty;
                if (sponsorData != null)
                    iconName = sponsorData.GetIconName();

                bool isEmpty = string.IsNullOrEmpty(iconName);
                sponsorIcon.gameObject.SetActive(!isEmpty);
                
                if (!isEmpty)
                    sponsorIcon.SetTexture(iconName);
            }
        }

        /// <summary>
        /// The grade is not stored; it only drives the grade widget, the image choice and the
        /// description.
        /// </summary>
        public virtual void SetGrade(VipGradeType grade)
        {
            if(sponsorGrade != null)
            {
                sponsorGrade.Set(grade);
            }

            if(sponsorImage != null)
            {
                string imageName = string.Empty;
                if (sponsorData != null)
                {
                    imageName = sponsorData.GetImageName(grade);
                }

                bool isEmpty = string.IsNullOrEmpty(imageName);
                sponsorImage.gameObject.SetActive(!isEmpty);
                
                if (!isEmpty)
                    sponsorImage.SetTexture(imageName);
            }

            SetDescription(grade);
        }

        /// <summary>
        /// Formats the sponsor's ItemDesc with, in order, the total chance for the grade, the
        /// formatted channeling threshold and the sponsor's VIP level. With no data the text is
        /// cleared.
        /// </summary>
        public virtual void SetDescription(VipGradeType grade)
        {
            if (labelDesc != null)
            {
                if (sponsorData == null)
                {
                    labelDesc.text = string.Empty;
                    return;
                }

                int targetChance = VipManager.GetTotalChance(sponsorData, grade);
                // The constant is cast to float before the string table formats it.
                float stdMax = (float)ConstantTable.Instance.Get(ConstantsType.CHANNELING_TOP_PROGRESS_RATE_OF_VIP);
                string stdMaxString = StringTable.Instance.Format("VIPTriggerCondition_Disabled_Value", stdMax);

                int vipLevel = MonoSingleton<VipManager>.instance.GetVipLevel(sponsorData.Id);
                string desc = StringTable.Instance.Format(sponsorData.ItemDesc, targetChance, stdMaxString, vipLevel);

                labelDesc.text = desc;
            }
        }
    }
}
