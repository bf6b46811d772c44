/*
 * Fades an NGUI panel's alpha from its current value toward 0 or 1 with a coroutine run on the
 * panel itself, then calls the optional callback. If the panel is inactive in the hierarchy, no
 * fade starts and the callback is not called.
 */
using System;
using System.Collections;
using Evdebex.Common;
using UnityEngine;

public static class UIPanelExtension
{
    public static void FadeOut(this UIPanel panel, Action onFadeEnd)
    {
        // Pick한 카드가 없다면 돌리는 Panel은 비활성화 되어 있다.
        if (false == panel.gameObject.activeInHierarchy)
            return;

        panel.StartCoroutine(ProcessFade(panel, panel.alpha, 0f, onFadeEnd));
    }

    public static void FadeIn(this UIPanel panel, Action onFadeEnd = null)
    {
        // Pick한 카드가 없다면 돌리는 Panel은 비활성화 되어 있다.
        if (false == panel.gameObject.activeInHierarchy)
            return;

        panel.StartCoroutine(ProcessFade(panel, panel.alpha, 1f, onFadeEnd));
    }

    static IEnumerator ProcessFade(UIPanel panel, float from, float to, Action onFadeEnd)
    {
        var lerpTime = 0f;

        while (true)
        {
            // Advancing by 3 per real-time second makes each fade last about a third of a second.
            lerpTime += RealTime.deltaTime * 3f;

            panel.alpha = Mathf.Lerp(from, to, lerpTime);

            if (MathExt.RoundTo(Mathf.Abs(panel.alpha - to), 2) <= 0.01f)
                break;

            yield return null;
        }

        // Sets the exact target, because the loop can stop up to 0.01 short.
        panel.alpha = to;

        if(null != onFadeEnd)
            onFadeEnd();
    }
}
