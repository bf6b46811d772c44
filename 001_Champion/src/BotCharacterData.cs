using Champion.Skill;
using Evdebex.UserData;
using UnityEngine;
using Evdebex.Skill;
using Evdebex.GameItem;
using Evdebex.Xml;
using Evdebex.Stat;
using Evdebex.Vip;

/// <summary>
/// AI정보를 가진 캐릭터(봇)
/// </summary>
public class BotCharacterData : PcCharacterData
{
  /// <summary>
  /// 해당 차량이 봇 차량인지 아닌지(유저인지)
  /// </summary>
  public override bool isBot
  {
    // The only difference from a player character; everything else is inherited from
    // PcCharacterData.
    get {
      return true;
    }
  }
}
