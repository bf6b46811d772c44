/*
 * Runs the gear upgrade screen, where the player picks material gears from the inventory to feed
 * into one target gear. OnEnter reads the target from the game context, starts loading the upgrade
 * table, and calls OnRefresh to fill the target view and the material list. Every selection
 * change, by row click or rarity toggle, reruns SimulateUpgrade and then ApplySimulateResult,
 * which previews the resulting level, exp and price on a clone of the target and animates the
 * gauge. The upgrade button goes through a premium-material check and a currency check before
 * LevelUpStart sends the request. OnUpgradeData then swaps in the returned item and refreshes. The
 * selections list, targetGear and the two level-max flags are shared by all of these steps.
 */
using TelteRex;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Evdebex.Xml;
using Evdebex.GameItem;
using Evdebex.Shop;
using Evdebex.Common;
using System;
using Evdebex.Constants;
using Evdebex.StringTable;
using Champion.UI;
using Champion.Game;
using GloveDataExtension;

public class UIGearUpgradePanel : UIPanelActivity
{
	/// <summary>
	/// Sound keys for AudioController: the up sound plays when materials are added and the down
	/// sound when they are removed. Both are stopped before either plays, and again on exit and
	/// when the gauge finishes.
	/// </summary>
	[SerializeField] private string _strUpSound;			
	[SerializeField] private string _strDownSound;		
	/// <summary>
	/// Preview slot that shows a clone of the target with the simulated level and exp, never the
	/// target itself.
	/// </summary>
	[SerializeField] protected UIGearListItem _upgradeTarget;
	[SerializeField] private UIRecyclingScrollView _scrollview;
	
	[SerializeField] protected UILabel TryMoney;
	[SerializeField] protected UILabel _labelGearName;
	[SerializeField] protected TCImageButton TryBtn;
	/// <summary>
	/// Exp gauge: Init receives the total exp, the exp needed per level and the number of levels
	/// left to the cap, and Play animates it to a new total.
	/// </summary>
	[SerializeField] private UINewMultipleScoringSlider _newProgress;
	[SerializeField] private UITable _lvTable;
	
	[SerializeField] private UILabel _upgradeText;
	[SerializeField] private UILabelHelper labelLevelBefore;
	/// <summary>
	/// Filled with the target as it is before upgrading, with its brand level cleared while filling
	/// (see UpdateTargetInitial).
	/// </summary>
	[SerializeField] private UIGearOptionContainer[] optionsBefore;
	
	[SerializeField] private UILabel _addUpgradeText;
	[SerializeField] private UILabel _maxLevelText;
	/// <summary>
	/// Filled with the simulated result from ApplySimulateResult.
	/// </summary>
	[SerializeField] private UIGearOptionContainer[] _options;
	[SerializeField] private UILabel _gearSelectCount;
	
	[SerializeField] private UIScoringNaturalNumber scoringExp;
	[SerializeField] private GameObject _meterialGearText;
	[SerializeField] private UIStaffEffect staffEffectUI;
	[SerializeField] private UIGearRaritySelectButton[] raritySelectButtons;
	/// <summary>
	/// Level cap for the current target, recomputed in OnEnter. A simulated level equal to this
	/// value switches the exp text to the full-level format.
	/// </summary>
	private int _gearMaxLevel = 10;

	/// <summary>
	/// Order matters here: the table load starts, the max flags clear, and the target is read from
	/// the context key "TARGET_GEAR". If the context lacks that key, targetGear keeps its value
	/// from an earlier visit, and OnRefresh does nothing while it is null. Rarity toggles are reset
	/// last.
	/// </summary>
	public override void OnEnter()
	{
		base.OnEnter();
		UILayerTextureCache.AddUIPanelLayer(base.name);
		InitTable();
		_isBtnLevelMax = false;
		_isGageLevelMax = false;
		
		var intent = GameManager.instance.GetContext();
		if (intent != null)
		{
			if (intent.Contains("TARGET_GEAR"))
			{
				targetGear = intent.GetValue<GearItem>("TARGET_GEAR");
			}
		}
		if (targetGear != null)
		{
			_gearMaxLevel = CommonLogicFunc.GetGearCurMaxUpgradeLevel(targetGear);
		}
		if (staffEffectUI != null)
		{
			staffEffectUI.Refresh();
		}
		OnRefresh();
		ResetRaritySelectButton();
	}

	public Evdebex.GameItem.GearItem tutorialGearTarget { get { return targetGear; } }
	public List<Evdebex.GameItem.GearItem> tutorialGearList { get { return gearItems; } }

