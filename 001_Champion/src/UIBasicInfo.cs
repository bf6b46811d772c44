/*
 * Base for the champion info views: Refresh runs UpdateInfo and then UpdateRewards with the same
 * member index and flag. Subclasses fill in either hook; both do nothing here.
 */
using UnityEngine;

public class UIBasicInfo : MonoBehaviour
{
    #region UI Comp
    [SerializeField]
    protected GameObject _UI;
    [SerializeField]
    protected UILabel _name;

    [SerializeField]
    protected UILabel _reply;

    [SerializeField]
    protected UILabel _score;

    [SerializeField]
    protected UISprite[] _gradeCount;

    [SerializeField]
    protected UILabel _leagueState;

    [SerializeField]
    protected UISprite _gradeBackSprite;
    #endregion

    public void Refresh(long idx, bool isFreeMode)
    {
        UpdateInfo(idx, isFreeMode);
        UpdateRewards(idx, isFreeMode);
    }
    protected virtual void UpdateInfo(long idx, bool isFreeMode) { }
    protected virtual void UpdateRewards(long idx, bool isFreeMode) { }
}
