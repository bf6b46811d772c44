using UnityEngine;
using Evdebex;
using Champion.UI;
using Milkshake;
using Marlboro.LogTable;
using UnityEngine.Analytics;

using Evdebex.Rewards;
using Evdebex.Xml;
using Evdebex.StringTable;
using Champion;
using Maldives;
using Marlboro.Platform.Interface;
using Marlboro.LogManager;
using Marlboro.Platform;
using Marlboro.Facebook;

/// <summary>
/// Has no members here.
/// </summary>
public class UIInAppRewardSlot
{

}
