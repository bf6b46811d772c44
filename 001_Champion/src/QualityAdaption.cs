using UnityEngine;

/// <summary>
/// Watches the frame rate while the in-game tutorial runs (its first fight): averageFps is the mean
/// over the last sampleSeconds, for the tutorial to adapt its quality to.
/// </summary>
public class QualityAdaption : MonoBehaviour
{
    public float sampleSeconds = 2f;

    private float elapsed;
    private int frames;

    public float averageFps { get; private set; }

    private void Update()
    {
        elapsed += Time.unscaledDeltaTime;
        frames++;
        if (elapsed < sampleSeconds) return;
        averageFps = frames / elapsed;
        elapsed = 0f;
        frames = 0;
    }
}
