/*
 * Shows a price on a button. The amount label, the currency icon and the button's four state
 * colors all follow the UIPreset style for the price type. The numeric overload looks the style up
 * by price type. The preformatted-string overload hides the icon and always uses the "USD" style.
 */
using Evdebex.Shop;
using UnityEngine;

namespace Champion.UI
{
    public class UIPriceItem : MonoBehaviour
    {
        [SerializeField]
        private UISprite iconType;

        [SerializeField]
        private UILabelHelper labelAmount;

        [SerializeField]
        private UICustomButton button;
        
        /// <summary>
        /// Reads false when no icon sprite is bound, and writes are ignored in that case.
        /// </summary>
        private bool showIcon
        {
            get { return (iconType != null) && iconType.gameObject.activeSelf; }
            set
            {
                if (iconType != null)
                {
                    iconType.gameObject.SetActive(value);
                }
            }
        }

        public void SetPrice(IPurchasable data)
        {
            SetPrice(data.priceType, data.priceAmount);
        }

        public void SetPrice(string priceType, int priceAmount)
        {
            if (labelAmount != null)
            {
                labelAmount.DoRefresh(priceAmount);
            }

            // 가격 종류에 따라 아이콘과 버튼 스타일을 변경
            var preset = MonoSingleton<UIPreset>.instance.GetStyle(priceType);
            // With no preset for this price type, the icon keeps its previous visibility and
            // sprite. An empty priceIcon hides it.
            if (preset != null && iconType != null)
            {
                this.showIcon = string.IsNullOrEmpty(preset.priceIcon) == false;
                this.iconType.spriteName = preset.priceIcon;
            }
            SetButtonStyle(preset);
        }

        public void SetPrice(string formattedPrice)
        {
            this.showIcon = false;

            if (labelAmount != null)
            {
                labelAmount.Text = formattedPrice;
            }

            var preset = MonoSingleton<UIPreset>.instance.GetStyle("USD");
            SetButtonStyle(preset);
        }

        private void SetButtonStyle(UIPreset.ButtonStyle style)
        {
            // A missing style or button leaves the current colors untouched.
            if (style == null || button == null)

                return;

            button.defaultColor = style.defaultColor;
            button.hover = style.hover;
            button.pressed = style.pressed;
            button.disabledColor = style.disabledColor;
        }
    }
}
