/*
 * Renders one reward as an icon, choosing between a generic look and gear, material, costume or
 * profile-item views by the reward's type and its game item category. Each Init overload first
 * clears overlays through HideAll, then fills the icon; Set sends type "I" rewards through
 * SetGameItem and every other type to SetCommon. The toggle behind IsCommonReward switches between
 * the generic and item-specific layouts, and the count label is shown only for type "E" rewards.
 */
using UnityEngine;
using System.Collections.Generic;

using Evdebex.GameItem;
using Evdebex.ProfileItem;
using Evdebex.Rewards;
using Evdebex.Xml;

using Champion.UI;
using Champion.UI.Gear;
using TelteRex;
using DG.Tweening;

public class UICommonRewardIcon : MonoBehaviour
{
	[SerializeField]
	private GameObject _hidedIcon;

	[SerializeField]
	private GameObject _newMark;

	[SerializeField]
	private UITexture _rewardTexture;

	[SerializeField]
	private UILabel _rewardText;

	[SerializeField]
	private UIToggle toggleCommon;

	[SerializeField]
	private UIDuplicateOverlay duplicateOverlay;

	[SerializeField]
	private UICostumeDependencyIcon costumeDependencyIcon;

	[SerializeField]
	private UIWidgetStyleController styleRarity;

	[SerializeField]
	private UIGearItem gearUI;

	[SerializeField]
	private UICostumeItem costumeUI;

	[SerializeField]
	private UIGearMaterial materialUI;

	[SerializeField]
	private UILabelHelper countText;

	[SerializeField]
	private UIGearGainFx _sponsorFx;

	#region  UI

	/// <summary>
	/// Reads false and ignores writes when no toggle is assigned.
	/// </summary>
	private bool IsCommonReward
	{
		get
		{
			return toggleCommon != null ? toggleCommon.value : false;
		}
		set
		{
			if (toggleCommon != null)
			{
				toggleCommon.value = value;
			}
		}
	}

	/// <summary>
	/// Resets per-reward overlays so state from a previously shown reward does not linger; the
	/// sponsor effect and new mark are not touched here.
	/// </summary>
	private void HideAll()
	{
		if (duplicateOverlay != null)
		{
			duplicateOverlay.Hide();
		}

		if (costumeDependencyIcon != null)
		{
			costumeDependencyIcon.Hide();
		}

		if (_hidedIcon != null)
		{
			_hidedIcon.SetActive(false);
		}
		if (countText != null)
		{
			countText.gameObject.SetActive(false);
		}
	}
	#endregion

	#region API

	public void Init(List<RewardItem> rewardList)
	{
		this.HideAll();

		if (rewardList == null || rewardList.Count == 0)
		{
			return;
		}

		// Set hides the count label, so it must run before the label is re-enabled below. With
		// three type "E" rewards, the first is drawn and the label shows 3.
		this.Set(rewardList[0]);

		if (countText != null)
		{
			if (rewardList[0].TYPE == "E")
			{
				countText.gameObject.SetActive(true);
				countText.DoRefresh(rewardList.Count);
			}
			else
			{
				countText.gameObject.SetActive(false);
			}
		}
	}

	public void Init(RewardItem reward)
	{
		this.HideAll();

		if(countText != null)
		{
			if (reward.TYPE == "E")
			{
				countText.DoRefresh(1);
				countText.gameObject.SetActive(true);
			}
			else
			{
				countText.gameObject.SetActive(false);
			}
		}

		// Calls SetCommon directly rather than Set, so the count label enabled above is not hidden
		// again.
		this.SetCommon(reward);
	}

	public void Init(GameItemReward reward, bool showNew, bool showPremiumFx)
	{
		this.HideAll();
		this.SetHideIcon(reward);
		this.Set(reward);

		// Runs after Set, so it decides the final sponsor effect state even when SetCostume or
		// SetMaterial hid it; it shows only when showPremiumFx is set and reward.ID resolves to
		// gear data.
		if (_sponsorFx != null)
		{
			GearItemData gearData = GameItemTable.Instance.GetItemData(reward.ID) as GearItemData;
	
			bool doShowSponsorFx = showPremiumFx && gearData != null;
			if (doShowSponsorFx)
			{
				_sponsorFx.Show(gearData);
			}
			else
			{
				_sponsorFx.Hide();
			}
		}

		if (_newMark != null)
		{
			// Deactivating first and restarting the tween replays the mark's animation on each
			// Init with showNew.
			_newMark.SetActive(false);
			if (showNew)
			{
				_newMark.SetActive(true);
				DOTweenAnimation animation = _newMark.GetComponent<DOTweenAnimation>();
				if (animation != null)
				{
					animation.DORestart();
				}
			}
		}
	}

