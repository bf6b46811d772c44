/*
 * Scans the gear in the inventory for the highest-rarity item. It writes that item's id, or its
 * glove-list display name, into resultString, then finishes and sends finishEvent. If no gear is
 * found, the result is an empty string.
 */
using UnityEngine;
using Evdebex.GameItem;
using TelteRex;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("등급이 가장 높은 글러브를 갖아옵니다.")]
	public class GetGearItemString : FsmStateAction
	{
		[RequiredField]
		[Tooltip("글러브 관리의 리스트아이템 형식인가")]
		public FsmBool IsGearItemListString;

		[RequiredField]
		[Tooltip("결과 값을 세팅할 변수,ID혹은 리스트아이템형식의 이름반환")]
		public FsmString resultString;

		[RequiredField]
		[Tooltip("완료시 이벤트")]
		public FsmEvent finishEvent;

		#region Overrides Method
		public override void OnEnter()
		{
			var inven = MaldivesInventory.GetItems(GameItemCategory.GEAR);
			GearItemData sortItem = null;
			// sn keeps the serial of the chosen entry so that the list-name branch can fetch that
			// exact item instance.
			long sn = 0;
			for (int i = 0; i < inven.Count; i++)
			{
				GearItemData compareData = GameItemTable.Instance.GetGear(inven[i].id);
				// 비교할려는 아이템 등급이 상위 등급 이면
				if (sortItem == null
					|| (sortItem.rarity < compareData.rarity))
				{
					sortItem = compareData;
					sn = inven[i].sn;
				}
			}
			if (sortItem == null)
			{
				resultString.Value = string.Empty;
			}
			else if (!IsGearItemListString.Value)
			{
				// At least one gear was found here, so sortItem is set.
				resultString.Value = sortItem.itemID.ToString();
			}
			else
			{
				// Looks up the owned item by serial, because the display name comes from that
				// instance rather than the table row.
				var gear = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(sn);
				resultString.Value = UIGloveShopListItem.GetNameFromItem(gear);
			}
			Finish();
			Fsm.Event(finishEvent);
		}
		#endregion Overrides Method
	}
}
