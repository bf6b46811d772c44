/*
 * Shows the result of a glove combine. OnCreate reads the result gear and an equip flag from the
 * Intent, looks up the gear's table data in resultGloveData, and fills the title, name, icon, type
 * and rarity-based visuals. OnNextAnimation starts a coroutine that reveals one star per rarity
 * step. The popup code reads resultGloveData throughout, so it must be loaded first. On close, the
 * mode is dismissed at once, or, if the equip flag is set, a confirmation popup first equips a
 * glove.
 */
using TelteRex;
using Evdebex.Common;
using Evdebex.Constants;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;
using System.Collections;
using UnityEngine;
using ConstantBase = Evdebex.Xml.BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>;

public class GloveCombineResultpopup : GloveActionResult
{
    /// <summary>
    /// Slot kind passed to RequestItemEquip by both equip callbacks in CheckUsedEquipGlove.
    /// </summary>
    private const short GearSlotEquipKind = 1;

    [SerializeField]
    private UILabel popupTitle;
    [SerializeField]
    private UIResourceTexture gloveIcon;
    [SerializeField]
    private UILabel gloveName;
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private GameObject[] stars;
    [SerializeField]
    private GameObject result;
    [SerializeField]
    private GameObject _starContainer;
    [SerializeField]
    private UILabel OKbutton;
    [SerializeField]
    private UISprite resultBackSprite;
    [SerializeField]
    private GameObject goldOutLine;
    [SerializeField]
    private TweenScale tweenScaleScript;
    [SerializeField]
    private GameObject tweenScaleLeveMax;
    [SerializeField]
    private UILabel gloveType;
    [SerializeField]
    private UISprite gloveTypeIcon;
    public GameObject TC_Star;
    public GameObject TC_Victory;
    public int[] starInterval;

    private GameObject victoryObj;

    private GearItem resultGlove;
    private GearItemData resultGloveData;
    private bool useEquipGlove;
    /// <summary>
    /// Moves the grid left by half the width of the star row so the stars centre on x = 0; for
    /// rarity 3 with interval 100 this gives 100 * 2 * -0.5 = -100. Returns 0 while no table data
    /// is loaded.
    /// </summary>
    private float GridPosX
    {
        get
        {
            if (resultGloveData == null)
                return 0;
            return GetInterval(resultGloveData.rarity) * (resultGloveData.rarity - 1) * -0.5f;
        }
        
    }

    public override void OnCreate(Intent it)
	{
		base.OnCreate(it);
		{
			resultGlove = it["RESULT_GEAR"] as GearItem;
			useEquipGlove = (bool)it["EQUIP"];

			if (resultGlove != null)
				resultGloveData = GameItemTable.Instance.GetGear(resultGlove.id);

			popupTitle.text = xBaseTable.GetItem("Popup_HighConvertSuccess_Title");

            OKbutton.text = xBaseTable.Format("Popup_GlovesProductResult_Button_OK", xBaseTable.GetItem("Common_Confirmation"));
		}

		resultBackSprite.spriteName = resultGloveData.rarity.GetBackSpriteName();

		goldOutLine.SetActive(resultGloveData.rarity == GameItemTable.Instance.GloveMaxRarity);
		tweenScaleLeveMax.SetActive(resultGloveData.rarity == GameItemTable.Instance.GloveMaxRarity);

		// A max-rarity glove grows from 0.75 to 1.2, while any other rarity shrinks from 1 to
		// 0.75.
		tweenScaleScript.from = resultGloveData.rarity == GameItemTable.Instance.GloveMaxRarity ? new Vector3(.75f, .75f, .75f) : Vector3.one;
		tweenScaleScript.to = resultGloveData.rarity == GameItemTable.Instance.GloveMaxRarity ? new Vector3(1.2f, 1.2f, 1.2f) : new Vector3(.75f, .75f, .75f);

		gloveName.text = xBaseTable.GetItem(resultGloveData.nameID);
		gloveIcon.mainTexture = resultGloveData.GetResourceIcon();

        gloveType.text = xBaseTable.Format("Scene_CachaResult_GlovesTypeDesc_Color", xBaseTable.GetItem(resultGloveData.mainOptionTypeString));
        gloveTypeIcon.SetMainOptionTypeSprite(resultGloveData.mainOptionType);
            
		// Stays hidden until StartTCGachaIn activates it, so nothing shows before the stars start.
		result.SetActive(false);
		Play();
	}

