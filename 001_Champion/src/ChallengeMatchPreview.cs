/*
 * Shows and hides the challenge-match preview panel. Init activates it, starts the opponent
 * comparison and shows the stamina cost taken from Constants. Close hides it and closes the
 * comparison.
 */
using Champion.UI;
using UnityEngine;

/// <summary>Preview panel for challenge matches: the opponent comparison and the stamina cost.</summary>
public class ChallengeMatchPreview : MonoBehaviour, IMatchPreview
{
    [SerializeField] private OpponentCompare _opponentCompare = null;
    [SerializeField] private UILabelHelper _staminaCost = null;

    public void Init()
    {
        gameObject.SetActive(true);
        if (_opponentCompare != null) _opponentCompare.Init();
        if (_staminaCost != null) _staminaCost.DoRefresh(MonoSingleton<Constants>.instance.ChallengMatchRequireAp);
    }

    public void Close()
    {
        gameObject.SetActive(false);
        if (_opponentCompare != null) _opponentCompare.Close();
    }

    /// <summary>
    /// Search state changes leave this panel as it is.
    /// </summary>
    public void UpdateUI(OpponentSearchState searchState)
    {
    }
}
