/*
 * Shows one difficulty of the selected event league with its name and a downloaded icon. When its
 * button is pressed, it asks the league manager to select that difficulty.
 */
using TelteRex;
using UnityEngine;

using Evdebex;
using Evdebex.Xml;
using Evdebex.EventLeague;

public class UIEventDifficultySelectItem : MonoBehaviour
{
    protected byte _difficulty;
    protected UIEventDifficultySelectPanel _panel;

    public GameObject CachedGameObject
    {
        get;
        private set;
    }

    [SerializeField]
    protected UITexture _difficultyIcon;
    [SerializeField]
    protected UILabel _difficultyName;

    public void Init(UIEventDifficultySelectPanel panel, byte difficulty)
    {
        this._difficulty = difficulty;
        this._panel = panel;

        var info = MonoSingleton<EventLeagueManager>.instance.selectedEventLeagueInfo;
        // The difficulty must exist in the selected league's DifficultyInfo.
        var difficultyInfo = info.DifficultyInfo[this._difficulty];

        _difficultyName.text = difficultyInfo.DifficultyName;
        _difficultyIcon.DownloadTexture(this, difficultyInfo.EventImageUrl);
    }

    public void Refresh()
    {
        // Downloads again only while the icon has no texture or still shows the default one, so a
        // loaded icon is kept.
        if (_difficultyIcon.mainTexture == null || _difficultyIcon.mainTexture == TextureExtensions.defaultTexture)
        {
            var info = MonoSingleton<EventLeagueManager>.instance.selectedEventLeagueInfo;
            var difficultyInfo = info.DifficultyInfo[this._difficulty];

            _difficultyIcon.DownloadTexture(this, difficultyInfo.EventImageUrl);
        }
    }

    void Awake()
    {
        // Set in Awake, which runs when the item is instantiated, before Init.
        CachedGameObject = gameObject;
    }

    public void OnChallengeButtonClick()
    {
        MonoSingleton<EventLeagueManager>.instance.SelectDifficulty(_difficulty, result =>
        {
            if (result.isSuccess)
            {
                
            }
        });
    }
}
