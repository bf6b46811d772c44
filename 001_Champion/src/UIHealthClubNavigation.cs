/*
 * Handles a tap on a training slot's navigation marker. It clears the item already in the slot,
 * clones the panel's goods item prefab under the slot's spawn point, and binds the clone to the
 * server record whose goods_id matches selectingGoodsID. It then has the owning panel refresh the
 * slots, cancel the selection, recompute the training preview and hide the stat list. During the
 * tutorial it also lifts the new item above the backdrop and moves on to Tutorial3.
 */
using UnityEngine;
using Evdebex.Resource;
using Evdebex.Xml;
using Evdebex.Gym;

public class UIHealthClubNavigation : MonoBehaviour
{
    [SerializeField]
    private UITrainingSlot parent;

    public void OnSelect()
    {
        // 이전에 선택 되어 있던 아이템이 있다면 지워주자
        if (parent.spwan.transform.childCount > 0)
        {
            // Destroy only takes effect at the end of the frame, so childCount stays the same
            // while this loop runs.
            for (int i = 0; i < parent.spwan.transform.childCount; ++i)
            {
                DestroyObject(parent.spwan.transform.GetChild(i).gameObject);
            }
        }

        // 0 means no goods are selected, as set by OnRefreshDeactiveNavigation, so nothing is
        // spawned.
        if (parent.mainPanel.selectingGoodsID > 0)
        {
            GameObject obj = Instantiate(parent.mainPanel.healthClubItem);

            obj.transform.SetParent(parent.spwan);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            UIHealthClubItem item = obj.GetComponent<UIHealthClubItem>();
            if (MonoSingleton<HealthClubManager>.instance.isTutorial)
            {
                item.depthControllPanel.depth = parent.mainPanel.depthBG + 2;

                parent.mainPanel.MoveTapani(item.depthControllPanel.transform);
            }
            if (item != null)
            {
                parent.goodsItem = item;
                HealthClubManager mng = MonoSingleton<HealthClubManager>.instance;
                SportingGoods serverData = null;

                for (int i = 0; i < mng.listSportingGoods.Count; ++i)
                {
                    if (mng.listSportingGoods[i].goods_id == parent.mainPanel.selectingGoodsID)
                    {
                        serverData = mng.listSportingGoods[i];
                        break;
                    }
                }

                if (serverData != null)
                {
                    item.SetSlot(serverData, parent.mainPanel, parent.slotIdx);
                }
            }

            // 비주얼 및 기타 기본 정보들 갱신
            parent.mainPanel.OnRefreshSlots();

            // 각종 버튼들 비활성화
            parent.mainPanel.OnSelectCancel();

            parent.mainPanel.SetSimulationExp();

            parent.OnVisibleChangeBtn();
            parent.mainPanel.OffStatList();

            if (MonoSingleton<HealthClubManager>.instance.isTutorial)
            {
                parent.mainPanel.Tutorial3();
            }
        }
    }
}
