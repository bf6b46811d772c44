/*
 * Keeps a progress bar in step with one boxer's staminaGauge. SetTarget picks the boxer and
 * refreshes at once, and Update then refreshes every frame.
 */
using UnityEngine;

namespace Champion.NewReplay
{
    /// <summary>The round panel's stamina gauge: shows its boxer's stamina (0..1) each frame.</summary>
    public class UIStamina : MonoBehaviour
    {
        [SerializeField]
        private UIProgressBar gauge;
        private Character target;

        public void SetTarget(Character boxer)
        {
            target = boxer;
            Refresh();
        }

        void Update()
        {
            Refresh();
        }

        private void Refresh()
        {
            // With no gauge or no target, the bar keeps its last value.
            if (gauge != null && target != null)
                gauge.value = target.staminaGauge;
        }
    }
}
