/*
 * Shows one gear entry on the set progress page. An owned item is shown with level, rarity and an
 * equipable toggle. Catalog data is drawn grayed, with level and rarity hidden. The UIGearItem is
 * spawned on the first Set.
 */
using UnityEngine;
using Evdebex.GameItem;

namespace Champion.UI.Gear {
    /// <summary>
    /// GearSetProgress 페이지 전용.
    /// 세트 장비의 진행 상황을 표시 하므로 별도로 관리.
    /// </summary>
    public class UIGearItemSetProgress : MonoBehaviour {
        [SerializeField] private Transform spawnTarget;
        [SerializeField] private GameObject spawnPrefab;
        [SerializeField] UIToggle toggleEquipable;

        private UIGearItem gearItem;
        private bool equipable {
            set {
                if(this.toggleEquipable != null) {
                    // INFO : 착용 가능 유무와 착용 여부를 표현하는 토글이 다름에 유의
                    this.toggleEquipable.value = value;
                }
            }
        }

        private void Init() {
            if(this.gearItem == null) {
                this.gearItem = GameObjectUtils.AttatchObject<UIGearItem>(this.spawnTarget, this.spawnPrefab);
            }
            this.initialized = true;
        }

        private bool initialized = false;
        public void Set(GearItem gear) {
            if(!this.initialized) {
                this.Init();
            }

            // showLevel and showRarity are set after Set, because Set's Invalidate sets level
            // visibility from Target on its own.
            this.gearItem.Set(gear);
            this.gearItem.showLevel = true;
            this.gearItem.showRarity = true;

            // The toggle is on when the gear is not currently equipped.
            this.equipable = !MonoSingleton<GameItemManager>.instance.IsEquip(gear);

            this.gearItem.SetDisabled(false);
        }

        public void Set(Evdebex.GameItem.GearItemData gear) {
            if(!this.initialized) {
                this.Init();
            }

            this.gearItem.Set(gear);
            this.gearItem.showLevel = false;
            this.gearItem.showRarity = false;
            // Catalog data is never shown as equipable.
            this.equipable = false;

            this.gearItem.SetDisabled(true);
        }
    }
}
