/*
 * Shows the player's own clan and an opponent clan side by side, each with a clan mark and a
 * formatted name. Initialization does nothing until ClanManager has clan info. It then routes both
 * marks through OnCreateClanMark, which creates each mark once and reinitialises it on later
 * calls.
 */
using Evdebex.StringTable;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

public class UIClanMatchResultItem : MonoBehaviour
{
	[SerializeField]
	private GameObject myClanMarkParent;

	[SerializeField]
	private UILabel myClanNameText;

	[SerializeField]
	private GameObject opponentClanMarkParent;

	[SerializeField]
	private UILabel opponentClanNameText;

	/// <summary>
	/// These cached mark items are created on first use and reused afterwards, so repeated
	/// initialization does not attach extra marks.
	/// </summary>
	private UIClanMarkFinishedItem myClanMarkFinishedItem;

	private UIClanMarkFinishedItem enemyClanMarkFinishedItem;

	public void Initialization(string symbolMarkId, string clanName)
	{
		if (MonoSingleton<ClanManager>.instance.clanInfo != null)
		{
			OnCreateClanMark(ref myClanMarkFinishedItem, myClanMarkParent, MonoSingleton<ClanManager>.instance.clanInfo.SymbolMarkId);
			OnCreateClanMark(ref enemyClanMarkFinishedItem, opponentClanMarkParent, symbolMarkId);
			myClanNameText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_ClanName", new object[1]
			{
				MonoSingleton<ClanManager>.instance.clanInfo.Name
			});
			opponentClanNameText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Clan_Profile_ClanName", new object[1]
			{
				clanName
			});
		}
	}

	/// <summary>
	/// targetItem is passed by ref so that a newly attached item is written back into the caller's
	/// field.
	/// </summary>
	private void OnCreateClanMark(ref UIClanMarkFinishedItem targetItem, GameObject targetParent, string symbolMarkId)
	{
		if (targetItem == null)
		{
			targetItem = GameObjectUtils.AttatchObject<UIClanMarkFinishedItem>(targetParent.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanMarkFinishedItem"));
		}
		targetItem.Initialization(symbolMarkId);
		// Depth is recalculated relative to this item's game object on every call, including for a
		// reused mark.
		targetItem.AutoCalculateNextDepth(base.gameObject);
	}
}
