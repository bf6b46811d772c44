/*
 * Shapes for unexpected popups. There is a table row that describes a popup, a per-user status row
 * with the time the popup was hidden, and a smaller payload used to show one. The first two map
 * numbered database columns as well as JSON names, while the third maps JSON names only.
 */
using Evdebex.Database;
using TelteRex.LitJson;
using System;

namespace Evdebex.UnexpectedPopupTerms
{
    [DatabaseResult]
    public class UnexpectedPopupData
    {
        [JsonAttrib(Name = "UNEXPECTED_POPUP_TYPE")]
        [DatabaseColumn(1)]
        public UnexpectedPopupType UnexpectedPopup { get; set; }

        [JsonAttrib(Name = "VALUE")]
        [DatabaseColumn(2)]
        public string Value { get; set; }

        [JsonAttrib(Name = "IAP_PRODUCT_ID")]
        [DatabaseColumn(3)]
        public string IapProductId { get; set; }

        [JsonAttrib(Name = "IAP_PRODUCT_NO")]
        [DatabaseColumn(4)]
        public int IapProductNo { get; set; }

        [JsonAttrib(Name = "REPEAT_VALUE")]
        [DatabaseColumn(5)]
        public Int16 RepeatValue { get; set; }

        [JsonAttrib(Name = "IMAGE_URL")]
        [DatabaseColumn(6)]
        public string ImageUrl { get; set; }

        [JsonAttrib(Name = "CRM_BUTTON_TYPE")]
        [DatabaseColumn(7)]
        public CRMButtonType Button { get; set; }

        /// <summary>
        /// Derived from RepeatValue rather than read from a column. The value -1 gives ONCE and 0
        /// gives COUNT. Any other value, for example 30 or -5, falls through to TIME_MIN.
        /// </summary>
        [JsonAttrib(Name = "REPEAT_TYPE")]
        public RepeatConditionType RepeatType
        {
            get
            {
                if (RepeatValue == -1)
                {
                    return RepeatConditionType.ONCE;
                }
                else if (RepeatValue == 0)
                {
                    return RepeatConditionType.COUNT;
                }

                return RepeatConditionType.TIME_MIN;
            }
        }
    }

    /// <summary>
    /// One row per user per popup type and value, recording when that popup was hidden. It uses
    /// public fields rather than properties.
    /// </summary>
    [DatabaseResult]
    public class UnexpectedPopupStatus
    {
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "POPUP_TYPE")]
        public UnexpectedPopupType PopupType;

        [DatabaseColumn(2)]
        [JsonAttrib(Name = "VALUE")]
        public string Value;

        [DatabaseColumn(3)]
        [JsonAttrib(Name = "HIDE_DATE_TIME")]
        public DateTime HideDatetime;
    }

    /// <summary>
    /// Carries no DatabaseColumn attributes, so it is built in code rather than read from a row.
    /// Its button is named BUTTON_TYPE here, where the row class uses CRM_BUTTON_TYPE.
    /// </summary>
    public class ShowUnexpectedPopupStatus
    {
        [JsonAttrib(Name = "UNEXPECTED_POPUP_TYPE")]
        public UnexpectedPopupType UnexpectedPopup { get; set; }

        [JsonAttrib(Name = "IAP_PRODUCT_ID")]
        public string IapProductId { get; set; }

        [JsonAttrib(Name = "IAP_PRODUCT_NO")]
        public int IapProductNo { get; set; }

        [JsonAttrib(Name = "IMAGE_URL")]
        public string ImageUrl { get; set; }

        [JsonAttrib(Name = "BUTTON_TYPE")]
        public CRMButtonType Button { get; set; }
    }
}
