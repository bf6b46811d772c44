/*
 * Fills the opponent's equipment slots: the VIP item goes under slot 2 and each armor gear item
 * under the slot matching its index in the armor list. Init stores the data, then runs the VIP
 * step and the armor step; armor list items are kept between calls and reused, and leftovers are
 * hidden.
 */
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Vip;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;
	public class OpponentPreviewEquip : MonoBehaviour
	{
#region VARIABLE

		[System.Serializable]
		private struct stOpponentSkill
		{
			public UISprite			_icon;
			public UILabel			_level;
			public GameObject		_object;
		}

		private stOpponentData							opponentData;
		[SerializeField] List<GameObject>				equipSlots	= new List<GameObject>();
		/// <summary>
		/// Persists across Init calls; entry i is reused for the gear at index i instead of
		/// attaching a new object.
		/// </summary>
		private List<UIOpponentGloveListItem>			listItems	= new List<UIOpponentGloveListItem>();
		private VipData									vipData;

#endregion

#region PUBLIC MEMBER FUNCTION

	/// <summary>
	/// Stores the data and sets up the VIP and armor equipment slots.
	/// </summary>
	public void Init(stOpponentData opponentData)
		{
			this.opponentData = opponentData;
			InitVipEquip();
			InitArmorEquip();
		}

		void InitVipEquip()
		{
			VipInfo vipInfo = opponentData.vipInfo;
			if (vipInfo == null)	return;

			// Null VIP info or an id missing from the VIP table leaves slot 2 untouched.
			vipData					= BaseTable<int, VipData, VipContainer, VipTable>.Instance.Get(vipInfo.Vip_ID);
			if(vipData == null)		return;

			string path				= MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.LISTITEM, "OpponentEquipListItem");
			// The attached item is not stored, so each Init with VIP data calls AttatchObject
			// again.
			UIOpponentEquipListItem item	= GameObjectUtils.AttatchObject<UIOpponentEquipListItem>(GetEquipSlot(2), path);
			if (item != null)
			{
				item.Init(vipData, vipInfo, OnItemClick, true);
				item.gameObject.SetActive(true);
			}
		}

		void InitArmorEquip()
		 {
			string path		= MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.LISTITEM, "OpponentGloveListItem");
			UIOpponentGloveListItem listItem		= null;
			int itemCount	= 0;

			// A null armor list is treated as empty, so only the hide loop runs.
			var gearItems	= opponentData.armor ?? new List<GearItem>();
			for (int i = 0; i < gearItems.Count; ++i)
			{
				GearItemData itemData		= GetGearItemData(gearItems[i].id);
				if(itemData == null) 			continue;
				if(itemData.gearItemType != GearItemType.ARMOR) continue;

				if (listItems.Count > i) listItem = listItems[i];
				else
				{
					listItem = GameObjectUtils.AttatchObject<UIOpponentGloveListItem>(GetEquipSlot(i), path);
					listItems.Add(listItem);
				}

				listItem.Init(itemData, gearItems[i], null, true);
				listItem.gameObject.SetActive(true);
				itemCount++;
			}

			// 남는거 꺼주기
			for(int i=itemCount;i<listItems.Count;++i)
			{
				listItems[i].gameObject.SetActive(false);
			}
		}

		GearItemData GetGearItemData(int itemId)
		{
			return GameItemTable.Instance.GetItemData(itemId) as GearItemData;
		}

		public void OnItemClick(VipInfo item, VipData itemData)
		{

		}

		Transform GetEquipSlot(int index)
		{
			if (index < 0 || equipSlots.Count <= index) return null;
			return equipSlots[index].transform;
		}

#endregion
	}
