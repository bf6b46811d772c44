using UnityEngine;

namespace Champion.NewReplay
{
    /// <summary>A damage number shown over a boxer, with the skill's description under it when there is one.</summary>
    public class UIDamageLabel : MonoBehaviour
    {
        [SerializeField]
        private UILabel damageLabel;
        [SerializeField]
        private UILabel descLabel;

        public void Set(int damage, string desc)
        {
            if (damageLabel != null)
                damageLabel.text = damage.ToString();
            if (descLabel != null)
            {
                descLabel.text = desc ?? string.Empty;
                descLabel.gameObject.SetActive(!string.IsNullOrEmpty(desc));
            }
        }
    }
}
