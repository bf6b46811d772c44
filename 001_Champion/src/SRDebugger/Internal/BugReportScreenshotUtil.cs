/*
 * Coroutine that captures the full screen as PNG bytes into a shared static field, replacing any
 * earlier capture.
 */
using System.Collections;
using UnityEngine;

namespace SRDebugger.Internal {
    public class BugReportScreenshotUtil {
        public static byte[] ScreenshotData;

        public static IEnumerator ScreenshotCaptureCo() {
            if (ScreenshotData != null) {
                Debug.LogWarning("[SRDebugger] Warning, overriding existing screenshot data.");
            }

            // Pixels are read only after the frame has finished rendering.
            yield return YieldInstructionCache.WaitForEndOfFrame;

            var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            tex.Apply();

            ScreenshotData = tex.EncodeToPNG();
            // Only the PNG bytes are kept, so the temporary texture is destroyed.
            Object.Destroy(tex);
        }
    }
}
