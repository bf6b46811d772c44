/*
 * Builds one clan member's league award record from a JsonData tree. It fills fields inherited
 * from LeagueAwardData: the member index, the training stats and the equipped glove and costume
 * list. A section whose key holds null is skipped, and that field keeps whatever the base class
 * gave it.
 */
using System.Collections.Generic;
using Evdebex.Database;
using TelteRex.LitJson;
using Evdebex.LeagueAward;
using Evdebex.Stat;
using Evdebex.GameItem;
using Evdebex.UserData;

namespace Evdebex.Clan
{
    /// <summary>클랜원의 리그 어워드 보상 정보</summary>
    public class ClanLeagueAwardData : LeagueAwardData
    {
        public ClanLeagueAwardData(JsonData json)
        {
            if (json["MEMBER_IDX"] != null)
            {
                MemberIdx = (long)json["MEMBER_IDX"];
            }

            if (json["TRAINING_DATA"] != null)
            {
                // Each nested section is written back to JSON text and then mapped onto its typed
                // class, which turns the raw JsonData sub-tree into a typed object.
                StatList = JsonMapper.ToObject<StatData>(json["TRAINING_DATA"].ToJson());
            }

            if (json["EQUIP_DATA"] != null)
            {
                JsonData equipData = json["EQUIP_DATA"];

                if (equipData["EQUIP_GLOVES"] != null)
                {
                    gloveItem = JsonMapper.ToObject<GearItem>(equipData["EQUIP_GLOVES"].ToJson());
                }

                if (equipData["EQUIP_COSTUMES"] != null)
                {
                    costumeList = JsonMapper.ToObject<List<InventoryItem>>(equipData["EQUIP_COSTUMES"].ToJson());
                }
            }
        }
    }
}
