/*
 * Builds one division-league member's award data from a JSON object. It copies the member index,
 * the training stats, the equipped gloves and the costume list into members inherited from
 * LeagueAwardData. Each value is read only when it is not null, so absent data leaves that member
 * at its default.
 */
using Evdebex.Constants;
using Evdebex.Database;
using TelteRex.LitJson;
using Evdebex.LeagueAward;
using Evdebex.GameItem;
using Evdebex.Stat;
using System.Collections.Generic;

namespace Evdebex.DivisionLeague
{
		public class DivisionLeagueAwardData : LeagueAwardData
		{
				public DivisionLeagueAwardData(JsonData json)
				{
						if (json["MEMBER_IDX"] != null)
						{ 
								MemberIdx = (long)json["MEMBER_IDX"]; 
						}

						if (json["TRAINING_DATA"] != null)
						{	
								StatList = JsonMapper.ToObject<StatData>(json["TRAINING_DATA"].ToJson());
						}

						if (json["EQUIP_DATA"] != null)
						{
								JsonData equip_data = json["EQUIP_DATA"];					

								if (json["EQUIP_DATA"]["EQUIP_GLOVES"] != null)
								{
										gloveItem = JsonMapper.ToObject<GearItem>(json["EQUIP_DATA"]["EQUIP_GLOVES"].ToJson());
								}
								if (json["EQUIP_DATA"]["EQUIP_COSTUMES"] != null)
								{
										costumeList = JsonMapper.ToObject<List<InventoryItem>>(json["EQUIP_DATA"]["EQUIP_COSTUMES"].ToJson());
								}
						}
				}
		}
}
