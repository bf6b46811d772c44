/*
 * Fills one row of the league close popup from a trophy ranking profile: flag, localized score, a
 * name formatted differently for the player and for others, and a medal icon for the top three or
 * rank text for lower ranks. Rows are reused by a recycling scroll view. On a reused row,
 * InitListItem cancels pending picture loads, resets to the default thumbnail and loads the new
 * picture, waiting for the scroll to stop if it is still moving. On a row's first use the picture
 * is not loaded here; OnCreateCompleted loads it directly.
 */
using Evdebex;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.DivisionLeague;
using Champion.UI;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UILeagueClosePopupListItem : MonoBehaviour
{
    [SerializeField]
    private UITexture _thumbnail;
    [SerializeField]
    private UISprite _tier;
    [SerializeField]
    private UISprite _countryImage;
    [SerializeField]
    private UILabel _userName;
    [SerializeField]
    private UILabel _score;

    [SerializeField]
    private UISprite _rankIcon;
    [SerializeField]
    private UILabel _rank;

    [SerializeField]
    private UIWidget _background;
    [SerializeField]
    private GameObject _myBackground;

    [SerializeField]
    private UISprite _profileBackSprite;

    private TCRankingProfile _rankData = null;
    public TCRankingProfile rankData { get { return _rankData; } }

    private UIPopupActivity _panel;
    private UIRecyclingScrollView _targetScrollView;

    private Coroutine _delayThumbnail = null;
    /// <summary>
    /// Waits until the scroll view's momentum ends and then another 0.25 s before loading, which
    /// holds picture requests back while the list is still moving.
    /// </summary>
    private IEnumerator DelayThumbnail()
    {
        while (_targetScrollView != null && _targetScrollView.isMomentum)
        {
            yield return null;
        }

        yield return YieldInstructionCache.WaitForSeconds(0.25f);

        _thumbnail.SetProfilePicture(this, _rankData.ThumbnailUrl);
    }

    int _logIndex = 0;



    public void InitListItem(TCRankingProfile profile, UIPopupActivity panel, UIRecyclingScrollView scrollView, int index)
    {
        // True on the first call, when no profile has been stored yet; the picture reset below
        // runs only on later calls, when the row is being reused.
        bool isIntialized = (_rankData == null);

        _rankData = profile;
        _targetScrollView = scrollView;
        _panel = panel;
        _logIndex = index;

        if (isIntialized == false)
        {
            // Coroutines started by name can be stopped by name; DelayThumbnail is started that
            // way below, so this cancels a wait left over from the previous profile.
            StopCoroutine("DownloadUITexture");

            if (_delayThumbnail != null)
            {
                StopCoroutine("DelayThumbnail");
                _delayThumbnail = null;
            }

            // The default picture shows until the new one arrives, so the previous member's
            // picture does not stay on the reused row.
            _thumbnail.mainTexture = Constants.instance.defaultThumbnail;

            if (scrollView.isMomentum == false)
            {
                _thumbnail.SetProfilePicture(this, _rankData.ThumbnailUrl);
            }
            else
            {
                _delayThumbnail = StartCoroutine("DelayThumbnail");
            }
        }
        
        _countryImage.SetFlagImage(_rankData.Country);
        _score.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_LeaderBoard_Trophy_Color", _rankData.Score.ToString());

        TCImageButton imgBut = GetComponent<TCImageButton>();

        if (profile.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
        {
            _background.alpha = 1.0f;
            _myBackground.SetActive(true);
            _userName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_WeeklyRewardGuide_MyNickname_Color", _rankData.DisplayName);
        }
        else
        {
            _background.alpha = 1.0f;
            _myBackground.SetActive(false);
            _userName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_WeeklyRewardGuide_OthersNickname_Color", _rankData.DisplayName);
        }

        string iconKey = Constants.GetRankingIconName(_rankData.Rank);

        // Ranks 1 to 3 use the icon from Constants.GetRankingIconName and clear the text; rank 4
        // and below hide the icon and show the formatted number.
        if (_rankData.Rank > 3)
        {
            _rankIcon.cachedGameObject.SetActive(false);
            _rank.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_WeeklyRewardGuide_RankText_Color", _rankData.Rank.ToString());
        }
        else
        {
            _rankIcon.cachedGameObject.SetActive(true);
            _rankIcon.spriteName = iconKey;
            _rank.text = string.Empty;
        }
    }

    /// <summary>
    /// Loads the picture at once, without the momentum check that InitListItem uses.
    /// </summary>
    public void OnCreateCompleted()
    {
        _thumbnail.SetProfilePicture(this, _rankData.ThumbnailUrl);
    }
}
