/*
 * Shows and hides the arcade preview panel and passes Init and Close on to the opponent comparison
 * when one is assigned; search-state updates change nothing.
 */
using UnityEngine;

/// <summary>Preview panel for arcade matches: the opponent comparison.</summary>
public class ArcadeMatchPreview : MonoBehaviour, IMatchPreview
{
    [SerializeField] private OpponentCompare _opponentCompare = null;

    public void Init()
    {
        gameObject.SetActive(true);
        if (_opponentCompare != null) _opponentCompare.Init();
    }

    public void Close()
    {
        gameObject.SetActive(false);
        if (_opponentCompare != null) _opponentCompare.Close();
    }

    public void UpdateUI(OpponentSearchState searchState)
    {
    }
}
