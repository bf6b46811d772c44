/*
 * Shows a single shared tooltip for a gear set: its name, a description for the selected piece,
 * one set option with a level, a progress bar and one list row per target category. Both public
 * Show overloads create or reuse the instance, reparent it under the target and raise its draw
 * depth, then call the matching Set. The GearSetData path shows the active toggle off, sets the
 * progress bar and uses level 1. The GearSetItem path shows the toggle on and uses the current or
 * max level. Both end in SetTargetGears, which fills the two category dictionaries that the list
 * rows read in InitTargetGearItem.
 */
using System.Collections.Generic;
using UnityEngine;

using Evdebex;
using Evdebex.Xml;
using Evdebex.GameItem;
using Evdebex.StringTable;
using TelteRex;

namespace Champion.UI.Gear
{
    public class UIGearSetTooltip : MonoBehaviour
    {
        /// <summary>
        /// Every serialized reference is null-checked before use, so the prefab may leave any of
        /// them unassigned.
        /// </summary>
        [SerializeField]
        UILabelHelper labelSetName;
        [SerializeField]
        UILabelHelper labelGearDesc;

        [SerializeField]
        UIGearOption setOption;
        [SerializeField]
        UIToggle toggleGearSetActive;
        [SerializeField]
        UIProgressBar progressGearSet;
        [SerializeField]
        UIToggle toggleMaxLevel;
        [SerializeField]
        UIWidgetStyleController styleMaxLevel;
        [SerializeField]
        ListItemHelper listGearItems;

        /// <summary>
        /// Shared by all callers. It is created on the first Show and cleared in OnDestroy.
        /// </summary>
        static UIGearSetTooltip instance;
		/// <summary>
		/// Panel of the tooltip itself. Its depth is set from the parent panel on each Show.
		/// </summary>
		static UIPanel mPanel;
		static UIPanel mParentPanel;

        /// <summary>
        /// Backing field for ShowMaxLevel. Set only through the property, so the toggle and style
        /// stay in step.
        /// </summary>
        bool showMaxLevel = false;

        /// <summary>
        /// Per category, the gear the player has: an equipped piece if there is one, otherwise the
        /// best matching inventory piece.
        /// </summary>
        Dictionary<Evdebex.GearSet.TargetCategory, GearItem> targetOwns = new Dictionary<Evdebex.GearSet.TargetCategory, GearItem>();
        /// <summary>
        /// Per category with nothing owned, the data of the first listed item, so a row can still
        /// show that piece.
        /// </summary>
        Dictionary<Evdebex.GearSet.TargetCategory, GearItemData> targetCollections = new Dictionary<Evdebex.GearSet.TargetCategory, GearItemData>();

        /// <summary>
        /// Write-only. It only drives the toggle and stores nothing.
        /// </summary>
        bool gearSetActive{
            set{
                if (toggleGearSetActive!=null)
                    toggleGearSetActive.value = value;
            }
        }

        bool ShowMaxLevel{
            get{return showMaxLevel;
            }
            // The style index is 1 for max level and 0 otherwise.
            set{
                showMaxLevel = value;
                if (toggleMaxLevel!=null)
                    toggleMaxLevel.value = value;
                if (styleMaxLevel!=null){
                    int selected = value ? 1 : 0;
                    styleMaxLevel.Select(selected);
                }
            }
        }

        /// <summary>
        /// Used for set data. Set turns the active toggle off and shows the option at level 1.
        /// </summary>
        public static void Show(Transform target, GearItem selected, Evdebex.GearSet.GearSetData gearSet){
            Show(target);

            if (instance==null) return;
            instance.Set(selected, gearSet);
        }
        /// <summary>
        /// Used for an owned set item. Set turns the active toggle on and shows the option at the
        /// current or max level.
        /// </summary>
        public static void Show(Transform target, GearItem selected, Evdebex.GearSet.GearSetItem gearSet, bool showMaxLevel){
            Show(target);

            if (instance==null) return;
            instance.Set(selected, gearSet, showMaxLevel);
        }

