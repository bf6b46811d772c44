/*
 * Shows or hides two groups of social buttons according to whether the player is signed in; each
 * group is a main toggle button plus achievements and leaderboard buttons. The _googlePlus group
 * follows UnityEngine.Social.localUser.authenticated, while the _gameCenter group needs the
 * configured OS to be IOS and GameCenter.CheckPlayerIdentifier() to pass. Each group keeps a show
 * flag that its main button's click flips. The group's Refresh method then applies that flag to
 * the two sub-buttons, or hides everything when the sign-in condition fails.
 */
using UnityEngine;
using TelteRex;
using Consts = TelteRex.Consts;

public class ChannelingToolbox : MonoBehaviour
{
    public GameObject _googlePlusButtonObject;
    public GameObject _googlePlusAchievementsButtonObject;
    public GameObject _googlePlusLeaderboardButtonObject;
    /// <summary>
    /// Whether the achievements and leaderboard buttons are open. It is forced back to false
    /// whenever the player is not authenticated, so after signing in again the group starts closed.
    /// </summary>
    protected bool _isShowGooglePlusIcons = false;

    public GameObject _gameCenterButtonObject;
    public GameObject _gameCenterAchievementsButtonObject;
    public GameObject _gameCenterLeaderboardButtonObject;
    protected bool _isShowGameCenterIcons = false;

    void OnEnable()
    {
        RefreshGooglePlayButtons();
        RefreshGameCenterButtons();
    }

    /// <summary>
    /// Re-checks both groups on every focus change, gained or lost, so the buttons track sign-in
    /// state even when the object stays enabled.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        RefreshGooglePlayButtons();
        RefreshGameCenterButtons();
    }

    public void OnGooglePlusAchievementsButtonClick()
    {
        if (UnityEngine.Social.Active != null)
        {
            UnityEngine.Social.Active.ShowAchievementsUI();
        }
    }

    public void OnGooglePlusLeaderboardButtonClick()
    {
        if (UnityEngine.Social.Active != null)
        {
            UnityEngine.Social.Active.ShowLeaderboardUI();
        }
    }

    public void OnGooglePlusButtonClick()
    {
        _isShowGooglePlusIcons = !_isShowGooglePlusIcons;
        RefreshGooglePlayButtons();
    }

    private void RefreshGooglePlayButtons()
    {
        if (UnityEngine.Social.localUser.authenticated)
        {
            _googlePlusButtonObject.SetActive(true);
            _googlePlusAchievementsButtonObject.SetActive(_isShowGooglePlusIcons);
            _googlePlusLeaderboardButtonObject.SetActive(_isShowGooglePlusIcons);
        }
        else
        {
            _isShowGooglePlusIcons = false;
            _googlePlusButtonObject.SetActive(false);
            _googlePlusAchievementsButtonObject.SetActive(false);
            _googlePlusLeaderboardButtonObject.SetActive(false);
        }
    }

    public void OnGameCenterAchievementsButtonClick()
    {
        GameCenter.ShowAchievements();
    }

    public void OnGameCenterLeaderboardButtonClick()
    {
        GameCenter.ShowLeaderboards();
    }

    public void OnGameCenterButtonClick()
    {
        _isShowGameCenterIcons = !_isShowGameCenterIcons;
        RefreshGameCenterButtons();
    }

    private void RefreshGameCenterButtons()
    {
        // Both conditions must hold. On any other OS the whole group stays hidden and its flag is
        // reset each refresh, so the toggle can never open it.
        if ((MonoSingleton<Config>.instance.os == Consts.OS.IOS) && GameCenter.CheckPlayerIdentifier())
        {
            _gameCenterButtonObject.SetActive(true);
            _gameCenterAchievementsButtonObject.SetActive(_isShowGameCenterIcons);
            _gameCenterLeaderboardButtonObject.SetActive(_isShowGameCenterIcons);
        }
        else
        {
            _isShowGameCenterIcons = false;
            _gameCenterButtonObject.SetActive(false);
            _gameCenterAchievementsButtonObject.SetActive(false);
            _gameCenterLeaderboardButtonObject.SetActive(false);
        }
    }

    private void RefreshButtons()
    {
        RefreshGameCenterButtons();
        RefreshGooglePlayButtons();
    }
}
