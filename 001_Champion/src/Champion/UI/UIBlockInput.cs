using UnityEngine;

namespace Champion.UI
{
    /// <summary>
    /// Exposes the latest awakened blocker so other code can ask whether input is blocked and at
    /// what depth.
    /// </summary>
    public class UIBlockInput : MonoBehaviour
    {
        public static UIBlockInput Instance { get; private set; }

        private UIPanel mPanel = null;

        /// <summary>
        /// Zero when there is no UIPanel on the object.
        /// </summary>
        public int Depth { get { return mPanel != null ? mPanel.depth : 0; } }
        public static bool Active { get { return Instance != null && Instance.gameObject.activeInHierarchy; } }

        void Awake()
        {
            Instance = this;
            mPanel = GetComponent<UIPanel>();
        }

        void OnDestroy()
        {
            // Clears the static handle so Active reads false after the current blocker is destroyed.
            if (Instance == this) Instance = null;
        }
    }
}
