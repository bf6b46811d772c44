/*
 * Shows a popup for the coach passed in the intent under "COACH_DATA". OnCreate spawns that
 * coach's 2D mesh animation under parentObj and fills the name, speech bubble and stat category
 * labels from the string table. It then plays the coach's default sound. The training button only
 * closes the popup.
 */
using UnityEngine;
using Evdebex.StringTable;
using Evdebex.Xml;
using Evdebex.Coach;

public class UIStatAvailablePopup : UIPopupActivity
{
    #region Inspector Property

    [SerializeField]
    private UILabel _coachName;

    [SerializeField]
    private UILabel _speechLabel;

    [SerializeField]
    private UILabel _categoryLabel;

	[SerializeField]
	private GameObject parentObj;
    #endregion

    #region Private Property

    /// <summary>
    /// Set once in OnCreate. SoundPlay reads it afterwards.
    /// </summary>
    private Coach coach;

    #endregion

    #region UIActivity Implements

    public override void OnCreate(Intent it)
    {
        coach = it["COACH_DATA"] as Coach;

		if (parentObj != null) {
			GameObject animObj = Mesh2DAnimation.CreateMesh2DAnimation (coach.Coach_ID, parentObj);
			if (animObj != null) {
				// Scales the animation up eightfold in X and Y. The 180° turn around Y flips which
				// way it faces.
				animObj.transform.localScale = new Vector3 (8f, 8f, 1f);
				animObj.transform.localRotation = Quaternion.Euler (new Vector3 (0f, 180f, 0f));

				Mesh2DAnimation frankieMono = animObj.GetComponent<Mesh2DAnimation> ();
				if (frankieMono != null) {
					// Keeps the mouth switched off, so the figure is shown without mouth
					// animation.
					frankieMono.SetActiveMouth (false);
				}
			}
		}

		// The speech text is the coach's POPUP_EMPLOY_RESULT script line, wrapped by UIUtil before
		// it is assigned.
		_speechLabel.text               = UIUtil.GetStringWithWordWrap(StringTable.Instance.Format("Popup_CoachScoutResult_SpeechBubble_POPUP_EMPLOY_RESULT", MonoSingleton<TrainingManager>.instance.GetCoachScript(coach.Coach_ID, TrainingManager.CoachScriptState.POPUP_EMPLOY_RESULT)));
		_coachName.text                 = StringTable.Instance.Format("Popup_CoachScoutResult_SpeechBubble_CoachName", StringTable.Instance.GetItem(coach.Name));
        _categoryLabel.text             = StringTable.Instance.Format("Popup_CoachScoutResult_ScoutCoach_StatsCategoryGuide", coach.GetTitleString());
        SoundPlay();
    }

    public override void OnClose()
    {
    }
    #endregion

    #region UI Event

    public void OnTraining()
    {
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
    }
    #endregion

    public void SoundPlay()
    {
        // Returns without sound when the TrainingManager singleton is not available or no coach
        // was set.
        if (MonoSingleton<TrainingManager>.available == false || coach == null)
            return;


        MonoSingleton<TrainingManager>.instance.SoundPlay(coach.DefaultSound);
    }
}
