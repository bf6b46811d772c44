using Evdebex.UserData;
using UnityEngine;

/// <summary>One side of the knock-out match preview: the fighter's name, and the DP and rage it carries
/// into the match from its knock-out record (the fighter's own values when there is none).</summary>
public class UIKnockoutCharacterInfo : MonoBehaviour
{
    [SerializeField] private UILabel _name;
    [SerializeField] private UILabel _dp;
    [SerializeField] private UILabel _rage;

    public void SetCharacterInfo(KnockOutGameInfo info, Character character)
    {
        if (_name != null) _name.text = character != null && character.characterData != null ? character.characterData.name : string.Empty;
        int dp = info != null ? info.current_dp : (character != null ? character.displayDP : 0);
        if (_dp != null) _dp.text = dp.ToString("n0");
        if (_rage != null) _rage.text = info != null ? info.current_rp.ToString("n0") : "0";
    }
}
