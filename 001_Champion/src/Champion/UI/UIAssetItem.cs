/*
 * Shows the player's amount of one asset type, with a count-up, sounds, a gain effect and an alarm
 * when the amount changes. Create attaches the prefab, and SetType picks the style, the suffix
 * text and one update function for the type. Each Refresh runs that function. It reads the current
 * value from PCDataManager, the inventory or a service, and writes it through amountText when it
 * differs from the text last written. For some types it also plays a sound and effect through
 * SetEffect. When a change is reported, Refresh starts the count-up on numScoring and posts the
 * alarm again.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;

namespace Champion.UI
{
    public class UIAssetItem : MonoBehaviour
    {
        public AssetType assetType { get; private set; }  
        
        [SerializeField]
        private UIWidgetStyleController styles;

        /// <summary>
        /// The sound arrays and listEffect are indexed by the effect number that each update
        /// function passes to SetEffect.
        /// </summary>
        [Header("순서 : Cash, SkillPoint, GoldBar, SCoin, KOutCoin")]
        [SerializeField]
        private string[] listStrPlusSound;
        [Header("순서 : Cash, SkillPoint, GoldBar, SCoin, KOutCoin")]
        [SerializeField]
        private string[] listStrMinusSound;
        [Header("순서 : Cash, SkillPoint, GoldBar, SCoin, KOutCoin")]
        [SerializeField]
        private GameObject[] listEffect;
        /// <summary>
        /// Holds the instances made from listEffect in Awake. Missing or null entries are skipped,
        /// so PlayEffect's index matches its listEffect slot only while no earlier entry was
        /// skipped.
        /// </summary>
        List<GameObject> listPlayEffect = new List<GameObject>();

        /// <summary>
        /// Duration passed to the count-up. Money, Cash and SCoin set it to 0.5 and SkillPoint sets
        /// it to 0.1; other types keep the value the field last held.
        /// </summary>
        float speed = 0.5f;
        [SerializeField]
        float effectDelayTime = 0.1f;

        [SerializeField]
        private UISprite assetIcon;
        [SerializeField] 
        private UILabelHelper assetAmount;
        [SerializeField]
        private UILabel amountSuffix;

        [SerializeField]
        private UIScoringNaturalNumber numScoring;

        [SerializeField]
        private UIAlarmRewardType alarm;

        [SerializeField]
        private GameObject tweenTarget;
        [SerializeField]
        private GameObject tweenPlus;
        [SerializeField]
        private GameObject tweenMinus;

        /// <summary>
        /// Money, Cash, SkillPoint and SCoin set this after their first call, so that first call
        /// writes the text without an effect. The other update functions never set it, so they
        /// write the text on every call.
        /// </summary>
        private bool init = false;
        private delegate bool UpdateFunc();
        /// <summary>
        /// Set by SetUpdateFunc; returns true when the shown text changed. It stays null for types
        /// without a case, and then Refresh does nothing.
        /// </summary>
        private UpdateFunc updateFunc;
        private UITable table;
        /// <summary>
        /// The last text written through amountText. Update functions compare the new value with
        /// this rather than with the label. Null means nothing has been written yet.
        /// </summary>
        private string prevText;
        /// <summary>
        /// Set on every enable and cleared at the end of the next Refresh, so OnEndPlus does not
        /// restart the tween until the widget has been refreshed once.
        /// </summary>
        private bool skipTween = false;

        /// <summary>
        /// Used by the inventory update path, where MAX is the default and means no sound or
        /// effect.
        /// </summary>
        public enum EffectState
        {
            Money,
            SkillPoint,
            Cash,
            Scoin,
            KOutCoin,

            MAX
        };

        public static UIAssetItem Create(AssetType type, Transform parent, string prefabName)
        {
            // SetType runs only when the attach returns an item; otherwise null is returned and no
            // type is set.
            UIAssetItem item = GameObjectUtils.AttatchObject<UIAssetItem>(parent, prefabName);
            
            if (item != null)
            {
                item.SetType(type);
            }

            return item;
        }

        /// <summary>
        /// Handlers are passed on to the child UITable found in Awake. Before Awake, or when there
        /// is no UITable child, adding or removing a handler has no effect.
        /// </summary>
        public event UITable.OnReposition onReposition
        {
            add
            {
                if (table != null)
                {
                    table.onReposition += value;
                }
            }

            remove
            {
                if (table != null)
                {
                    table.onReposition -= value;
                }
            }
        }

        private string amountText
        {
            get
            {
                return assetAmount != null ? assetAmount.Text : null;
            }

            // prevText is updated even when no label is assigned, so change checks still work
            // without one. A label with a StringId receives the value through DoRefresh; otherwise
            // the value is written to Text directly.
            set
            {
                prevText = value;

                if (assetAmount != null)
                {
                    if (string.IsNullOrEmpty(assetAmount.StringId))
                    {
                        assetAmount.Text = value;
                    }
                    else
                    {
                        assetAmount.DoRefresh(value);
                    }
                }
            }
        }

        void Awake()
        {
            table = GetComponentInChildren<UITable>();
            init = false;

            // RefreshEndEffect lays the table out again once the count-up finishes.
            numScoring.finishFunc = RefreshEndEffect;

            // Up to five effect slots are filled. Each instance is placed under the icon at its
            // local origin.
            for (int i = 0; i < 5; i++)
            {
                if (listEffect.Length > i && listEffect[i] != null)
                {
                    GameObject go = GameObject.Instantiate(listEffect[i]);
                    go.transform.SetParent(assetIcon.transform);
                    go.transform.localPosition = Vector3.zero;
                    listPlayEffect.Add(go);
                }
            }
        }

        void OnEnable()
        {
            skipTween = true;
        }

        private void SetType(AssetType type)
        {
            assetType = type;

            if (styles != null)
            {
                // The style is chosen by the enum's name, so style entries must be named like the
                // AssetType values. MakePixelPerfect then resizes the icon to its new sprite.
                string name = EnumUtil<AssetType>.Instance.GetEnumString(type);
                styles.Select(name);

                if (assetIcon != null)
                {
                    assetIcon.MakePixelPerfect();
                }
            }

            SetAmountSuffix(type);
            SetUpdateFunc(type);

            alarm.SetRewardType(type.ToString());
        }  
          
        private void SetAmountSuffix(AssetType type)
        {
            if (amountSuffix != null)
            {
                switch (type)
                {
                    case AssetType.GymPoint:
                        {
                            // GymPoint fills a localized format string with the maximum in N0
                            // form, e.g. 1200 as 1,200 in cultures that group digits with commas.
                            // GiftReceipt shows "/max ", e.g. "/50 ". Every other type gets no
                            // suffix.
                            amountSuffix.text = string.Format("{0} ", string.Format(Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("TopMenu_MaxGympoint_Color"), MonoSingleton<Constants>.instance.GymPointMaxValue.ToString("N0")));
                        }
                        break;
                    case AssetType.GiftReceipt:
                        {
                            amountSuffix.text = string.Format("/{0} ", MonoSingleton<Constants>.instance.MaxCostumeTicket.ToString("N0"));
                        }
                        break;

                    default:
                        amountSuffix.text = string.Empty;
                        break;
                }
            }
        }

        private void SetUpdateFunc(AssetType type)
        {
            UpdateFunc func = null;

            // Types without a case leave updateFunc null.
            switch (type)
            {
                case AssetType.Money:
                    func = UpdateMoney;
                    break;

                case AssetType.Cash:
                    func = UpdateCash;
                    break;

                case AssetType.EnergyDrink:
                    func = UpdateAP;
                    break;

                case AssetType.SkillPoint:
                    func = UpdateSkillPoint;
                    break;

                case AssetType.StarDrink:
                    func = UpdateStarDrink;
                    break;

                case AssetType.LookChange:
                    func = UpdateLookChange;
                    break;

                case AssetType.SCoin:
                    func = UpdateSCoin;
                    break;

                case AssetType.Wheel:
                    func = UpdateWheelCount;
                    break;

                case AssetType.OCoin:
                    func = UpdateOCoinCount;
                    break;

                case AssetType.GiftReceipt:
                    func = UpdateGiftReceitCount;
                    break;

                case AssetType.GymPoint:
                    func = UpdateGymPointCount;
                    break;
                case AssetType.KCoin:
                    func = UpdateKOutCoinCount;
                    break;
            }

            updateFunc = func;
        }

        public void Refresh()
        {
            if (updateFunc == null)
            {
                return;
            }

            bool isUpdated = updateFunc();

            if (isUpdated)
            {
                // Only an amount that parses as a long is counted up; the "current/max" text from
                // UpdateAP is shown as it is.
                long amount;
                if (long.TryParse(amountText, out amount))
                {
                    numScoring.Play(amount, speed);
                }

                // Alarm update
                if (alarm != null)
                {
                    // The alarm is hidden, then handed to the UIAlarm.onShowMessage listener if
                    // one is registered.
                    alarm.HideMessage();

                    if (UIAlarm.onShowMessage != null)
                    {
                        UIAlarm.onShowMessage(alarm);
                    }
                }
            }

            skipTween = false;
        }

        public void RefreshTable()
        {
            if (table != null)
            {
                table.Reposition();
            }
        }

        /// <summary>
        /// Does the same as RefreshTable. It is the callback numScoring runs when its count-up
        /// finishes.
        /// </summary>
        public void RefreshEndEffect()
        {
            if (table != null)
            {
                table.Reposition();
            }
        }

        private bool UpdateMoney()
        {
            speed = 0.5f;

            // beforeValue is the label text before the write and is parsed as the old amount.
            // Example: label 100 and money 150 write 150, then call SetEffect(100, 150, ..., 0),
            // which plays the plus sound and effect slot 0.
            string beforeValue = amountText;
            string updatedValue = MonoSingleton<PCDataManager>.instance.money.ToString();
            bool diff = prevText != updatedValue;

            if (!init || diff)
            {
                UpdateAssetAmount(updatedValue);
            }

            if (init && diff)
            {
                SetEffect(long.Parse(beforeValue), long.Parse(amountText), "TopMenu_Cash_Count_MinusValue", "TopMenu_Cash_Count_PlusValue",0);
            }

            init = true;

            return diff;
        }

        private bool UpdateCash()
        {
            speed = 0.5f;

            string beforeValue = amountText;
            string updatedValue = MonoSingleton<PCDataManager>.instance.totalCash.ToString();
            bool diff = prevText != updatedValue;

            if (!init || diff)
            {
                UpdateAssetAmount(updatedValue);
            }

            if (init && diff)
            {
                SetEffect(long.Parse(beforeValue), long.Parse(amountText), "TopMenu_Goldbar_Count_MinusValue", "TopMenu_Goldbar_Count_PlusValue",2);
            }

            init = true;

            return diff;
        }

        /// <summary>
        /// Stamina is shown as current/max, e.g. 12/30. Refresh does not count this text up, and no
        /// sound or effect plays.
        /// </summary>
        private bool UpdateAP()
        {
            long currentAP = MonoSingleton<PCDataManager>.instance.CurrentStamina;
            long maxAP = MonoSingleton<PCDataManager>.instance.MaxChargeStamina;
            string updatedValue = string.Format("{0}/{1}", currentAP, maxAP);
            bool diff = prevText != updatedValue;

            if (!init || diff)
            {
                UpdateAssetAmount(updatedValue);
            }

            return diff;
        }

        private bool UpdateSkillPoint()
        {
            speed = 0.1f;
            string beforeValue = amountText;
            string updatedValue = MonoSingleton<PCDataManager>.instance.SkillPoint.ToString();
            bool diff = prevText != updatedValue;

            if (!init || diff)
            {
                UpdateAssetAmount(updatedValue);
            }

            if (init && diff)
            {
                SetEffect(long.Parse(beforeValue), long.Parse(amountText), "TopMenu_SkillPoint_Plus_PlusValue", "TopMenu_SkillPoint_Minus_PlusValue" ,1);
            }

            init = true;

            return diff;
        }

        private bool UpdateStarDrink()
        {
            // The ranker match point is shown as it is, with no sound or effect.
            string updatedValue = MonoSingleton<PCDataManager>.instance.RankerMatchPoint.ToString();
            bool diff = prevText != updatedValue;

            if (!init || diff)
            {
                UpdateAssetAmount(updatedValue);
            }

            return diff;
        }

        private bool UpdateOptionChange()
        {
            int itemCount = TelteRex.MaldivesInventory.GetItemCount(Evdebex.GameItem.ConsumeType.RankerOptionChange);
            string updatedValue = itemCount.ToString();
            bool diff = prevText != updatedValue;

            if (!init || diff)
            {
                UpdateAssetAmount(updatedValue);
            }

            return diff;
        }

        private bool UpdateLookChange()
        {
            int itemCount = TelteRex.MaldivesInventory.GetItemCount(Evdebex.GameItem.ConsumeType.RankerPlayerDress);
            string updatedValue = itemCount.ToString();
            bool diff = prevText != updatedValue;

            if (!init || diff)
            {
                UpdateAssetAmount(updatedValue);
            }

            return diff;
        }

        private bool UpdateSCoin()
        {
            speed = 0.5f;
            string beforeValue = amountText;
            string updatedValue = MonoSingleton<PCDataManager>.instance.SCoin.ToString();
            bool diff = prevText != updatedValue;

            if (!init || diff)
            {
                UpdateAssetAmount(updatedValue);
            }

            if (init && diff)
            {
                SetEffect(long.Parse(beforeValue), long.Parse(amountText), "TopMenu_SuperRichCoin_Minus_PlusValue", "TopMenu_SuperRichCoin_Count_PlusValue",3);
            }

            init = true;

            return diff;
        }

        private bool UpdateWheelCount()
        {
            // The wheel count comes from TimeBoxService and plays no effect.
            int itemCount = TimeBoxService.GetWheelCount();
            string updatedValue = itemCount.ToString();
            bool diff = prevText != updatedValue;
             
            if (!init || diff)
            {
                UpdateAssetAmount(updatedValue);
            }

            return diff;
        }

        /// <summary>
        /// These three read inventory counts by item ids taken from the consume item table. Only
        /// the KOutCoin one passes an effect state.
        /// </summary>
        private bool UpdateOCoinCount()
        {
            return UpdateInventoryItemCount(Evdebex.Xml.BaseTable<int, Evdebex.GameItem.ConsumeItemData, Evdebex.GameItem.ConsumeItemContainer, Evdebex.GameItem.ConsumeItemTable>.Instance.GetOCointItemID());
        }

        private bool UpdateGiftReceitCount()
        {
            return UpdateInventoryItemCount(Evdebex.Xml.BaseTable<int, Evdebex.GameItem.ConsumeItemData, Evdebex.GameItem.ConsumeItemContainer, Evdebex.GameItem.ConsumeItemTable>.Instance.GetGiftReceitItemID());
        }

        private bool UpdateKOutCoinCount()
        {
            return UpdateInventoryItemCount(Evdebex.Xml.BaseTable<int, Evdebex.GameItem.ConsumeItemData, Evdebex.GameItem.ConsumeItemContainer, Evdebex.GameItem.ConsumeItemTable>.Instance.GetKOutCoinItemID(),EffectState.KOutCoin);
        }

        private bool UpdateGymPointCount()
        {
            int gymPoint = MonoSingleton<PCDataManager>.instance.GymPoint;
            string updatedValue = gymPoint.ToString();
            bool diff = prevText != updatedValue;

            if (!init || diff)
            {
                UpdateAssetAmount(updatedValue);
            }

            return diff;
        }

        /// <summary>
        /// A missing item, or one that is not an InventoryItem, counts as 0. The effect needs a
        /// previous text, so the first write is silent. Later, with prevText 4 and a new count of 6
        /// for KOutCoin, SetEffect(4, 6, ...) plays the plus sound and the effect.
        /// </summary>
        private bool UpdateInventoryItemCount(int itemID, EffectState effectState = EffectState.MAX)
        {
            int itemCount = 0;
            Evdebex.GameItem.GameItem item = TelteRex.MaldivesInventory.Find(itemID);
            Evdebex.GameItem.InventoryItem splitItem = null;

            if (item != null)
            {
                splitItem = item as Evdebex.GameItem.InventoryItem;
            }

            if (splitItem != null)
            {
                itemCount = splitItem.ItemValue;
            }

            string beforeValue = prevText;
            string updatedValue = itemCount.ToString();
            bool diff = prevText != updatedValue;

            if (!init || diff)
            {
                UpdateAssetAmount(updatedValue);
            }

            if (diff && effectState != EffectState.MAX && beforeValue != null)
            {
                SetEffect(long.Parse(beforeValue), long.Parse(updatedValue), string.Empty, string.Empty, (int)effectState);
            }

            return diff;
        }

        private void UpdateAssetAmount(string text)
        {
            amountText = text;
        }

        /// <summary>
        /// Only the direction of the change is used. When next is above prev, the plus sound for
        /// effectState plays and, if the object is active in the hierarchy, the delayed effect
        /// starts; a coroutine cannot be started on an inactive object. Any other change plays the
        /// minus sound.
        /// </summary>
        private void SetEffect(long prev, long next,string prevID, string nextID, int effectState)
        {
            bool plus = false;
            long value = next - prev;
            if (prev < next)
            {
                plus = true;
                value = next - prev;
            }

            if (plus)
            {
                if (gameObject.activeInHierarchy)
                    StartCoroutine(PlayEffect(effectState));

                AudioController.Play(listStrPlusSound[effectState]);
            }
            else
            {
                AudioController.Play(listStrMinusSound[effectState]);
            }
        }

        IEnumerator PlayEffect(int effectState)
        {
            yield return YieldInstructionCache.WaitForSeconds(effectDelayTime);
            // The effect object is only switched on here; nothing in this class switches it off.
            listPlayEffect[effectState].SetActive(true);
        }

        public void OnEndPlus()
        {
            // Replays the tweens on tweenTarget unless the widget has not been refreshed since it
            // was last enabled.
            if (tweenTarget != null && !skipTween)
            {
                DOTween.Restart(tweenTarget);
            }
        }

        public void OnEndMinus()
        {
        }
    }
}
