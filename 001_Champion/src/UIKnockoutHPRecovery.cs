using Evdebex.UserData;
using UnityEngine;

/// <summary>
/// On the knock-out match result: shows the DP the current knock-out fighter carries on after the
/// match, restarting the object's tweens for the recovery effect.
/// </summary>
public class UIKnockoutHPRecovery : MonoBehaviour
{
    [SerializeField] private UILabel _dpLabel;

    public void Play()
    {
        KnockOutGameInfo info = MonoSingleton<KnockoutManager>.instance.CurrentCharacterInfo;
        if (_dpLabel != null) _dpLabel.text = info != null ? info.current_dp.ToString("n0") : "0";
        DG.Tweening.DOTween.Restart(gameObject, true);
    }
}
