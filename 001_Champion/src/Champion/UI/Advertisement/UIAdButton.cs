using Champion.Advertisement;
using UnityEngine;

namespace Champion.UI.Advertisement
{
    /// <summary>
    /// A "watch an ad for a reward" button: when clicked and the validator allows it, the ad is shown,
    /// and a rewarded view sends OnAdReward up to the button's owner. SetDisable greys it out with a
    /// reason text.
    /// </summary>
    public class UIAdButton : MonoBehaviour
    {
        public delegate bool Validate();

        public Validate validator;

        [SerializeField] private UIButton _button;
        [SerializeField] private UILabel _disableLabel;

        /// <summary>Whether the button is on screen.</summary>
        public bool Show
        {
            get { return gameObject.activeSelf; }
            set
            {
                gameObject.SetActive(value);
                if (value) SetEnable(true);
            }
        }

        public void SetDisable(string stringId)
        {
            SetEnable(false);
            if (_disableLabel != null) _disableLabel.text = Evdebex.StringTable.StringTable.Instance.GetItem(stringId);
        }

        private void SetEnable(bool enable)
        {
            if (_button != null) _button.isEnabled = enable;
            if (_disableLabel != null) _disableLabel.gameObject.SetActive(!enable);
        }

        private void OnClick()
        {
            if (_button != null && !_button.isEnabled) return;
            if (validator != null && !validator()) return;
            MonoSingleton<AdManager>.instance.Show(rewarded =>
            {
                if (rewarded && this != null) gameObject.SendMessageUpwards("OnAdReward", SendMessageOptions.DontRequireReceiver);
            });
        }
    }
}
