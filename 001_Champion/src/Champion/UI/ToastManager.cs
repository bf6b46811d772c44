using UnityEngine;

namespace Champion.UI
{
    /// <summary>
    /// Toast를 보여주고 숨기고 다음 Toast를 보여주는 역할을 한다.
    /// </summary>
    public class ToastManager
    {
        Transform group;
        UIToast toast;
        Toast next;

        /// <summary>
        /// Toast를 생성하고 다음 Toast를보여주는 기능을 한다.
        /// </summary>
        /// <param name="parent">Toast를 만들 부모 객체</param>
        public ToastManager(Transform parent)
        {
            // Prefab must contain a UIPanel and a UIToast child, or the lookups below fail.
            string toastPath = "prefabs/ui/common/toast";

            GameObject prefab = ResourceManager.LoadPrefab(toastPath);

            GameObject panel = GameObjectUtils.AttatchObject(parent, prefab);

            group = panel.GetComponent<UIPanel>().transform;
            toast = panel.GetComponentInChildren<UIToast>();
            // Stays hidden until Update plays the first queued item.
            toast.gameObject.SetActive(false);
        }

        /// <summary>
        /// 현재 Toast가 실행 중인지 여부를 반환한다.
        /// </summary>
        public bool isPlaying
        {
            get
            {
                return toast != null && toast.isPlaying;
            }
        }

        /// <summary>
        /// 현재 재생 중인 Toast가 없다면 다음 Toast를 재생한다.
        /// </summary>
        public void Update()
        {
            // 이미 재생 중인 Toast가 있다면 무시
            if (isPlaying)
            {
                return;
            }

            // Update must be called every frame. Nothing plays until the current toast finishes
            // and an item is pending.
            if (next == null)
            {
                return;
            }

            toast.Set(next);
            // Cleared before Play, so the same item is never shown twice.
            next = null;
            toast.Play();
        }

        /// <summary>
        /// 새로운 Toast를 재생한다.
        /// </summary>
        /// <param name="newItem">보여 줄 Toast 아이템 정보</param>
        public void Add(Toast newItem)
        {
            // 다음 Toast가 있다면 끝내고 보여줌
            Reset();

            next = newItem;
        }

        /// <summary>
        /// Stops the current toast and clears the pending item.
        /// </summary>
        public void Reset()
        {
            if (isPlaying)
            {
                toast.Stop();
            }

            next = null;
        }
    }
}
