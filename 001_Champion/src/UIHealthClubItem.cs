/*
 * Draws one sporting goods entry, either in the gym's goods list or in an equipped training slot.
 * SetSportingGoods fills a list entry in one call. SetSlot only stores the data, and OnRefreshSlot
 * must follow it to draw the slot, including the training percent and synergy. bSlot records which
 * role the item has, and OnClick uses it to unequip the slot or to select the list entry. Level 0
 * means the item is not bought; the level-1 table row is shown for it, and the buy and upgrade
 * buttons open UIHealthClubDetailPopup.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex;
using Evdebex.Gym;
using Evdebex.StringTable;
using Evdebex.Xml;
using Champion.UI;
using Evdebex.Constants;
using TelteRex.Util;
using Evdebex.Common;

/// <summary>
/// Maps a minimum percent to a string-table key whose format text shows the training percent.
/// </summary>
[System.Serializable]
public class PercentStringColor
{
	public string colorString;
	public int percent;
}

public class UIHealthClubItem : MonoBehaviour 
{
	/// <summary>
	/// Used when the percent is at or above its threshold, before arrStringColor is checked.
	/// </summary>
	[SerializeField]
	private PercentStringColor maxStringColor;
	/// <summary>
	/// The first entry whose percent is at or below the value wins, so entries must be ordered from
	/// the highest threshold down.
	/// </summary>
	[SerializeField]
	private PercentStringColor[] arrStringColor;
	[SerializeField]
	private UITexture icon;
	[SerializeField]
	private UILabelHelper labelLevel;
	[SerializeField]
	private GameObject objMaxText;
	[SerializeField]
	private GameObject listItemSelect;
	[SerializeField]
	private GameObject slotNavigation;
	[SerializeField]
	private GameObject objRepair;
	[SerializeField]
	private GameObject objLock;
	[SerializeField]
	private UILabel labelPercentage;
	[SerializeField]
	private GameObject objAddPercentage;
	[SerializeField]
	private UILabelHelper labelAddPercentage;
	[SerializeField]
	private GameObject objDownPercentage;
	[SerializeField]
	private UILabelHelper labelDownPercentage;
	[SerializeField]
	private GameObject objBuyBtn;
	[SerializeField]
	private GameObject objUpgradeBtn;
	[SerializeField]
	private UILabel labelRarity;
	[SerializeField]
	private GameObject depthControllerObj;

	private UIPanel _depthControllPanel;
	/// <summary>
	/// Adds a UIPanel with depth 2 to depthControllerObj on first access and reuses it after that.
	/// </summary>
	public UIPanel depthControllPanel
	{
		get 
		{
			if(_depthControllPanel == null)
			{
				_depthControllPanel =depthControllerObj.AddComponent<UIPanel>(); 
				_depthControllPanel.depth = 2;
			}
			return _depthControllPanel;
		}
	}
	/// <summary>
	/// True when the goods level is 0.
	/// </summary>
	private bool unLock = false;
	/// <summary>
	/// True after SetSlot and false after SetSportingGoods. OnClick branches on it.
	/// </summary>
	private bool bSlot = false;
    /// <summary>
    /// Slot numbers start at 1, since OnClick asks the panel for slot equipSlotIdx − 1.
    /// </summary>
    private int _equipSlotIdx = 0;
	public int equipSlotIdx { get{ return _equipSlotIdx; } set { _equipSlotIdx = value; } }
	SportingGoods sportingGoods;
	public SportingGoods sgData { get{ return sportingGoods; } }
	TrainingGoodsData tgd;
	public TrainingGoodsData curTrainingGoodsData { get{ return tgd; } }
	/// <summary>
	/// Expected exp from OnRefreshSlot. It stays 0 for list entries.
	/// </summary>
	public double getExp = 0;
	UIHealthClubPanel mainPanel;

	[SerializeField]
	UIPlayAudioToolkit audioToolkit;
	[SerializeField]
	string disableSnd;
	[SerializeField]
	string normalSnd;

	/// <summary>
	/// Fills a list entry. The click parameter is not used here.
	/// </summary>
	public void SetSportingGoods(SportingGoods info, UIHealthClubPanel healthClubPanel, EventDelegate click = null)
	{
		bSlot = false;
		GymTable table = BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance;

		gameObject.SetActive(true);
		mainPanel = healthClubPanel;
		sportingGoods = info;
		// A level-0 item has no row of its own, so the level-1 row is shown and level 1 is
		// displayed.
		tgd = table.GetTrainingGoodsData(info.goods_id, info.goods_level==0 ? 1 : info.goods_level);
		icon.SetTexture(tgd.ImageSmall);
		labelRarity.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(tgd.GoodsTypeDesc);
		//봤는데 레벨이 max면 MAX 텍스트 켜주고
		labelLevel.DoRefresh(info.goods_level==0 ? 1 : info.goods_level);
		objMaxText.SetActive(info.goods_level == table.GetTrainingGoodsDataMaxCount(info.goods_id));
		//내 스포츠 용품 상태에서 레벨이 0이면 잠금 상태 Active
		objLock.SetActive(info.goods_level == 0);
		unLock = info.goods_level == 0;
		//내 스포츠 용품 수리 중이라면
		objRepair.SetActive(info.goods_level != 0 && info.durability == 0);
		// List entries show no percent or synergy markers. Only OnRefreshSlot shows those.
		labelPercentage.gameObject.SetActive(false);
		objAddPercentage.SetActive(false);
		objDownPercentage.SetActive(false);

		// Keeps the highlight on the entry that matches the panel's current selection when the
		// list is rebuilt.
		listItemSelect.SetActive(mainPanel.selectingGoodsID == info.goods_id);

		objBuyBtn.SetActive(info.goods_level == 0);
		objUpgradeBtn.SetActive(info.goods_level != 0);
	}

	///<summary>
	///슬롯에 있는 스포츠 용품 세팅
	///</summary>
	public void SetSlot(SportingGoods info, UIHealthClubPanel healthClubPanel, int slotNumber)
	{
		// Stores the slot state without drawing anything. OnRefreshSlot draws it.
		bSlot = true;
		equipSlotIdx = slotNumber;

		GymTable table = BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance;

		gameObject.SetActive(true);
		mainPanel = healthClubPanel;
		sportingGoods = info;
		tgd = table.GetTrainingGoodsData(info.goods_id, info.goods_level==0 ? 1 : info.goods_level);
	}

	//슬롯에 있는 스포츠 용품만 갱신(강화나 새로 장착시 갱신)
	public void OnRefreshSlot(Dictionary<int, int> lastPercent)
	{
		GymTable table = BaseTable<int, TrainingCharcterData, GymContainer, GymTable>.Instance;
		// Loads the item again from the manager by id, so a grade-up or repair done elsewhere
		// shows here.
		sportingGoods = MonoSingleton<HealthClubManager>.instance.GetGoods(sportingGoods.goods_id);
		tgd = table.GetTrainingGoodsData(sportingGoods.goods_id, sportingGoods.goods_level==0 ? 1 : sportingGoods.goods_level);
		gameObject.SetActive(true);
		icon.SetTexture(tgd.ImageSmall);
		labelRarity.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(tgd.GoodsTypeDesc);
		//봤는데 레벨이 max면 MAX 텍스트 켜주고
		labelLevel.DoRefresh(sportingGoods.goods_level==0 ? 1 : sportingGoods.goods_level);
		int maxLevel = table.GetTrainingGoodsDataMaxCount(sportingGoods.goods_id);
		objMaxText.SetActive(sportingGoods.goods_level == maxLevel);
		objLock.SetActive(sportingGoods.goods_level == 0);
		unLock = sportingGoods.goods_level == 0;
		//내 스포츠 용품 수리 중이라면
		objRepair.SetActive(sportingGoods.durability == 0);
		labelPercentage.gameObject.SetActive(true);
		// Expected exp comes from the table with this slot's index, level and durability, and the
		// panel's current slots.
		getExp = table.GetExpAfterTrainingByClient(lastPercent, mainPanel.GetSlots(), _equipSlotIdx, sportingGoods.goods_level, sportingGoods.durability, 1);
		// Percent of the row's base power. For example, 150 exp against a TrainingPower of 100
		// gives 150.
		double perc = getExp/tgd.TrainingPower*100;
		SetPercentString((int)perc);

		double synergy = table.GetSynergyPercentage(mainPanel.GetSlots(), sportingGoods.goods_id);
		// A synergy of exactly zero shows neither marker. Both markers are hidden first, so a
		// slot that is refreshed again does not keep a marker shown earlier.
		objAddPercentage.SetActive(false);
		objDownPercentage.SetActive(false);
		if(synergy > 0)
		{
			objAddPercentage.SetActive(true);
			labelAddPercentage.DoRefresh(synergy);
		}
		else if(synergy < 0)
		{
			objDownPercentage.SetActive(true);
			labelDownPercentage.DoRefresh(synergy);
		}

		listItemSelect.SetActive(false);

		objBuyBtn.SetActive(false);
		objUpgradeBtn.SetActive(false);
	}

	/// <summary>
	/// If the percent is below every threshold, the label keeps its previous text.
	/// </summary>
	private void SetPercentString(int percent)
	{
		//최대이면 최대 그렇지 않으면 해당 스트링
		if(percent >= maxStringColor.percent)
		{
			labelPercentage.text = 
				string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(maxStringColor.colorString), percent);
			return;
		}

		for(int i = 0; i<arrStringColor.Length; i++)
		{
			if(percent >= arrStringColor[i].percent)
			{
				labelPercentage.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(arrStringColor[i].colorString), percent);
				break;
			}
		}
	}

	public void OnClick()
	{
		if(bSlot)
		{
			// During the tutorial, a click on a slot is ignored.
			if(MonoSingleton<HealthClubManager>.instance.isTutorial) return;

			// Slot numbers start at 1, so 1 is subtracted to index the panel's training slots.
			mainPanel.GetTrainingSlot(equipSlotIdx-1).OnDisableChangeBtn();//체인지 네비게이션 끄기
			mainPanel.DestroyItem(gameObject);//현제 들고있는 스포츠 용품 장비슬롯 세팅
		}
		else
		{
			//튜토리얼 진행시 하단클릭시 진행
			if(MonoSingleton<HealthClubManager>.instance.isTutorial)
			{
				mainPanel.Tutorial2();
			}

			// Picks the click sound before the level check, so a locked item plays disableSnd
			// instead.
			audioToolkit.audioName = normalSnd;
			if(sportingGoods.goods_level == 0)
			{
				audioToolkit.audioName = disableSnd;
				string text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("FeedbackToast_MustUnlockSportsGoods");
				Toast toast = Toast.Create(text);
				toast.Show();
				return;
			}
			//상단 슬롯 네비게이션 변경
			mainPanel.OnRefreshActiveNavigation(sportingGoods.goods_id);
			// Clears every other highlight before this one is set, so only one entry shows as
			// selected.
			mainPanel.OnResetSelectImage();

			listItemSelect.SetActive(true);
			//스포츠 용품 리스트 메서드 사용 sportingGoods.goods_id로 찾으면 될 듯
			mainPanel.OnGoodsSelect(tgd, sportingGoods);
		}
	}
	public void SetSelect(bool visible)
	{
		listItemSelect.SetActive(visible);
	}
	public void OnBuy()
	{
		OnDetailPopup();

	}

	public void OnUpgrade()
	{
		OnDetailPopup();
	}
	///<summary>
	///상세보기
	///</summary>
	void OnDetailPopup()
	{
		// Cancels the panel's current selection before the popup opens.
		mainPanel.OnSelectCancel();

		// The keys must match the ones UIHealthClubDetailPopup.OnCreate reads.
		Intent i = new Intent();
		i.AddIntentData<SportingGoods>("SPORTING_GOODS", sportingGoods);
		i.AddIntentData<TrainingGoodsData>("TABLE_DATA", tgd);
		i.AddIntentData<UIHealthClubPanel>("MAIN_PANEL", mainPanel);
		UIPopupUtil.ShowPopup("HealthClubDetailPopup", i, true);
	}

}
