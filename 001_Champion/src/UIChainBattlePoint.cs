/*
 * Marks a chain point on the clan war battle map: exactly one of two direction sprites is shown,
 * and the label shows the chain bonus value from the custom data table inside a localized format.
 */
using UnityEngine;
using Evdebex.Xml;
using Evdebex.GameCustomData;
using Evdebex.StringTable;

public class UIChainBattlePoint : MonoBehaviour {

	[SerializeField]
	private UISprite topBottomSprite;
	[SerializeField]
	private UISprite bottomTopSprite;

	[SerializeField]
	private UILabel clanBonusPoint;

	public void Initialization(bool isTopBottom)
	{
		topBottomSprite.cachedGameObject.SetActive(isTopBottom);
		bottomTopSprite.cachedGameObject.SetActive(!isTopBottom);

		int chainBonusValue = Evdebex.GameCustomData.GameCustomTable.Instance.GetClanWarChainBonusValue();
		clanBonusPoint.text = Evdebex.StringTable.StringTable.Instance.Format("Scene_Clan_BattleMap_ChainPoint", chainBonusValue);
	}
}