	private Evdebex.GameItem.GearItem targetGear;
	private Evdebex.GameItem.GearItemData gearItemData;
	private Evdebex.GameItem.GearItem lastSelected;
	private List<Evdebex.GameItem.GearItem> gearItems;
	/// <summary>
	/// Duration in seconds for both the gauge and the number animations.
	/// </summary>
	private float scoringTime = 0.25f;
	/// <summary>
	/// Shown as the limit next to the selected count in the material guide text.
	/// </summary>
	private readonly int maxSelectCount = 5;
	/// <summary>
	/// Set when a selection change reaches _gearMaxLevel. EndGage moves it into _isGageLevelMax
	/// once the gauge stops, and GetUpgradeExpString reads either flag to show a full value instead
	/// of 0.
	/// </summary>
	private bool _isBtnLevelMax;
	private bool _isGageLevelMax;
	
	/// <summary>
	/// 강화를 할수있는 가능한 상태인가?
	/// </summary>
	private bool UpgradeAvailable
	{
		// True only when a target exists and at least one material is selected. It enables the
		// button and guards OnTryLevelUpClick.
		get
		{
			return targetGear != null && selections != null && selections.Count > 0;
		}
	}

	private List<Evdebex.GameItem.GearItem> _selections;
	private List<Evdebex.GameItem.GearItem> selections
	{
		// Creates the list on first access, so callers always receive a non-null list.
		get
		{
			if (_selections == null)
			{
				_selections = new List<Evdebex.GameItem.GearItem>();
			}

			return _selections;
		}
	}
	private GameObject outLineObj;
	/// <summary>
	/// Exp gained from the current selections after the cap clamp, set by SimulateUpgrade and
	/// passed to the completion popup.
	/// </summary>
	private float curAccumulatedExp;

	private bool isLoaded 
	{ 
		// True once ContainerLoader reports the upgrade table as loaded.
		get 
		{ 
			return ContainerLoader.instance.IsLoaded(GearUpgradeTable.Instance); 
		}
	}

	private bool isLoading
	{
		// True between InitTable creating waitLoading and OnLoadTable clearing it.
		get 
		{
			return (null != waitLoading);
		}
	}

	private WaitResponseItem waitLoading;

	/// <summary>
	/// waitLoading is set before Load, so a second OnEnter during the load returns early instead of
	/// starting another load.
	/// </summary>
	private void InitTable()
	{
		// 이미 로드완료되었거나, 로딩중인 경우 중지
		if (isLoaded || isLoading)
			return;

		waitLoading = new WaitResponseItem();
		ContainerLoader.instance.Load(GearUpgradeTable.Instance, OnLoadTable);
	}

	/// <summary>
	/// Load callback: disposing and nulling the wait item makes isLoading false again.
	/// </summary>
	private void OnLoadTable()
	{
		if (waitLoading != null)
		{
			waitLoading.Dispose();
			waitLoading = null;
		}
	}
		
	/// <summary>
	/// Clears only the accumulated exp, the last clicked item and the selections. Row marks and
	/// rarity toggles are left untouched.
	/// </summary>
	private void ResetSelections()
	{
		curAccumulatedExp = 0;
		lastSelected = null;
		if (selections != null)
		{
			selections.Clear();
		}
	}

	/// <summary>
	/// Stops both selection sounds and drops the material choice, so the next OnEnter starts with
	/// no selections.
	/// </summary>
	public override void OnExit()
	{
		base.OnExit();
		UILayerTextureCache.RemoveUIPanelLayer(gameObject.name);
		// 강화할 글러브 선택버튼 초기화
		AudioController.Stop(_strDownSound);
		AudioController.Stop(_strUpSound);
		ResetSelections();
	}

	/// <summary>
	/// 목표 글러브
	/// - 기본 정보
	/// - 옵션 정보
	/// -> 레벨 갱신
	/// </summary>
	public void OnRefresh()
	{
		if (targetGear == null)
			return;

		// Item data looked up by serial number, used here for the name string.
		gearItemData = GameItemManager.instance.GetGearItemDataFromSn(targetGear.sn);

		// 장갑 이름
		_labelGearName.text = StringTable.Instance.GetItem(gearItemData.nameID);
		_maxLevelText.text = StringTable.Instance.Format("Scene_GlovesUpgrade_MaxLvGuide", CommonLogicFunc.GetGearCurMaxUpgradeLevel(targetGear));
		int price;
		int exp;
		int level;
		
		//강화될 글러브의 설명
		UpdateTargetInitial();

		// Previews the current selections. With none selected, the exp and level equal the
		// target's own.
		SimulateUpgrade(out price, out exp, out level);
		ApplySimulateResult(price, exp, level);

		// Set Scoring Direct
		_newProgress.strPercent.formatFunc = GetUpgradeExpString;

		// Example: a cap of 10 with the target at level 7 gives the gauge 3 level segments.
		_newProgress.Init(exp, (long)ConstantTable.Items[ConstantsType.GLOVE_LEVELUP_EXP], _gearMaxLevel - targetGear.level);

		if (scoringExp != null)
		{
			scoringExp.Init(exp);
			scoringExp.formatFunc = GetUpgradeExpString;
		}

		//오른쪽에 보이는 글러브 리스트의 갱신 로직에 대한 시작점
		RefreshItemList();		// 리스트 아이템 갱신
		RefreshButtonState();		// 버튼 상태 갱신

		_lvTable.Reposition();
	}
	
