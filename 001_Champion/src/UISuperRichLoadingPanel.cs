/*
 * A loading panel that shows the searched player's name, score and reply while it hides the main
 * camera's view. On enter it backs up the camera's culling mask and background colour, then
 * renders no layers over the background widget's colour. On exit it restores and clears that
 * backup.
 */
using UnityEngine;




public class UISuperRichLoadingPanel : UIPanelActivity
{
	[SerializeField]
	private UILabelHelper _UserName   = null;
	[SerializeField]
	private UILabelHelper _UserTrophy = null;
	[SerializeField]
	private UILabelHelper _UserReply  = null;

	[SerializeField]
	private UIWidget background;

	/// <summary>
	/// Original camera values, kept until RestoreCamera; null means nothing is backed up.
	/// </summary>
	private Color? backgroundColor;
	private int? cullingMask;

	private bool hasBackup { get { return backgroundColor != null || cullingMask != null; } }
	/// <summary>
	/// Uses the game camera's target when one is available, otherwise Camera.main.
	/// </summary>
	private Camera mainCamera { get { return GameCamera.available ? GameCamera.instance.targetCamera : Camera.main; } }

	public override void OnEnter()
	{
		base.OnEnter();

		ChangeCamera();

		// With no searched data the labels show an empty name, "-" for the score and an empty
		// reply.
		PcCharacterData pcData = GameManager.instance.searchedData;

		if (_UserName != null) {
			string name = pcData != null ? pcData.name : string.Empty;
			_UserName.DoRefresh (name);
		}

		if (_UserTrophy != null) {

			if (pcData != null) {
				_UserTrophy.DoRefresh (pcData.LeaderScore);
			}else{
				_UserTrophy.DoRefresh ("-");
			}
		}

		if (_UserReply != null) {
			string reply = pcData != null ? pcData.Reply : string.Empty;
			_UserReply.DoRefresh (reply);
		}
	}

	public override void OnExit()
	{
		base.OnExit();

		SoundManager.OnSuperRichLoadingPanelExit();

		RestoreCamera();
	}

	private void ChangeCamera()
	{
		// Backup is taken only when none is held. A second ChangeCamera before a restore would
		// otherwise save the already-zeroed mask as the original.
		if (hasBackup == false)
		{
			cullingMask     = mainCamera.cullingMask;
			backgroundColor = mainCamera.backgroundColor;
		}

		// A culling mask of 0 renders no layers, so only the background colour is visible.
		mainCamera.cullingMask = 0;

		if (background != null)
			mainCamera.backgroundColor  = background.color;
	}

	/// <summary>
	/// Restores each saved value and nulls it, so a later ChangeCamera takes a fresh backup.
	/// </summary>
	private void RestoreCamera()
	{
		if (hasBackup == false)
			return;

		if (cullingMask != null)
		{
			mainCamera.cullingMask = cullingMask.Value;
			cullingMask = null;
		}

		if (backgroundColor != null)
		{
			mainCamera.backgroundColor = backgroundColor.Value;
			backgroundColor = null;
		}
	}
}
