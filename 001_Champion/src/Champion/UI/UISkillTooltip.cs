/*
 * Keeps at most one tooltip in a static field. OnTooltipStart reuses it while it is active, or
 * else loads the prefab from Resources under the target; it then fills both labels from the string
 * table and places the tooltip. OnTooltipEnd deactivates it, OnDisable destroys it, and OnDestroy
 * clears the field, so the next start builds a fresh one.
 */
using Evdebex.StringTable;
using UnityEngine;

namespace Champion.UI
{
    /// <summary>
    /// The one skill tooltip (name and description) shown while a skill icon is pressed: built from its
    /// prefab on the pressed object, placed above it, and destroyed when released.
    /// </summary>
    public class UISkillTooltip : MonoBehaviour
    {
        [SerializeField] private UILabelHelper _skillNameLabel = null;
        [SerializeField] private UILabelHelper _skillDescLabel = null;
        [SerializeField] private UIWidget _tooltip = null;

        private static UISkillTooltip _instance;

        public static void OnTooltipStart(GameObject target, int skillId)
        {
            if (target == null) return;
            // An inactive instance is on its way to being destroyed by OnDisable, so it is treated
            // like a missing one.
            if (_instance == null || !_instance.gameObject.activeInHierarchy)
            {
                GameObject prefab = (GameObject)Resources.Load("Prefabs/UI/UIItems/UISkillTooltip");
                _instance = GameObjectUtils.AttatchObject<UISkillTooltip>(target.transform, prefab);
                if (_instance == null) return;
            }
            // Reparenting lets a reused instance follow a new target.
            _instance.transform.parent = target.transform;
            _instance.Set(skillId);

            BoxCollider coll = target.GetComponent<BoxCollider>();
            // Half the collider height puts it at the target's top edge; a collider 80 high gives
            // y = 40. Without a BoxCollider it sits at the target's origin.
            _instance.transform.localPosition = coll != null ? new Vector3(0, coll.size.y * 0.5f) : Vector3.zero;
            if (_instance._tooltip != null)
                _instance._tooltip.transform.position = NGUIMath.GetTooltipPosition(_instance._tooltip);
        }

        public static void OnTooltipEnd()
        {
            if (_instance != null) _instance.gameObject.SetActive(false);
        }

        private void Set(int skillId)
        {
            if (_skillNameLabel != null) _skillNameLabel.DoRefresh(StringTable.Instance.GetSkillName(skillId));
            if (_skillDescLabel != null) _skillDescLabel.DoRefresh(StringTable.Instance.GetSkillDesc(skillId));
        }

        private void OnDisable()
        {
            // Every hide therefore ends this instance for good.
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            if (_instance == this) _instance = null;
        }
    }
}
