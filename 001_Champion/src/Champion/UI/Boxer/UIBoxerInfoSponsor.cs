/*
 * Shows a boxer's VIP sponsor. Set stores the VIP info and player flag, and hides the whole widget
 * when the info or its data is null. Otherwise it picks one sprite per configured slot from the
 * VIP id and writes a localized grade text into the labels. The press handler reads the stored
 * info and flag for the VIP tooltip, so Set has to run before a press shows anything meaningful.
 */
using System.Collections.Generic;
using Evdebex.StringTable;
using Evdebex.Vip;
using Evdebex.Xml;
using UnityEngine;

namespace Champion.UI.Boxer
{
    public class UIBoxerInfoSponsor : MonoBehaviour
    {
        [System.Serializable]
        class SponsorSpriteInfo
        {
            [SerializeField] string DefaultSpriteName;
            [SerializeField] string SpriteNameFormat;
            [SerializeField] UISprite Sprite;

            public void Set(int sponsorId)
            {
                if (Sprite == null)
                    return;

                // The sponsor id fills argument {0} of the format, so a format of "X_{0}" with id
                // 7 asks the atlas for "X_7". A missing name falls back to the default name, and
                // an empty default hides the sprite.
                string spriteName = string.Format(SpriteNameFormat, sponsorId);
                if (!Exist(spriteName))
                {
                    spriteName = DefaultSpriteName;
                }
                
                bool visible = !string.IsNullOrEmpty(spriteName);
                Sprite.gameObject.SetActive(visible);
                if (visible)
                {
                    Sprite.spriteName = spriteName;
                    
                }
                    
            }

            bool Exist(string spriteName)
            {
                // Without an atlas no name can be found, so the caller always falls back to the
                // default name.
                if (Sprite == null || Sprite.atlas == null)
                    return false;

                return Sprite.atlas.GetSprite(spriteName) != null;
            }
        }

        [SerializeField] SponsorSpriteInfo[] sprites;
        [SerializeField] UILabelHelper[] gradeLabels;

        VipInfo info;
        bool isPlayer;

        public void Set(VipInfo sponsor, bool isPlayer)
        {
            info = sponsor;
            this.isPlayer = isPlayer;

            bool isEnabled = sponsor != null && sponsor.data != null;
            gameObject.SetActive(isEnabled);
            if (!isEnabled)
                return;

            if (sprites != null)
            {
                foreach (var sprite in sprites)
                {
                    sprite.Set(sponsor.Vip_ID);
                }
            }
            
            // The key ends with info.Current, so each grade level has its own string-table entry;
            // one lookup is shared by every label.
            string GradeString = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(string.Format("Common_GradeDescForIcon_{0}", info.Current));
            if (gradeLabels != null)
            {
                foreach (var label in gradeLabels)
                {
                    // Inactive labels are skipped and keep whatever text they already had.
                    if (label != null && label.gameObject.activeSelf)
                    {
                        label.DoRefresh(GradeString);
                    }
                }
            }
        }

        public void OnPressTooltip(GameObject go)
        {
            // Passes the info and flag from the last Set; before any Set the info is still null.
            UIVipTooltip.OnTooltipStart(go, info, isPlayer);
        }

        public void OnReleaseTooltip()
        {
            UIVipTooltip.OnTooltipEnd();
        }
    }
}
