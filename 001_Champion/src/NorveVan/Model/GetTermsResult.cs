/*
 * Terms reply mapped by JSON name; the Cancel field is exposed under the name Withdraw.
 */
using TelteRex.LitJson;

namespace NorveVan.Model
{
    public class GetTermsResult : NorveVanResult
    {
        [JsonAttrib( Name = "Terms" )]
        public string Terms { get; private set; }

        [JsonAttrib( Name = "Privacy" )]
        public string Privacy { get; private set; }

        [JsonAttrib( Name = "Cancel" )]
        public string Withdraw { get; private set; }
    }
}
