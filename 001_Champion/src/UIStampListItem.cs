/*
 * Shows one day in the attendance stamp list. Init builds a CommonReward from the stamp reward
 * info, fills the day and description labels, and sets the texture and the check, emphasis and
 * last-stamp markers by comparing the item's stamp index with the user's stamp count. OnResult
 * later turns on the check and selection marks and sends "play" to the FSM for a newly made stamp.
 * A click opens a gear detail popup for main-option items and a generic reward popup for anything
 * else.
 */
using Champion.UI;
using Evdebex;
using Evdebex.Stamp;
using TelteRex;
using UnityEngine;

public class UIStampListItem : MonoBehaviour
{
	public CommonReward commonReward { get; private set; }

	[SerializeField]
	private UILabel _day;
	[SerializeField]
	private UILabel _desc;
	[SerializeField]
	private UITexture _texture;
	[SerializeField]
	private UISprite _complete;
	[SerializeField]
	private UISprite _select;
	[SerializeField]
	private UISprite _emphasis;
	[SerializeField]
	private UISprite _lastStamp;
	[SerializeField]
	private PlayMakerFSM _fsm;

	/// <summary>
	/// UI 스탬프 리스트에 개별 아이템을 초기화 하는 함수입니다.
	/// </summary>
	/// <param name="itemInfo">스탬프 리워드 정보</param>
	/// <param name="isConfirm">확인인지? 아닐 경우 기존 확인된 스탬프중 마지막과 이번 인덱스를 비교합니다</param>
	public void Init(StampRewardItemInfo itemInfo, bool isConfirm)
	{
		if (itemInfo == null)
		{
			return;
		}

		// This must be set before InitLabel, which reads it for the description text.
		commonReward = new CommonReward(itemInfo);

		InitLabel(itemInfo);
		InitImage(itemInfo, isConfirm);
	}

	/// <summary>
	/// 라벨에 현재 스탬프의 인덱스와 정보를 넣어주는 함수입니다.
	/// </summary>
	private void InitLabel(StampRewardItemInfo itemInfo)
	{
		if (_day != null)
		{
			_day.text = Evdebex.StringTable.StringTable.Instance.Format("Popup_Attend_AttendDay", itemInfo.StampIndex);
		}

		if (_desc != null)
		{
			_desc.text = commonReward.GetRewardText("Popup_Attend_RewardDesc_Color");
		}
	}

	/// <summary>
	/// 
	/// 각각 스프라이트가 어떻게 활성화 될 것인지 정리해 놓은 것입니다.
	/// 
	/// 완료(체크)는 현재 인덱스가 마지막 확인한 인덱스보다 작거나 같을 경우 보여집니다.
	/// 강조(테두리)는 마지막 스탬프가 아니고, 인덱스가 MonoSingleton<Constants>.instance.stampEmphasisLine 또는 stampSpecialLine 줄에 해당할 경우 보여집니다.
	/// 마지막 스탬프 표시는 현재 인덱스가 마지막일 경우 보여집니다.
	/// 
	/// </summary>
	private void InitImage(StampRewardItemInfo itemInfo, bool isConfirm)
	{
		if (IxbenixsStamp.Available == false || itemInfo == null)
		{
			return;
		}
		// With isConfirm the latest counted stamp already shows as done; otherwise it stays
		// unchecked until OnResult. For example, with userStampCount 5, true checks indices up to
		// 5 and false checks indices up to 4.
		int lastConfirmIdx = isConfirm ? IxbenixsStamp.Instance.userStampCount : (IxbenixsStamp.Instance.userStampCount - 1);
		int currentIdx = itemInfo.StampIndex;

		if (_texture != null)
		{
			_texture.Set(itemInfo);
		}
		if (_complete != null)
		{
			_complete.cachedGameObject.SetActive(currentIdx <= lastConfirmIdx);
		}
		// On the last item the emphasis sprite is not touched, so it keeps whatever active state
		// it already had.
		if (IsLastStamp(currentIdx) == false)
		{
			if (_emphasis != null)
			{
				_emphasis.cachedGameObject.SetActive(IsEmphasis(currentIdx) || IsSpecial(currentIdx));
			}
		}
		if (_lastStamp != null)
		{
			_lastStamp.cachedGameObject.SetActive(IsLastStamp(currentIdx));
		}
	}

	public void OnResult()
	{
		if (_complete != null)
		{
			_complete.cachedGameObject.SetActive(true);
		}
		if (_select != null)
		{
			_select.cachedGameObject.SetActive(true);
		}
		if (_fsm != null)
		{
			_fsm.SendEvent("play");
		}
	}

	private bool IsLastStamp(int index)
	{
		// The last stamp is the one whose index equals stampItems.Count.
		return index == IxbenixsStamp.Instance.stampItems.Count;
	}

	private bool IsEmphasis(int index)
	{
		if (Constants.instance.stampEmphasisLine == IxbenixsStamp.columnLimit)
		{
			return index != 0 && index % IxbenixsStamp.columnLimit == 0;
		}
		else
		{
			return index != 0 && index % IxbenixsStamp.columnLimit == Constants.instance.stampEmphasisLine;
		}
	}

	private bool IsSpecial(int index)
	{
		if (Constants.instance.stampSpecialLine == IxbenixsStamp.columnLimit)
		{
			return index != 0 && index % IxbenixsStamp.columnLimit == 0;
		}
		else
		{
			return index != 0 && index % IxbenixsStamp.columnLimit == Constants.instance.stampSpecialLine;
		}
	}

	public void OnButtonClick()
	{
		Intent it = new Intent();
		if (IsMainOptionType(this.commonReward._rewardID))
		{
			// No owned gear instance is passed, so the popup gets only the table data, with
			// IS_PLAYER set to false.
			Evdebex.GameItem.GearItem gearItem = null;
			Evdebex.GameItem.GearItemData gearItemData = Evdebex.GameItem.GameItemTable.Instance.GetItemData(this.commonReward._rewardID) as Evdebex.GameItem.GearItemData;

			it.AddIntentData<Evdebex.GameItem.GearItemData>("ITEM_DATA", gearItemData);
			it.AddIntentData<Evdebex.GameItem.GearItem>("ITEM", gearItem);
			it.AddIntentData<bool>("IS_PLAYER", false);
			UIPopupUtil.ShowPopup("UIGloveDetailPopup", it);
		}
		else
		{
			it.AddIntentData<CommonReward>("REWARD", this.commonReward);
			UIPopupUtil.ShowPopup("CommonAwardPopup", it);
		}
	}

	private bool IsMainOptionType(int id)
	{
		Evdebex.GameItem.GameItemData itemData = Evdebex.GameItem.GameItemTable.Instance.GetItemData(id);
		if (itemData == null || itemData.category != Evdebex.GameItem.GameItemCategory.MainOptionItem)
		{
			return false;
		}

		return true;
	}
}
