/*
 * Shows one attendance reward cell: the day and amount labels, the reward picture and a status
 * marker. initialization builds a RewardItem from type, id and value, passes it to Set, then calls
 * showRewardCheck. Set sends type "I" through the game item table to the gear, material or costume
 * widget chosen by item category. Every other type, or an id the table lacks, goes to SetCommon's
 * text and texture. showRewardCheck hides all three markers, then turns on the fail or success
 * marker or schedules the success effect one second later.
 */
using UnityEngine;
using Champion.UI;
public class AttendData : MonoBehaviour
{
    [SerializeField]
    private UILabelHelper labelDay;
    [SerializeField]
    private UILabelHelper labelItemValue;
    [SerializeField]
    private GameObject goSelectToDay;

    [SerializeField]
    private GameObject goFail;
    [SerializeField]
    private GameObject goSuccess;
    [SerializeField]
    private GameObject goSuccessFx;

    [SerializeField]
    private UITexture _itemTexture;
	[SerializeField]
	private Champion.UI.UIWidgetStyleController styleRarity;

	[SerializeField]
	private Champion.UI.Gear.UIGearItem gearUI;
    [SerializeField]
    private UICostumeItem costumeUI;	
	[SerializeField]
	private Champion.UI.Gear.UIGearMaterial materialUI;

	[SerializeField]
	private UITexture _rewardTexture;
	[SerializeField]
	private UILabel _rewardText;


	
	
	private Evdebex.Rewards.RewardItem _kRewardItem;
	/// <summary>
	/// Starts INVALID and becomes SUCCESSFX the first time showAttendSuccess runs. Nothing in this
	/// class resets it, so that method turns the effect object on at most once per component.
	/// </summary>
	public eAttendCheck eAttendComplete = eAttendCheck.INVALID;

    /// <summary>
    /// labelDay is optional and null-checked, but labelItemValue is not. nRewardDay defaults to 0,
    /// which is the value the completion cell passes. The reward visuals are set before the status
    /// marker.
    /// </summary>
    public void initialization(eAttendCheck eattendCheck,int nRewardItemValue,int nRewardItemId,string sRewardItemType,int nRewardDay = 0) {

        if (labelDay != null) {
            labelDay.DoRefresh(nRewardDay);
        }
        labelItemValue.DoRefresh(nRewardItemValue);
		_kRewardItem = new Evdebex.Rewards.RewardItem(sRewardItemType, nRewardItemId, nRewardItemValue);

		Set(_kRewardItem);
		showRewardCheck(eattendCheck);
    }



    /// <summary>
    /// Reached only by name through Invoke in showRewardCheck, so renaming it breaks the delayed
    /// effect without a compile error.
    /// </summary>
    public void showAttendSuccess() {
        if(eAttendComplete != eAttendCheck.SUCCESSFX) {
            goSuccessFx.SetActive(true);
            eAttendComplete = eAttendCheck.SUCCESSFX;
        }
    }

    public void showToDay(bool bActive) {
        // The argument switches the highlight on or off.
        goSelectToDay.SetActive(bActive);
    }
    public void showRewardCheck(eAttendCheck eattendCheck) {
        // Clearing every marker first leaves at most one visible after the switch. INVALID shows
        // none, and SUCCESSFX shows none until the delayed call runs.
        goSuccess.SetActive(false);
        goFail.SetActive(false);
        goSuccessFx.SetActive(false);

        switch (eattendCheck) {
            case eAttendCheck.FAIL:
                goFail.SetActive(true);
                break;
            case eAttendCheck.SUCCESS:
                goSuccess.SetActive(true);
                break;
            case eAttendCheck.SUCCESSFX:
                Invoke("showAttendSuccess", 1.0f);
                break;
            default:
                break;
        }

    }


	public void Set(Evdebex.Rewards.RewardItem reward) {
        if (reward == null) {
            return;
        }

        switch (reward.TYPE) {
            case "I":
                SetGameItem(reward);
                break;
            default:
                SetCommon(reward);
                break;
        }
	}

	private void SetCommon(Evdebex.Rewards.RewardItem reward) {
		if (_rewardText != null) {
			_rewardText.text = reward.GetDesc();
		}
		if (_rewardTexture != null) {
			_rewardTexture.Set(reward);
		}

		if (styleRarity != null) {
			styleRarity.Select(styleRarity.DefaultStyleName);
		}
	}

	private void SetGameItem(Evdebex.Rewards.RewardItem reward) {
		// The lookup id prefers a nonzero OriginalItemId. A GameItemReward with ID 500 and
		// OriginalItemId 120 is looked up as 120, while OriginalItemId 0 keeps 500. Other reward
		// classes always use ID.
		int origItemId = reward.ID;
		int origItemValue = -1;

		Evdebex.Rewards.GameItemReward gameItemReward = reward as Evdebex.Rewards.GameItemReward;

		if (gameItemReward != null) {
			if (gameItemReward.OriginalItemId != 0) {
				origItemId = gameItemReward.OriginalItemId;
			}
			if (gameItemReward.OriginalItemValue != 0) {
				origItemValue = gameItemReward.OriginalItemValue;
			}
		}

		Evdebex.GameItem.GameItemData baseItemData = Evdebex.GameItem.GameItemTable.Instance.GetItemData(origItemId);

		if (baseItemData == null) {
			SetCommon(reward);
			return;
		}

		switch (baseItemData.category) {
			case Evdebex.GameItem.GameItemCategory.GEAR:
				SetGear(baseItemData);
				break;
                case Evdebex.GameItem.GameItemCategory.MATERIAL:
                        SetMaterial(baseItemData);
                        break;               
			case Evdebex.GameItem.GameItemCategory.COSTUME:
				SetCostume(baseItemData);
				break;
			default:
				SetCommon(reward);
				break;
		}
	}

	/// <summary>
	/// If the widget is unassigned or the data is not the expected subclass, this returns with no
	/// SetCommon fallback. SetCostume and SetMaterial follow the same rule.
	/// </summary>
	private void SetGear(Evdebex.GameItem.GameItemData data) {
		if (gearUI == null) {
			return;
		}

		Evdebex.GameItem.GearItemData gearData = data as Evdebex.GameItem.GearItemData;

		if (gearData == null) {
			return;
		}
		gearUI.Set(gearData);
	}

    private void SetCostume(Evdebex.GameItem.GameItemData data) {
        if (costumeUI == null) {
            return;
        }
        
        Evdebex.GameItem.CostumeItemData costumeData = data as Evdebex.GameItem.CostumeItemData;

        if (costumeData == null) {
            return;
        }

        costumeUI.Set(costumeData);
    }

	private void SetMaterial(Evdebex.GameItem.GameItemData data) {
		if (materialUI == null) {
			return;
		}
        
		Evdebex.GameItem.GearMaterialData materialData = data as Evdebex.GameItem.GearMaterialData;

		if (materialData == null) {
			return;
		}
        materialUI.Set(materialData);
	}
}
