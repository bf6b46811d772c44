/*
 * Shows the opponent's gloves and mega punch skill. Init hides the glove detail view, fills glove
 * list items from sub gloves whose table type is GLOVE, then finds the mega punch skill in the
 * skill list or, failing that, in the character's skill system. Clicking a glove opens the detail
 * view, marked when it is the main glove; pressing the mega punch icon starts a tooltip for the
 * skill stored during Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evdebex;
using Evdebex.Vip;
using Evdebex.GameItem;
using Evdebex.Skill;
using Evdebex.Xml;
using Champion.UI;

	public class OpponentPreviewGlove : MonoBehaviour
	{
		[System.Serializable]
		public struct stOpponentSkill
		{
			public UITexture		icon;
			public UILabel			_level;
			public GameObject		_object;

			/// <summary>
			/// A null skill hides the slot object and stops; otherwise the level text is formatted
			/// from the max-level key or the plain level key with curLevel.
			/// </summary>
			public void Set(SkillItemData skill, int curLevel, bool isMax)
			{
				bool isActive = skill != null;
				if (_object != null) _object.SetActive(isActive);
				if (!isActive) return;

				if (icon != null) icon.Set(skill);
				if (_level != null)
				{
					string key	= isMax ? "Common_GlovesIcon_LvMax" : "Common_GlovesIcon_Lv";
					_level.text = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format(key, curLevel);
				}
			}
		}

		[SerializeField] private stOpponentSkill				_opponentSkill;

		[SerializeField] private UIOpponentGloveView			_gloveView = null;

		private stOpponentData									_opponentData;

		[SerializeField] List<GameObject>				_gloveSlots = new List<GameObject>();
		/// <summary>
		/// Kept between Init calls; the item at index i is reused for gear i and extra items are
		/// hidden.
		/// </summary>
		private List<UIOpponentGloveListItem>			_listItems = new List<UIOpponentGloveListItem>();

		
		public void Init(stOpponentData opponentData)
		{
			_opponentData = opponentData;
			InitUIData();
			InitGlove();
			InitMegaPunch();
		}

		private void InitUIData()
		{
			if (_gloveView != null) _gloveView.gameObject.SetActive(false);
		}

		private void InitGlove()
		{
			if (_gloveSlots == null || _gloveSlots.Count == 0) return;

			var gears = GetGearItems();
			// An empty glove list returns before the hide loop, so items from an earlier Init keep
			// their state.
			if (gears == null || gears.Count <= 0) return;

			string path = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.LISTITEM, "OpponentGloveListItem");
			UIOpponentGloveListItem listItem = null;
			int itemCount = 0;
			for(int i=0;i<gears.Count;++i)
			{
				GearItemData itemData = GetGearItemData(gears[i].id);
				if (itemData == null) continue;

				// When i is past the assigned slots, GetGloveSlot gives null and AttatchObject is
				// passed a null parent.
				if (_listItems.Count > i) listItem = _listItems[i];
				else
				{
					listItem = GameObjectUtils.AttatchObject<UIOpponentGloveListItem>(GetGloveSlot(i), path);
					_listItems.Add(listItem);
				}

				if (listItem != null)
				{
					listItem.Init(itemData, gears[i], OnGloveClick, true);
					listItem.gameObject.SetActive(true);
				}

				itemCount++;
			}

			// 남는거 꺼주기
			for (int i = itemCount; i < _listItems.Count; ++i )
			{
				_listItems[i].gameObject.SetActive(false);
			}
		}

		private void InitMegaPunch()
		{
			// 돌 슬롯 장착 고려해서, 장착된 고려 상대 상대정보에서 뽑아오기.
			MegaPunchSkillItem megapunchSkill = null;
			if (_opponentData.skills != null)
				megapunchSkill = _opponentData.skills.Find(p => p is MegaPunchSkillItem) as MegaPunchSkillItem;

			// 장착된 돌 고려. 엔피씨는 돌 장착 못하니까 보유스킬 여부만 체크한다
			if (megapunchSkill == null && _opponentData.character != null && _opponentData.character.skillSystem != null)
			{
				megapunchSkill = _opponentData.character.skillSystem.megapunchSkill as MegaPunchSkillItem;
			}

			bool isAvailable = megapunchSkill != null;
			// Stored so OnMegaPunchPress can show the tooltip; null when no mega punch skill was
			// found.
			_opponentData.skill = isAvailable ? megapunchSkill.data : null;

			if (_opponentSkill._object != null) _opponentSkill._object.SetActive(isAvailable);
			if (!isAvailable) return;

			int curlevel = megapunchSkill.Level;
			_opponentSkill.Set(megapunchSkill.data, curlevel, megapunchSkill.IsMaxLevel);
		}

		/// <summary>
		/// Returns the first non-null gear whose table data has main option ATTACK_COUNT, or null
		/// for a null or empty list or no match.
		/// </summary>
		GearItem FindMegaPunchGlove(List<GearItem> gloveList)
		{
			if(gloveList == null || gloveList.Count == 0)	return null;

			foreach(var item in gloveList)
			{
				if(item == null)	continue;

				GearItemData itemData	= GetGearItemData(item.id);
				if(itemData == null)	continue;

				if (itemData.mainOptionType == MainOptionType.ATTACK_COUNT) return item;
			}

			return null;
		}

		public void OnMegaPunchPress(GameObject target)
		{
			if (target == null || _opponentData.skill == null)	return;

			UISkillTooltip.OnTooltipStart(target, _opponentData.skill.Skill_ID);
		}

		public void OnMegaPunchRelease()
		{
			UISkillTooltip.OnTooltipEnd();
		}

		/// <summary>
		/// Builds a new list from the sub gloves alone, keeping only GLOVE-type gear and skipping
		/// items already added; the main glove appears only if it is among the sub gloves.
		/// </summary>
		List<GearItem> GetGearItems()
		{
			List<GearItem> itemList = new List<GearItem>();
			if (_opponentData.subGloves != null)
			{
				int count = _opponentData.subGloves.Count;
				for(int i=0;i<count;++i)
				{
					GearItem item = _opponentData.subGloves[i];
					GearItemData itemData =	GameItemTable.Instance.GetGear(item.id);
					if (itemData.gearItemType != GearItemType.GLOVE) continue;
					if (itemList.Contains(item)) continue;

					itemList.Add(item);
				}
			}
			return itemList;
		}

		GearItemData GetGearItemData(int itemId)
		{
			return GameItemTable.Instance.GetItemData(itemId) as GearItemData;
		}

		public void OnGloveClick(GearItem item, GearItemData itemData)
		{
			if (_gloveView == null) return;

			// The flag passed is true when the clicked item's id equals the main glove's id.
			_gloveView.Init(item, itemData, _opponentData.mainGlove.id == item.id);
		}

		Transform GetGloveSlot(int index)
		{
			if (index < 0 || _gloveSlots.Count <= index) return null;
			return _gloveSlots[index].transform;
		}

	}
