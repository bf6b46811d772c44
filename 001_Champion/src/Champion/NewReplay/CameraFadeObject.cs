using UnityEngine;

namespace Champion.NewReplay
{
    /// <summary>A full-screen colour laid over the camera for fades; clear shows the scene.</summary>
    public class CameraFadeObject : MonoSingleton<CameraFadeObject>
    {
        private Color _color = Color.clear;

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }
    }
}
