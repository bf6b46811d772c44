// Stand-in for the engine's camera (UnityEngine.Camera). Nothing is drawn; it keeps its settings and maps points
// between the world and a screen of Screen.width x Screen.height pixels (or its target texture's size) with the
// ordinary perspective or orthographic projection.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float depth { get; set; }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public Rect pixelRect { get { return new Rect(0f, 0f, pixelWidth, pixelHeight); } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        // The enabled camera tagged "MainCamera", else the first enabled camera in the scene, else null.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public void Render() { }

        // Half the view's height at a distance, in world units.
        private float HalfHeight(float distance)
        {
            return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
        }

        // x, y in pixels from the bottom left; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(p.z), w = h * aspect;
            if (h == 0f) return new Vector3(pixelWidth / 2f, pixelHeight / 2f, p.z);
            return new Vector3((p.x / w + 1f) / 2f * pixelWidth, (p.y / h + 1f) / 2f * pixelHeight, p.z);
        }

        // Viewport points run 0..1 across the view.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z), w = h * aspect;
            var p = new Vector3((position.x / pixelWidth * 2f - 1f) * w, (position.y / pixelHeight * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * p;
        }
    }
}
