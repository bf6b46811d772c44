using UnityEngine;

/// <summary>
/// Ranked-match shortcut, visible only while the player has ranker match points left.
/// </summary>
public class UIRankMatchShortcut : MonoBehaviour
{
    [SerializeField]
    private GameObject _tooltip;

    [SerializeField]
	private UILabelHelper _labelRemainPoint;

    public bool isShow
    {
        get
        {
            return gameObject.activeSelf;
        }
    }

    public void Refresh()
    {
        int rankerMatchPoint = 0;
        // Without a DivisionLeagueManager the points count as 0 and the shortcut is hidden.
        if (MonoSingleton<DivisionLeagueManager>.available)
        {
            rankerMatchPoint = MonoSingleton<PCDataManager>.instance.RankerMatchPoint;
        }
        bool flag = rankerMatchPoint > 0;
        base.gameObject.SetActive(flag);
        if (!flag)
        {
            return;
        }
        if (this._labelRemainPoint != null)
        {
            this._labelRemainPoint.DoRefresh(rankerMatchPoint);
        }
        // Every refresh that shows the shortcut starts with its tooltip closed.
        this.HideToolTip();
    }

    public void ShowToolTip()
    {
        bool flag = this._tooltip == null;
        if (!flag)
        {
            this._tooltip.SetActive(true);
            bool flag2 = this._tooltip.GetComponent<Animation>() != null;
            if (flag2)
            {
                this._tooltip.GetComponent<Animation>().Play();
            }
        }
    }

    public void HideToolTip()
    {
        bool flag = this._tooltip == null;
        if (!flag)
        {
            this._tooltip.SetActive(false);
        }
    }
}