	/// <summary>
	/// 강화창열기시 우선보여지는 글러브에 대한 외곽 선.
	/// </summary>
	/// <param name="parent"></param>
	private void RefreshOutLineObject(Transform parent)
	{
		// An existing outline is reparented to the new row and recentred. Otherwise the prefab is
		// attached once and kept for reuse.
		if (outLineObj != null)
		{
			outLineObj.SetActive(true);
			outLineObj.transform.parent = parent;
			outLineObj.transform.localPosition = Vector3.zero;
			return;
		}
		
		string prefabPath = Constants.instance.GetPrefabPath(eUISourceType.UIITEM, "GloveOutline");
		outLineObj = GameObjectUtils.AttatchObject(parent, prefabPath);
	}
	
	/// <summary>
	/// 우측에 나열된 글러브 중에 선택시 발생.
	/// 해당 로직에 대한 인자로 전달된 글러브 아이템을 활용하여, 장착되지 않은 글러브 종류에 대하여 레벨업 가능시에 선택 상태로 변경된다.
	/// </summary>
	/// <param name="clickObject"></param>
	public void OnListItemClick(UIGearListItem clickObject)
	{
		int price;
		int exp;
		int level;

		// 재료 글러브 선택
		SimulateUpgrade(out price, out exp, out level);
		
		bool isSelected = false;

		if (selections.Contains(clickObject.Item))
		{
			selections.Remove(clickObject.Item);
			clickObject.SetSelectMark(false);
			isSelected = false;
			
			AudioController.Stop(_strDownSound);
			AudioController.Stop(_strUpSound);
			AudioController.Play(_strDownSound);
		}
		else
		{
			AudioController.Stop(_strDownSound);
			AudioController.Stop(_strUpSound);

			// Uses the level reached before this click, so the click that first reaches the cap is
			// accepted and any later add is refused.
			if (level >= CommonLogicFunc.GetGearCurMaxUpgradeLevel(targetGear))
			{
				//최대 레벨입니다. 다른 글러브로 강화할수 없습니다.
				UIPopupUtil.ShowCommonPopup( StringTable.Instance.GetItem("Popup_GlovesUpgrade_MaxLv_Title"), StringTable.Instance.GetItem("Popup_GlovesUpgrade_MaxLv_Desc"));

				return;
			}

			AudioController.Play(_strUpSound);
			selections.Add(clickObject.Item);
			clickObject.SetSelectMark(true);
			isSelected = true;
		}
		// Recorded on both add and remove; the detail button opens this item.
		lastSelected = clickObject.Item;

		SimulateUpgrade(out price, out exp, out level);
		ApplySimulateResult(price, exp, level);
		
		// Example: with a cap of 10 and a simulated level of 10, the exp label switches to the max
		// format, so an exact level multiple shows full rather than 0.
		if (_gearMaxLevel == level)
		{
			scoringExp.formatFunc = GetUpgradeExpMaxString;
			_isBtnLevelMax = true;
			_newProgress.strPercent.formatFunc = GetUpgradeExpString;
		}
		else
		{
			scoringExp.formatFunc = GetUpgradeExpString;
			_newProgress.strPercent.formatFunc = GetUpgradeExpString;
		}
		_newProgress.Play(exp, scoringTime, EndGage);
		RefreshExpText(exp);
		RefreshButtonState();
		_lvTable.Reposition();
		// Removing an item clears its rarity toggle; adding one turns the toggle on only if every
		// listed item of that rarity is now selected.
		UpdateRaritySelectButton(clickObject.Item.Rarity, isSelected);
	}

	/// <summary>
	/// Gauge completion callback: stops the sounds and carries the button's max state over to the
	/// gauge flag read by GetUpgradeExpString.
	/// </summary>
	private void EndGage()
	{
		AudioController.Stop(_strUpSound);
		AudioController.Stop(_strDownSound);
		if( _isBtnLevelMax == true )
		{
			_isBtnLevelMax = false;
			_isGageLevelMax = true;
		}
	}

