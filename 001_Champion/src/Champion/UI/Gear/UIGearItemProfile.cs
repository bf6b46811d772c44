/*
 * Shows one equipment slot of a profile: a spawned UIGearItem for the equipped gear, or a blank
 * placeholder icon chosen by slot index when the slot is empty. Init spawns the item once, scales
 * its holder to fit this widget and hooks press events. Pressing shows a tooltip for the equipped
 * gear, and releasing hides it. Set may be called before Awake and runs Init itself.
 */
using UnityEngine;
using Evdebex.GearSet;
using Evdebex.GameItem;

namespace Champion.UI.Gear {
    /// <summary>
    /// Gear의 장비 상황을 표현하는 아이템.
    /// 
    /// 상황:
    /// 1. 장비 착용
    /// 2. 세트 장비 보유/보유안함
    /// 3. 비어있음
    /// </summary>
    public class UIGearItemProfile : MonoBehaviour {
        /// <summary>
        /// Slot order matching the index passed to Set: three glove slots, then two armor slots.
        /// </summary>
        private enum GearState {
            GLOVE01 = 0, 
            GLOVE02, 
            GLOVE03, 
            ARMOR01, 
            ARMOR02
        }

        [SerializeField] private Transform spawnTarget;
        [SerializeField] private GameObject spawnPrefab;
        [SerializeField] private GameObject gearSetEffect;

        // INFO : 비어있을 때 표시 할 아이콘
        [SerializeField] private GameObject gloveBlankIcon;
        [SerializeField] private GameObject mouthGuardsIcon;
        [SerializeField] private GameObject protectorIcon;

        private Evdebex.GameItem.GearItem Target;

        private UIGearItem gearItem;

        private bool showGearSetEffect {
            get { return this.gearSetEffect != null && this.gearSetEffect.activeSelf; }
            set {
                if(this.gearSetEffect != null) {
                    this.gearSetEffect.SetActive(value);
                }
            }
        }
        
        private UIWidget mWidget;
        void Awake() {
            this.Init();
        }

        private bool initialized = false;
        private void Init() {
            this.mWidget = this.GetComponent<UIWidget>();

            if(this.gearItem == null) {
                this.gearItem = GameObjectUtils.AttatchObject<UIGearItem>(this.spawnTarget, this.spawnPrefab);

                UIWidget widget = this.gearItem.GetComponent<UIWidget>();
                if(widget != null) {
                    // Scales the holder so the spawned item's widget fills this widget. For
                    // example, this widget at 100x100 and the item at 200x100 give a scale of 0.5
                    // by 1.
                    this.spawnTarget.localScale = new Vector3(
                        (float)this.mWidget.width / (float)widget.width,
                        (float)this.mWidget.height / (float)widget.height,
                        1.0f
                    );
                }

                UIEventListener.Get(this.gearItem.gameObject).onPress += OnPressItem;
            }

            this.initialized = true;
        }

        private void OnPressItem(GameObject go, bool state) {
            // Ignores press events from any other object.
            if(this.gearItem.gameObject != go) {
                return;
            }

            if(state) {
                if(this.Target == null) {
                    return;
                }
                UIGearTooltip.Show(this.transform, this.Target);
            } else {
                UIGearTooltip.Hide();
            }
        }
        
        public void Set(Evdebex.GameItem.GearItem gear, int index, GearSetItem gearSet = null) {
            if(!this.initialized) {
                this.Init();
            }

            this.Target = gear;
            bool hasGear = gear != null;

            if(this.gearItem != null) {
                this.gearItem.gameObject.SetActive(hasGear);

                if(hasGear) {
                    this.gearItem.Set(gear);
                }
            }

            GameObject go;
            // Blank icons show only for an empty slot: index 0 to 2 shows the glove icon, 3 the
            // protector and 4 the mouth guard. Any other index shows none.
            go = this.gloveBlankIcon;    // Gloves 01/02/03
            go.SetActive(!hasGear && (0 == index || 1 == index || 2 == index));

            go = this.protectorIcon;     // Armor 01
            go.SetActive(!hasGear && 3 == index);

            go = this.mouthGuardsIcon;   // Armor 02
            go.SetActive(!hasGear && 4 == index);

            // The set effect turns on only when a set is given and it contains this gear.
            this.showGearSetEffect = (gearSet != null && gearSet.Contains(gear));
        }
    }
}