	public void Set(RewardItem reward)
	{
		if (reward == null)
			return;

		if (countText != null)
		{
			countText.gameObject.SetActive(false);
		}

		switch (reward.TYPE)
		{
		case "I":
			this.SetGameItem(reward);
			break;
		
		default:
			this.SetCommon(reward);
			break;
		}
	}
	#endregion

	private void SetHideIcon(GameItemReward reward)
	{
		// Only a nonzero OriginalItemId that resolves to a costume can change the icon; otherwise
		// it stays as HideAll left it. A nonzero IntrudeParts shows it.
		if (_hidedIcon == null || reward.OriginalItemId == 0)
		{
			return;
		}

		CostumeItemData data = CostumeItemTable.Instance.Get(reward.OriginalItemId);
		if (data == null)
		{
			return;
		}

		bool isHideIcon = (data.IntrudeParts != 0);
		_hidedIcon.SetActive(isHideIcon);
	}

	private void SetCommon(RewardItem reward)
	{
		if (_rewardText != null)
		{
			_rewardText.text = reward.GetDesc();

		}

		if(_rewardTexture != null)
		{
			_rewardTexture.Set(reward);
		}

		if(styleRarity != null)
		{
			styleRarity.Select(styleRarity.DefaultStyleName);
		}

		this.IsCommonReward = true;
	}

	private void SetGameItem(RewardItem reward)
	{
		int itemId = reward.ID;
		// -1 means no value: a zero OriginalItemValue keeps it, and the duplicate overlay is shown
		// only if the value ends up non-negative. With OriginalItemId 5001 and OriginalItemValue
		// 3, item 5001 is looked up and a costume gets an overlay showing 3.
		int itemValue = -1;
		GameItemReward gameItem = reward as GameItemReward;

		if (gameItem != null)
		{
			if (gameItem.OriginalItemId != 0)
			{
				itemId = gameItem.OriginalItemId;
			}

			if (gameItem.OriginalItemValue != 0)
			{
				itemValue = gameItem.OriginalItemValue;
			}
		}

		GameItemData data = GameItemTable.Instance.GetItemData(itemId);
		

		if (data == null)
		{
			// Unknown items fall back to the generic view.
			this.SetCommon(reward);
			return;
		}

		switch (data.category)
		{
		case GameItemCategory.GEAR:
			this.SetGear(data);
			break;

		case GameItemCategory.MATERIAL:
			this.SetMaterial(data);
			break;

		case GameItemCategory.COSTUME:
			this.SetCostume(data);

			if (itemValue >= 0 && duplicateOverlay != null)
			{
				duplicateOverlay.Show(reward.GetIconName(), itemValue);
			}
			break;
		case GameItemCategory.ProfileItem:
			this.SetProfileItem(data);
			break;
		default:
			SetCommon(reward);
			break;
		}
	}

	private void SetGear(GameItemData data)
	{
		// Set before the null checks, so the layout leaves the generic view even when gearUI is
		// not assigned or the data is not gear.
		IsCommonReward = false;
		if (gearUI == null)
			return;

		GearItemData gearData = data as GearItemData;
		if (gearData == null)
			return;

		gearUI.Set(gearData);
	}

	private void SetCostume(GameItemData data)
	{
		IsCommonReward = false;
		if (costumeUI == null)
			return;

		CostumeItemData costumeData = data as CostumeItemData;
		if (costumeData == null)
			return;

		costumeUI.Set(costumeData);

		if (costumeDependencyIcon != null && costumeData.dependencyID != 0)
		{
			costumeDependencyIcon.SetIcon(costumeData.dependencyID);
		}

		if(_sponsorFx != null)
		{
			_sponsorFx.Hide();
		}
		
		
	}

	private void SetMaterial(GameItemData data)
	{
		IsCommonReward = false;
		if (materialUI == null)
		{
			return;
		}

		GearMaterialData materialData = data as GearMaterialData;
		if (materialData == null)
		{
			return;
		}

		materialUI.Set(materialData);

		if (_sponsorFx != null)
		{
			_sponsorFx.Hide();
		}
	}

	private void SetProfileItem(GameItemData data)
	{
		// Leaves IsCommonReward as an earlier call set it.
		ProfileItemData profileItem = data as ProfileItemData;
		if(profileItem == null) return;

		_rewardTexture.SetProfilePicture(this, profileItem.ImgUrl);
		_rewardText.SetTextWithId(profileItem.ImgName);
	}
}