	/// <summary>
	/// 강화될 대상에 대한 레벨 정보 및 보너스 옵션에 대한 설정값 나열.
	/// </summary>
	private void UpdateTargetInitial() // 강화한 후 결과치가 아닌 강화 하기 전의, 강화 대상의 값.
	{
		// Shows the raw level when the helper has no string id, otherwise formats it through
		// DoRefresh.
		if (labelLevelBefore != null)
		{
			byte level = targetGear.level;
			if (string.IsNullOrEmpty(labelLevelBefore.StringId))
			{
				labelLevelBefore.Text = level.ToString();
			}
			else
			{
				labelLevelBefore.DoRefresh(level);
			}
		}

		if (optionsBefore != null)
		{
			// The target's brand level is zeroed only while optionsBefore is filled and then
			// restored, so the target object is changed briefly and the restore must follow the
			// fill.
			byte backupBrandLevel = targetGear.BrandLevel; 

			if (targetGear.BrandLevel > 0)
			{
				targetGear.BrandLevel = 0;
			}

			optionsBefore.OptionUISetting(targetGear); // 강화 대상에 대한 설정 세팅.

			targetGear.BrandLevel = backupBrandLevel;
		}
	}

	/// <summary>
	/// 강화 단계 절차.
	/// 선행작업 1. 편집 가능한 글러브에 대한 선택 절차 완료.
	/// 해당 부분은 SimulateUpgrade 호출 후 ApplySimulateResult 호출.
	/// </summary>
	/// <param name="price"></param>
	/// <param name="exp"></param>
	/// <param name="level"></param>
	private void ApplySimulateResult(int price, int exp, int level)
	{
		// A clone is used so the preview level and exp never change the real target.
		GearItem tmpItem = (GearItem)targetGear.Clone();

		tmpItem.level = (byte)level;
		tmpItem.Exp = (byte)exp;

		_upgradeTarget.init(tmpItem, gameObject, true, 1);
		_options.OptionUISetting(tmpItem);
		
		_upgradeText.text = StringTable.Instance.Format("Scene_EquipUpgrade_Equip_LV", level);
		// Example: a target at level 7 and a simulated level of 9 shows a gain of 2.
		_addUpgradeText.text = StringTable.Instance.Format("Scene_EquipUpgrade_Equip_LvUp", (level - targetGear.level).ToString());
		TryMoney.text = StringTable.Instance.Format("Scene_GlovesUpgrade_Button_UpgradeCost", price);
		_gearSelectCount.text = StringTable.Instance.GetItem("Scene_GlovesUpgrade_MaterialSelectGuide") + StringTable.Instance.Format("Scene_GlovesUpgrade_MaterialSelectGuide_quantity",selections.Count , maxSelectCount);
	}

	/// <summary>
	/// 어떤 결과치가 나올것인지 값만 계산 해보는 부분.
	/// </summary>
	/// <param name="price"></param>
	/// <param name="exp"></param>
	/// <param name="level"></param>
	private void SimulateUpgrade(out int price, out int exp, out int level)
	{
		// Starts from the target's exp within its level and adds each material's exp, with the
		// staff exp bonus flag applied. After each material the total is clamped to the exp still
		// needed to reach the cap, while the price keeps summing. Example: 100 exp per level,
		// level 7 with 40 exp and a cap of 10 give a clamp of 300; materials worth 150 and 200
		// give 190, then 390 clamped to 300, and the level becomes 7 + 300/100 = 10.
		price = 0;
		exp = targetGear.Exp;
		level = targetGear.level;
		var maxExp = (CommonLogicFunc.GetGearCurMaxUpgradeLevel(targetGear) - level) * ConstantTable.Items[ConstantsType.GLOVE_LEVELUP_EXP];
		
		for (int i = 0; i < selections.Count; i++)
		{
			var clickObject = selections[i];

			exp += (int)CommonLogicFunc.GetGloveLevelUpExp(targetGear, clickObject, StaffManager.instance.IsPlayerStaffOfTypeActive(StaffOptionType.EnforceExpUP));
			exp = Mathf.Min(exp, (int)maxExp);
			price += (int)CommonLogicFunc.GetGloveLevelUpPrice(targetGear, clickObject);
			
		}

		// Only the gained part is kept for the completion popup; the exp returned stays the total
		// measured from the target's current level.
		curAccumulatedExp = exp - targetGear.Exp;

		level += exp / (int)ConstantTable.Items[ConstantsType.GLOVE_LEVELUP_EXP];
		level = Mathf.Min(level, CommonLogicFunc.GetGearCurMaxUpgradeLevel(targetGear));
	}
	
	/// <summary>
	/// 툴팁 출력 기능 로직.
	/// </summary>
	public void OnDetailButtonClick()
	{
		// Opens the detail popup for the last clicked material; it does nothing if none was
		// clicked since the last reset.
		if (lastSelected == null)
			return;

		var data = GameItemTable.Instance.GetItemData(lastSelected.id) as GearItemData;
		
		Intent intent = new Intent();
		intent.AddIntentData("ITEM_DATA", data);
		intent.AddIntentData("ITEM", lastSelected);
		intent.AddIntentData("IS_PLAYER", true);
		
		UIPopupUtil.ShowPopup("UIGloveDetailPopup", intent);
	}
	