        /// <summary>
        /// The prefab is loaded and attached only while no instance exists, and later calls reuse
        /// it. Reparenting happens only when the target has a UIPanel above it; with a parent depth
        /// of 5 the tooltip gets 15 and draws above it.
        /// </summary>
        static void Show(Transform target){
            if (instance ==null){
                instance = GameObjectUtils.AttatchObject<UIGearSetTooltip>(target, Resources.Load("prefabs/ui/item/gearsettooltip") as GameObject);
				mPanel = instance.GetComponent<UIPanel>();
                if (instance==null) return;
            }

            mParentPanel = NGUITools.FindInParents<UIPanel>(target);
            if (mParentPanel != null)
            {
                instance.transform.SetParent(target, false);
                mPanel.depth = mParentPanel.depth + 10;
            }
            
            instance.gameObject.SetActive(true);
        }

        /// <summary>
        /// Deactivates the tooltip but keeps the instance, so the next Show does not reload the
        /// prefab.
        /// </summary>
        public static void Hide(){
            if (instance!=null){
                instance.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Clearing the static field lets the next Show build a fresh tooltip once this object is
        /// destroyed.
        /// </summary>
        void OnDestroy(){
            instance = null;
        }


        /// <summary>
        /// The name comes from the string table by NameId. The description key is picked by the
        /// category the selected item's id falls into.
        /// </summary>
        void SetInfo(GearItem selected, Evdebex.GearSet.GearSetData data){
            if (labelSetName!=null){
                string value = null;
                if (data!=null)
                    value = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(data.NameId);
                labelSetName.DoRefresh(value);
            }

            if (labelGearDesc!=null){
                Evdebex.GearSet.TargetCategory target = data.GetTargetCategory(selected.id);
                string key = data.GetTargetDesc(target);
                string value = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(key);
                labelGearDesc.DoRefresh(value);
            }
        }

        /// <summary>
        /// Both dictionaries are cleared first, so categories from a previously shown set do not
        /// carry over.
        /// </summary>
        void SetTargetGears(Evdebex.GearSet.GearSetData data){
            // 데이터 초기화
            targetCollections.Clear();
            targetOwns.Clear();
            Evdebex.GearSet.TargetCategory[] values = EnumUtil<Evdebex.GearSet.TargetCategory>.Instance.EnumValues;
            // Category 0 is skipped throughout. Row i therefore shows category 1 + i, as
            // InitTargetGearItem maps it.
            int itemCount = values.Length - 1; // empty를 제거

            // 아이템 체크
            if (data!=null){
                // 가지고 있는 아이템 체크
                List<GearItem> allGears = GameItemManager.instance.GetEquipGears();
                if (allGears != null){
                    foreach (GearItem item in allGears){
                        Evdebex.GearSet.TargetCategory target = data.GetTargetCategory(item.id);
                        // A category of 0 means this equipped item is not part of the set.
                        if (target == 0) continue;

                        // If two equipped items map to one category, the later one in the list
                        // wins.
                        targetOwns[target] = item;
                    }
                }

                // 가지고 있지 않은 아이템 체크
                foreach (Evdebex.GearSet.TargetCategory target in values){
                    // Equipped pieces take precedence. The inventory is searched only for
                    // categories still without one.
                    if (target == 0 || targetOwns.ContainsKey(target)) continue;

                    int[] targetItems = data.GetTargetItems(target);
                    if (targetItems == null || targetItems.Length == 0) continue;
                    

                    // 아이템 있는지 체크
                    GearItem stockedGear = null;
                    foreach (int gearId in targetItems){
                        List<GameItem> gears = MaldivesInventory.FindAll(gearId);
                        if (gears == null) continue;
                        foreach (GameItem gameItem in gears){
                            GearItem gear = gameItem as GearItem;
                            if (gear == null) continue;
                            // Keeps the greatest piece by CompareTo across every candidate id of
                            // the category.
                            if (stockedGear == null || stockedGear.CompareTo(gear) < 0)
                                stockedGear = gear;
                        }
                    }
                    if (stockedGear != null){
                        targetOwns[target] = stockedGear;
                        continue;
                    }
                    else{
                        // When nothing is owned, the data of the first id in the category's list
                        // stands in for the row.
                        GearItemData gearData = GameItemTable.Instance.GetItemData(targetItems[0]) as GearItemData;
                        if (gearData != null)
                            targetCollections[target] = gearData;
                    }
                }
            }

            // 리스트 갱신
            if (listGearItems!=null){
                // onInit is assigned before SetCount, so the rows are built from the dictionaries
                // just filled.
                listGearItems.onInit = InitTargetGearItem;
                listGearItems.SetCount(itemCount);
            }
        }

        void Set(GearItem selected, Evdebex.GearSet.GearSetData gearSet){
            if (gearSet == null) 
                return;
            
            SetInfo(selected, gearSet);

            
            gearSetActive = false;
            ShowMaxLevel = false;

            // 진행률
            if (progressGearSet!=null){
                // The bar shows one minus GetProgress, clamped to 0..1. For example, 0.25 shows as
                // 0.75.
                float persent = gearSet.GetProgress(GameItemManager.instance.GetEquipGears());
                progressGearSet.value = Mathf.Clamp01(1f - persent);
            }

            // 옵션 정보
            GearOption option = null;
            // Takes the level 1 options and uses the first id the option table resolves. If none
            // resolves, null is passed on.
            int[] options = gearSet.GetOptions(1);
            if (options!=null){
                foreach (int optionId in options){
                    GearOption o = Evdebex.GameItem.GearOptionTable.Instance.Get(optionId);
                    if (o !=null){
                        option = o;
                        break;
                    }
                }
            }
            int level = 1;
            SetOption(option, level);


            // 내가 가지고 있는 목록
            SetTargetGears(gearSet);
            return;
        }
        void Set(GearItem selected, Evdebex.GearSet.GearSetItem gearSet, bool showMaxLevel){
            SetInfo(selected, gearSet.SetData);

            gearSetActive = true;
            ShowMaxLevel = showMaxLevel;

            // 옵션 정보
            GearOption option = null;
            List<GearOption> listOptions = gearSet.Options;
            // Only the first option of the item is shown.
            if (listOptions != null && listOptions.Count > 0)
                option = listOptions[0];

            // 선택된 장비
            Evdebex.GearSet.TargetCategory[] values = EnumUtil<Evdebex.GearSet.TargetCategory>.Instance.EnumValues;
            foreach (var target in values) 
            {
                GearItem gear = gearSet.GetTargetItem(target);
            }
            // The max level is shown when requested, otherwise the item's current level.
            int level = ShowMaxLevel ? gearSet.MaxLevel : gearSet.Level;
            SetOption(option, level);

            // 내가 가지고 있는 목록
            SetTargetGears(gearSet.SetData);
            return;
        }

        void SetOption(GearOption option, int level){
            if (setOption!=null)
                setOption.Set(option, level);
        }


        
        /// <summary>
        /// Row index 0 maps to category 1. An owned piece is shown first, then collection data. If
        /// neither exists, the row is left as it was.
        /// </summary>
        void InitTargetGearItem(GameObject go, int index){
            UIGearItemSetProgress itemControl = go.GetComponent<UIGearItemSetProgress>();
            if (itemControl == null) return;

            Evdebex.GearSet.TargetCategory target = (Evdebex.GearSet.TargetCategory)(1 + index);
            GearItem targetGear = GetTargetOwn(target);
            if (targetGear!=null){
                itemControl.Set(targetGear);
                return;
            }
            GearItemData targetCollect = GetTargetCollect(target);
            if (targetCollect != null){
                itemControl.Set(targetCollect);
                return;
            }
        }


        /// <summary>
        /// TryGetValue leaves item null when the category has no entry.
        /// </summary>
        GearItem GetTargetOwn(Evdebex.GearSet.TargetCategory target){
            GearItem item = null;
            if (targetOwns!= null) targetOwns.TryGetValue(target, out item);
            return item;
        }

        GearItemData GetTargetCollect(Evdebex.GearSet.TargetCategory target){
            GearItemData item = null;
            if (targetCollections != null) targetCollections.TryGetValue(target, out item);
            return item;
        }
    }
}