	public override void OnClose()
	{
		CheckUsedEquipGlove();
	}

    /// <summary>
    /// With the equip flag set, the popup's first callback equips the new glove in slot kind 1. The
    /// second callback equips the glove whose ID comes from a constant. Each callback then leaves
    /// the mode.
    /// </summary>
    private void CheckUsedEquipGlove()
    {
        if (useEquipGlove)
        {
            UIPopupUtil.ShowCommonPopup(xBaseTable.GetItem("Popup_EquipmentGloves_ConvertBeUsed_Title"),
            xBaseTable.GetItem("Popup_EquipmentGloves_ConvertBeUsed_Desc"),
            true,
            () =>
            {
                MonoSingleton<GameItemManager>.instance.RequestItemEquip(resultGlove.sn, GearSlotEquipKind, null);
                MonoSingleton<GameManager>.instance.DismissMode();
            },
            () =>
            {
                // Gets the fallback glove's item ID from the constants table. If the inventory has
                // no such gear, nothing is equipped and DismissMode is not called from this
                // callback.
                int gloveArmsID = (int)ConstantBase.Instance[ConstantsType.CONSTANT_TYPE_GEAR_ARMS_ID];
                GearItem item = MaldivesInventory.Find(gloveArmsID) as GearItem;
                if (item != null)
                {
                    MonoSingleton<GameItemManager>.instance.RequestItemEquip(item.sn, GearSlotEquipKind, null);
                    MonoSingleton<GameManager>.instance.DismissMode();
                }
            });
        }
        else
        {
            MonoSingleton<GameManager>.instance.DismissMode();
        }
    }

    protected override void OnNextAnimation()
	{
		StartCoroutine(StartTCGachaIn());
	}

	private IEnumerator StartTCGachaIn()
	{
        // Sets the grid's position and cell width from the same per-rarity interval used for the
        // star effects, so the star objects and the spawned effects line up. It then waits 0.2 s
        // between stars.
        int interval = GetInterval(resultGloveData.rarity);
        grid.transform.localPosition = new Vector3(GridPosX,grid.transform.localPosition.y,0);
        grid.cellWidth = interval;
		result.SetActive(true);
		yield return YieldInstructionCache.WaitForSeconds(0.2f);
		for (int i = 0; i < resultGloveData.rarity; i++)
		{
			StartTCStar(i);
			yield return YieldInstructionCache.WaitForSeconds(0.2f);
			stars[i].SetActive(true);
            grid.Reposition();
		}
		// Attached only after the last star, together with the reward sound.
		victoryObj = GameObjectUtils.AttatchObject(transform, TC_Victory);
		AudioController.Play("UI_Alarm_Reward");
	}

	private void StartTCStar(int starIndex)
    {
        int interval = GetInterval(resultGloveData.rarity);
        AudioController.Play("UI_Gloves_CountStars");
		GameObject starobj = Instantiate(TC_Star);
		starobj.transform.parent = _starContainer.transform;
        // Each effect sits at interval * ((rarity - 1) * -0.5 + index). For rarity 4 with interval
        // 80, that puts them at -120, -40, 40 and 120, matching the grid centring from GridPosX.
        starobj.transform.localPosition = new Vector3(interval * ((resultGloveData.rarity - 1) * -0.5f + starIndex), grid.transform.localPosition.y, 0);
	}

    /// <summary>
    /// starInterval is indexed by grade - 1. A null array, or one shorter than the grade, gives 0,
    /// which stacks every star at the same x.
    /// </summary>
    private int GetInterval(int grade)
    {
        if (starInterval == null || starInterval.Length < grade)
            return 0;
        return starInterval[grade - 1];
    }


}