	/// <summary>
	/// 우측에 나열된 글러브만 중 선택 할수 있는 대상을 선정.
	/// </summary>
	/// <param name="item"></param>
	/// <returns></returns>
	private bool IsPossibleStuffGlove(GearItem item) 
	{ 
		// Each check rejects the gear: missing item data, a type barred as upgrade material, the
		// target itself, an unavailable item manager, an equipped gear, or an item flagged as not
		// usable as material.
		var data = GameItemTable.Instance.GetItemData(item.id) as GearItemData; // 글러브 종류별 아이템 타입 정보를 가져온다.
		if (null == data)
			return false; 
			
		if (data.IsDisableMaterial(DisableMaterial.GEAR_UPGRADE)) // 글러브 자체가 재료로 사용 가능한지 확인.
			return false; 
			
		if (targetGear.sn == item.sn) // 강화하려는 글러브 자체는 배제.
			return false; 
			
		if (!GameItemManager.available)
			return false;

		if (GameItemManager.instance.IsEquip(item)) // 장착된 글러브는 배제.
			return false; 
			
		// 강화 재료로 사용될수 없는 글러브는 배제.
		if (item.NotMaterial) 
			return false; 
		
		return true; 
	}
	
	/// <summary>
	/// 글러브별 최신 보유량 갱신(제거 및 추가)
	/// </summary>
	private void RefreshItemList()
	{
		// Copies and sorts the inventory's gear category, then keeps only valid materials that
		// match the management mode's menu: armor items in armor mode, gloves in glove mode, and
		// nothing in any other mode.
		if (GameItemManager.instance == null)
		{
			return;
		}

		var inventoryItems = new List<GameItem>(MaldivesInventory.GetItems(GameItemCategory.GEAR)); // 사용자의 인벤토리에 소지된 글러브 정보 정보를 가져온다.
		
		inventoryItems.Sort(GameItemManager.SortGlove);
		
		// A new list replaces the old one, so row indexes always refer to this rebuild.
		gearItems = new List<GearItem>();

		GearItemData data = null;

		GearManagementMode mode = (GearManagementMode)GameModeManager.instance.FindModeByType(GameType.GearManagementMode);

		for (int i = 0; i < inventoryItems.Count; ++i)
		{
			GearItem item = (GearItem)inventoryItems[i]; // 글러브 아이템 데이터 형변환
			if (item == null || IsPossibleStuffGlove(item) == false) // 강화 재료 대상으로 유효한지 검사.
			{
				continue;
			}
			
			// 리스트 기준에는 장갑 종류로 탭합하여 데이터 정릴 처리 되게 설정 되어있음.
			data = GameItemManager.instance.GetGearItemDataFromSn(item.sn); // 강화 연동 설정 정보를 가져오기 위한 과정.

			if (mode.menuMode == global::eMenuMode.ARMOR_MODE)
			{
				if (data.gearItemType == GearItemType.ARMOR)
				{
					gearItems.Add(item);
				}
			}
			else if (mode.menuMode == eMenuMode.GLOVE_MODE)
			{
				if (data.gearItemType == GearItemType.GLOVE)
				{
					gearItems.Add(item);
				}
			}
		}

		// The recycling scroll view calls OnScrolling for each row index it shows.
		_scrollview.Initialization(gearItems.Count,  new UIRecyclingScrollView.OnChangeIndexCallback(OnScrolling));
		_scrollview.ResetPosition();

		// The empty-material text appears only when no gear passed the filter.
		_meterialGearText.SetActive( gearItems.Count > 0 ? false : true );
	}
	
	/// <summary>
	/// 강화버튼 활성화 상태 설정.
	/// </summary>
	private void RefreshButtonState()
	{
		// Enables the button only while UpgradeAvailable holds.
		if (TryBtn == null)
		{
			return;
		}
		
		// 강화 버튼 비 활성화 가능 또는 할성화 가능 설정.
		TryBtn.isEnabled = UpgradeAvailable;
	}

	/// <summary>
	/// 강화 후의 경험치 세팅.
	/// </summary>
	/// <param name="exp"></param>
	private void RefreshExpText(int exp)
	{
		// Animates the exp number to the new total.
		if (scoringExp == null)
		{
			return;
		}

		scoringExp.Play(exp, scoringTime);
	}

