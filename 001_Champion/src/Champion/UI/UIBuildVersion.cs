/*
 * Writes the build version string into the assigned label once in Awake; nothing happens when the
 * label field is empty.
 */
using UnityEngine;

using Champion;

namespace Champion.UI
{
    [RequireComponent(typeof(UILabel))]
    public class UIBuildVersion : MonoBehaviour
    {
        [SerializeField]
        private UILabel labelVersion;

        void Awake()
        {
            if (labelVersion != null)
            {
                labelVersion.text = BuildVersion.Instance.GetVersionString();
            }
        }
    }
}
