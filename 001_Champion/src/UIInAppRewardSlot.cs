/*
 * Plain class with no members; it is not a MonoBehaviour component.
 */
using UnityEngine;
using Evdebex;
using Champion.UI;

using Evdebex.Rewards;
using Evdebex.Xml;
using Evdebex.StringTable;
using Champion;

public class UIInAppRewardSlot
{

}
