// Stand-in for the Standard Assets blur image effect (UnityStandardAssets.ImageEffects.Blur): nothing is rendered,
// the component only holds its settings.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
        public float blurSpread = 0.6f;
    }
}