	/// <summary>
	/// EXP 현재치를 계산해서 표현하기 위한 로직.
	/// </summary>
	/// <param name="cur"></param>
	/// <param name="min"></param>
	/// <param name="max"></param>
	/// <returns></returns>
	private string GetUpgradeExpString(long cur, long min, long max)
	{
		// Shows the exp inside the current level as cur mod the per-level exp. Example: with 100
		// per level, 250 shows 50 and 300 shows 0. A zero value shows the full 100 only while a
		// max flag is set, and any positive value clears the gauge flag.
		long upgradeExpNeed = (long)ConstantTable.Items[ConstantsType.GLOVE_LEVELUP_EXP];
		long curOri = cur;
		long curCalc = cur % upgradeExpNeed;
	
		if( curOri > 0 )
		{
			curOri = (curCalc == 0) ? 0 : curCalc;
			_isGageLevelMax = false;
		}
		else
		{	
			if( _isGageLevelMax == true || _isBtnLevelMax == true )
			{
				curOri = upgradeExpNeed;
			}
		}
		
		return StringTable.Instance.Format("Scene_GlovesUpgrade_Exp_Percent_Color", curOri.ToString("n0"));
	}

	/// <summary>
	/// EXP 현재치를 계산해서 표현하기 위한 로직.
	/// </summary>
	/// <param name="cur"></param>
	/// <param name="min"></param>
	/// <param name="max"></param>
	/// <returns></returns>
	private string GetUpgradeExpMaxString(long cur, long min, long max)
	{
		// Like GetUpgradeExpString, except an exact multiple shows the full per-level value.
		// Example: with 100 per level, 300 shows 100 and 250 shows 50.
		long upgradeExpNeed = (long)ConstantTable.Items[ConstantsType.GLOVE_LEVELUP_EXP];
		long curOri = cur;
		long curCalc = cur % upgradeExpNeed;

		curOri =  (curCalc ==0) ? upgradeExpNeed : curCalc;

		return StringTable.Instance.Format("Scene_GlovesUpgrade_Exp_Percent_Color", curOri.ToString("n0"));
	}

	/// <summary>
	/// 강화 장갑 아이템의 리스트를 스크롤 하기 위한 갱신해주는 로직에 대한 부분.
	/// </summary>
	/// <param name="item"></param>
	/// <param name="index"></param>
	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		// Binds a recycled row to gearItems[index] with its exp add rate and its select mark. Any
		// exception during binding is swallowed, leaving the row as it was.
		if (item == null || 
		    item.target == null)
		{
			return;
		}

		UIGearListItem listItem = item.GetComponent<UIGearListItem>();
		if (listItem == null)
		{
			return;
		}

