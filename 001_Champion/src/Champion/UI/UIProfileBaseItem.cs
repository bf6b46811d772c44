/*
 * Fills a profile row from three separate profile interfaces: base data for name, level and flag,
 * league data for score, and social data for the thumbnail. Each overload touches only its own
 * widgets, so a caller applies whichever ones the profile supports.
 */
using Evdebex.UserData;
using UnityEngine;

namespace Champion.UI
{
    public class UIProfileBaseItem : MonoBehaviour
    {
        [SerializeField]
        private UILabelHelper labelName;

        [SerializeField]
        private UILabelHelper labelLevel;

        [SerializeField]
        private UILabelHelper labelScore;

        [SerializeField]
        private UILabelHelper labelMessage;

        [SerializeField]
        private UISprite imageFlag;

        [SerializeField]
        private UITexture textureProfile;

        public void Set(IProfileBase profile)
        {
            this.labelName.SetUserName(profile);
            this.labelLevel.SetUserLevel(profile);
            this.imageFlag.SetFlagImage(profile);
        }

        public void Set(IProfileLeague profile)
        {
            this.labelScore.SetLeagueScore(profile);
        }

        public void Set(IProfileSocial profile)
        {
            MarlboroExtension.SetThumbnailImage(this, this.textureProfile, profile);
        }
    }
}
