using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs onEvent by itself once delay seconds pass after StartEvent, unless the timer is reset
/// (ResetTimer restarts the wait) or stopped first.
/// </summary>
public class UIAutoEventControl : MonoBehaviour
{
    public float delay = 3f;
    public List<EventDelegate> onEvent = new List<EventDelegate>();

    private bool running;
    private float elapsed;

    public void StartEvent()
    {
        running = true;
        elapsed = 0f;
    }

    public void ResetTimer()
    {
        elapsed = 0f;
    }

    public void StopEvent()
    {
        running = false;
    }

    private void Update()
    {
        if (!running) return;
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        running = false;
        EventDelegate.Execute(onEvent);
    }
}