		try
		{
			Evdebex.GameItem.GearItem gearItem = gearItems[index];
			decimal addRate = CommonLogicFunc.GetGloveLevelUpAddRate(targetGear, gearItem, StaffManager.instance.IsPlayerStaffOfTypeActive(StaffOptionType.EnforceExpUP));
			listItem.init(gearItems[index],gameObject, OnListItemClick, addRate);
			listItem.SetDragScrollView();
			listItem.SetSelectMark(selections.Contains(gearItems[index]));
		}
		catch (Exception)
		{
		}
	}

	public void OnToggleSelectRarity(UIGearRaritySelectButton raritySelectButton)
	{
		// The toggle callback first checks whether the list holds any item of that rarity. If not,
		// it shows a toast and switches the toggle back off.
		raritySelectButton.ToggleSelectRarity((toggle, rarity) =>
		{
			bool hasRarity = false; //해당 등급에 장착 글로브가 있는지 확인 
			for( int i = 0; i < gearItems.Count; i++ )
			{
				if( gearItems[i].Rarity == (int)rarity ) 
				{
					hasRarity = true;
					break;
				}
			}

			if( hasRarity == false ) 
			{
				var toast = Toast.Create(StringTable.Instance.GetItem("FeedbackToast_UnSelectGrade"));
				toast.Show();
				raritySelectButton.SetToggle(false);
				return;
			}

			SelectAllRarity(rarity, toggle.value);
		});
	}

	private void SelectAllRarity(Rarity rarity, bool select) 
	{
		// Selecting first refuses with a popup if the cap is already reached. It then adds
		// unselected items of the rarity in passes by premium type (plain items first), simulating
		// before each add and stopping once the cap is reached. Deselecting removes every selected
		// item of the rarity.
		int price;
		int exp;
		int level;
		
		var maxLevel = CommonLogicFunc.GetGearCurMaxUpgradeLevel(targetGear);
		bool isChanged = false;

		if (select)
		{
			SimulateUpgrade(out price, out exp, out level);
			
			if (level >= maxLevel)
			{
				if (raritySelectButtons[(int)rarity] != null)
				{
					raritySelectButtons[(int)rarity].SetToggle(false);
				}
				//최대 레벨입니다. 다른 글러브로 강화할수 없습니다.
				UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_GlovesUpgrade_MaxLv_Title"), StringTable.Instance.GetItem("Popup_GlovesUpgrade_MaxLv_Desc"));
				return;
			}

			var premiumGearTypeSortingList = new List<PremiumGearType>()
			{
				PremiumGearType.None,
				PremiumGearType.Exclusive,
				PremiumGearType.Exclusive,
			};
			for (int i = 0; i < premiumGearTypeSortingList.Count; i++)
			{
				var premiumGearType = premiumGearTypeSortingList[i];
				var isSelectAllRarity = false;
				for (int k = 0; k < gearItems.Count; k++)
				{
					var item = gearItems[k];
					if (item.Rarity != (int)rarity)
					{
						continue;
					}

					var gearItemData = item.itemData as GearItemData;
					if (gearItemData.premiumGear != premiumGearType)
					{
						continue;
					}

					if (selections.Contains(item))
					{
						continue;
					}
					// Simulates before adding, so the item that first reaches the cap is still
					// added and the next one stops the loop.
					SimulateUpgrade(out price, out exp, out level);
					var tmpLevel = level;
					if (tmpLevel >= maxLevel)
					{
						if (raritySelectButtons[(int)rarity] != null)
						{
							raritySelectButtons[(int)rarity].SetToggle(false);
						}
						isSelectAllRarity = true;
						break;
					}
					selections.Add(item);
					item.ResetNewItem();
					isChanged = true;

				}
				if (isSelectAllRarity)
				{
					break;
				}
			}
			
		}
		else
		{
			for (int i = 0; i < gearItems.Count; i++)
			{
				var item = gearItems[i];
				if (item.Rarity == (int)rarity && selections.Contains(item))
				{
					selections.Remove(item);
					isChanged = true;
				}
			}
		}
		if (isChanged)
		{
			AudioController.Stop(_strDownSound);
			AudioController.Stop(_strUpSound);
			if (select)
				AudioController.Play(_strUpSound);
			else
				AudioController.Play(_strDownSound);
		}
		// Reinitialising the scroll view redraws every row's select mark from selections.
		_scrollview.Initialization(gearItems.Count, new UIRecyclingScrollView.OnChangeIndexCallback(OnScrolling));

		SimulateUpgrade(out price, out exp, out level);
		ApplySimulateResult(price, exp, level);
		
		if (_gearMaxLevel == level)
		{
			scoringExp.formatFunc = GetUpgradeExpMaxString;
			_isBtnLevelMax = true;
			_newProgress.strPercent.formatFunc = GetUpgradeExpString;
		}
		else
		{
			scoringExp.formatFunc = GetUpgradeExpString;
			_newProgress.strPercent.formatFunc = GetUpgradeExpString;
		}
		
		_newProgress.Play(exp, scoringTime, () => {EndGage(); });
		RefreshExpText(exp);
		RefreshButtonState();
		_lvTable.Reposition();
	}

	private void ResetRaritySelectButton() 
	{
		// Turns every rarity toggle off and skips empty slots.
		for (int i = 0; i < raritySelectButtons.Length; i++)
		{
			if (raritySelectButtons[i] != null)
			{
				raritySelectButtons[i].SetToggle(false);
			}
		}
	}

	private void UpdateRaritySelectButton(int rarity, bool select) 
	{
		// The toggle array is indexed by rarity; an index out of range or an empty slot is
		// ignored.
		if (raritySelectButtons.Length <= rarity ||  raritySelectButtons[rarity] == null)
		{
			return;
		}

		if (!select)
		{
			raritySelectButtons[rarity].SetToggle(false);
			return;
		}

		// Returns early at the first unselected item of the rarity, so the toggle turns on only
		// when all of them are selected.
		for (int i = 0; i < gearItems.Count; i++)
		{
			var item = gearItems[i];
			if(item.Rarity != rarity)
			{
				continue;
			}
			
			if (!selections.Contains(item))
			{
				return;
			}
		}

		raritySelectButtons[rarity].SetToggle(true);
	}

	/// <summary>
	/// 강화 버튼 클릭.
	/// </summary>
	public void OnTryLevelUpClick()
	{
		if (UpgradeAvailable == false)
			return;


		// The serial numbers of the materials are checked for premium items. If any exclusive or
		// omega items are found, a confirmation popup runs first and then continues to
		// CheckResourceAndLevelUpStart.
		List<long> ids = selections.Select(p => p.sn).ToList();
		GameItemManager.instance.CheckGearPremiumCount(ids,(exclusiveCount, omegaCount ) =>
		{
			if( exclusiveCount > 0 || omegaCount > 0 )
			{
				UIPopupShortcut.ShowPremiumGearCheckPopup( UIPremiumGearCheckPopup.GearCheckType.Upgrade, exclusiveCount, omegaCount, CheckResourceAndLevelUpStart);
			}
			else
			{
				CheckResourceAndLevelUpStart();
			}
		});
	}

	protected void CheckResourceAndLevelUpStart()
	{
		// Prices the whole selection at once. SetCurrencyExchange receives OnTryLevelUpClick as
		// its callback, and CheckSoftCurrency passes "G" or "C" to LevelUpStart depending on which
		// of its callbacks fires.
		var price = CommonLogicFunc.GetGloveLevelUpPrice(targetGear, selections);
		GameItemManager.instance.SetCurrencyExchange((int)price, OnTryLevelUpClick); // 돈 부족시 재화가능량 확인 팝업, 보유량 설정.
		
		ResourceShortage.CheckSoftCurrency((int)price,
			() => {	LevelUpStart("G"); },
			() =>
			{
				LevelUpStart("C");
			}
		);
	}
	
	protected void LevelUpStart(string type)
	{	
		if (selections == null)
		{
			return;
		}
		
		List<long> ids = selections.Select(p => p.sn).ToList();
		// The request is sent only if CheckGloveLevelUp accepts the target and the material
		// serials; OnUpgradeData handles the result.
		if (GameItemManager.instance.CheckGloveLevelUp(targetGear.sn, ids) == false)
		{
			return;
		}
		
		GameItemManager.instance.RequestGearUpgrade(targetGear.sn, ids, type, OnUpgradeData);
		_newProgress.EndImmediate(false);
	}

	/// <summary>
	/// 글러브 강화 결과가 사용자의 데이터에 들어간 이후에 후처리 로직 튐.
	/// </summary>
	/// <param name="it"></param>
	public void OnUpgradeData(Intent it)
	{
		// Selections are cleared first, so the simulation below shows the returned item alone. The
		// popup intent reads curAccumulatedExp before SimulateUpgrade resets it to 0, which is why
		// that order matters.
		selections.Clear(); // 강화 재료로 선택된 목록 지우기
		lastSelected = null;
		bool isLevelUp = (bool)it["IS_LEVELUP"];
		var gearItem = it["ITEM"] as GearItem;
		var prev = it["PREV_ITEM"] as GearItem;
		var intent = new Intent();
		intent["EXP"] = curAccumulatedExp;
		intent["MAIN_GLOVE"] = gearItem;
		intent["PREV_ITEM"] = prev;
		intent["IS_LEVELUP"] = isLevelUp;
		intent["ON_OK"] = new UIPopupActivity.OnClickAction(OnUpgradePopupOK);
		// The returned item becomes the target for every later preview and request.
		targetGear = gearItem; // 강화된 부품 넣기

		int price;
		int exp;
		int level;
		UpdateTargetInitial(); // 업글 글로브 아이템 정보 정의.

		SimulateUpgrade(out price, out exp, out level); // 강화 결과치 예상 설정.
		ApplySimulateResult(price, exp, level); // 강화 완료 후 옵션 주입.
		// On a level-up the completion popup opens and the gauge restarts. Otherwise the gauge is
		// played and then jumped straight to its end.
		if (isLevelUp)
		{
			// 레벨업 했으면 이펙트 팝업 창
			UIPopupUtil.ShowPopup("GearUpgradeCompletePopup", intent);
			_newProgress.Init(exp ,(long)ConstantTable.Items[ConstantsType.GLOVE_LEVELUP_EXP], _gearMaxLevel - targetGear.level);
		}
		else
		{
			AudioController.Stop(_strDownSound);
			AudioController.Stop(_strUpSound);
			_newProgress.Play(exp, scoringTime, () => {EndGage(); }, true);
			_newProgress.EndImmediate(true);
		}

		// Redisplays the new target, rebuilds the material list and resets the rarity toggles.
		OnRefresh();
		_scrollview.ResetPosition();
		ResetRaritySelectButton();
	}

	private void OnUpgradePopupOK()
	{
		// Acts only when the upgraded target is at max level: after the guide popup is confirmed,
		// it logs the player level, leader score and gear id, then goes back with the item's
		// serial number.
		if( targetGear.IsMaxLevel == true )
			{
				string strTitle = StringTable.Instance.GetItem("Popup_GlovesUpgrade_OptionChangeGuide_Title");
				string strbody = StringTable.Instance.GetItem("Popup_GlovesUpgrade_OptionChangeGuide_Desc");

				UIPopupUtil.ShowCommonPopup(strTitle, strbody, true, () =>	{
					
					// 강화 최종 단계 데이터 로그.
					//-> GEAR_MAXLEVEL(레벨,리더보드,글러브 id)
					LogManager.instance.UserAction(LogBase.ActionName.GEAR_MAXLEVEL, 
						PCDataManager.instance.level.ToString(),
						PCDataManager.instance.LeaderScore.ToString(),
						targetGear.id.ToString());
					
					Intent intent = new Intent();
					intent.AddIntentData("ItemSn",targetGear.sn);
					GameManager.instance.Back(intent);
                });
        }
	}
	
	/// <summary>
	/// 재료 선택을 초기화하고 글러브 목록을 갱신.
	/// </summary>
	public void DestoryLevelUpMaterial()
	{
		// Clears the material choice, then rebuilds the list so no row keeps a select mark.
		ResetSelections();
		RefreshItemList();
	}
}
