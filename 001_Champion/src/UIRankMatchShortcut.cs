/*
 * Shows the ranker match shortcut only while the player has ranker match points, with a label for
 * the remaining count and an optional tooltip.
 */
using UnityEngine;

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

    /// <summary>
    /// Points count as zero unless DivisionLeagueManager is available. At zero or below, the whole
    /// object is hidden and nothing else is updated; when it is shown, the tooltip is reset to
    /// hidden.
    /// </summary>
    public void Refresh()
    {
        int rankerMatchPoint = 0;
        if (MonoSingleton<DivisionLeagueManager>.available)
        {
            rankerMatchPoint = MonoSingleton<PCDataManager>.instance.RankerMatchPoint;
        }
        bool hasPoints = rankerMatchPoint > 0;
        base.gameObject.SetActive(hasPoints);
        if (!hasPoints)
        {
            return;
        }
        if (this._labelRemainPoint != null)
        {
            this._labelRemainPoint.DoRefresh(rankerMatchPoint);
        }
        this.HideToolTip();
    }

    public void ShowToolTip()
    {
        if (this._tooltip != null)
        {
            this._tooltip.SetActive(true);
            // The tooltip's Animation, if it has one, is played each time the tooltip is shown.
            if (this._tooltip.GetComponent<Animation>() != null)
            {
                this._tooltip.GetComponent<Animation>().Play();
            }
        }
    }

    public void HideToolTip()
    {
        if (this._tooltip != null)
        {
            this._tooltip.SetActive(false);
        }
    }
}
