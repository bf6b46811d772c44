/*
 * Saves the starting local rotation and scale of two camera rig objects so they can be restored
 * later. It also offers a static helper that places any object at a given local transform, and
 * points a drag view at either the player or the rotation anchor.
 */
using UnityEngine;

public class CameraExtension : MonoSingleton<CameraExtension>
{
	[SerializeField]
	public GameObject anchorRotateCameraObject;

	[SerializeField]
	public GameObject cameraTopObject;

	[SerializeField]
	public GameObject awardCamera;

	private Quaternion anchorRotateInitRot;

	private Quaternion cameraTopInitRot;

	private Vector3 anchorRotateInitScale;

	private Vector3 cameraTopInitScale;

	/// <summary>
	/// The baselines are captured once, here, and the two reset methods restore to them.
	/// </summary>
	private void Start()
	{
		if (this.anchorRotateCameraObject != null)
		{
			this.anchorRotateInitRot = this.anchorRotateCameraObject.transform.localRotation;
			this.anchorRotateInitScale = this.anchorRotateCameraObject.transform.localScale;
		}
		if (this.cameraTopObject != null)
		{
			this.cameraTopInitRot = this.cameraTopObject.transform.localRotation;
			this.cameraTopInitScale = this.cameraTopObject.transform.localScale;
		}
	}

	/// <summary>
	/// Only rotation and scale are restored; local position is never saved.
	/// </summary>
	public void ResetAnchorRotate()
	{
		if (this.anchorRotateCameraObject != null)
		{
			this.anchorRotateCameraObject.transform.localRotation = this.anchorRotateInitRot;
			this.anchorRotateCameraObject.transform.localScale = this.anchorRotateInitScale;
		}
	}

	public void ResetCameraTop()
	{
		if (this.cameraTopObject != null)
		{
			this.cameraTopObject.transform.localRotation = this.cameraTopInitRot;
			this.cameraTopObject.transform.localScale = this.cameraTopInitScale;
		}
	}

	public override void OnReset()
	{
	}

	public static void SetCameraTransform(GameObject target, Vector3 pos, Quaternion rot, Vector3 scale, Vector3 mainCameraPos = default(Vector3))
	{
		if (target != null)
		{
			target.SetActive(true);
			target.transform.localPosition = pos;
			target.transform.localRotation = rot;
			target.transform.localScale = scale;
			// Vector3.zero stands for "not given", so a requested child camera position of exactly
			// zero is skipped. Otherwise the first Camera found on the target or its children is
			// moved.
			if (mainCameraPos != Vector3.zero && target.GetComponentInChildren<Camera>() != null)
			{
				target.GetComponentInChildren<Camera>().gameObject.transform.localPosition = mainCameraPos;
			}
		}
	}

	public void SetCameraDragTarget(UIDragView dragView)
	{
		if (dragView == null)
		{
			return;
		}
		if (dragView.targetType == UIDragView.DragTargetType.Transform_Position_PlayerModel)
		{
			dragView.target = GameManager.player.transform;
		}
		else
		{
			// Every target type other than the player-model one drags the rotation anchor.
			dragView.target = this.anchorRotateCameraObject.transform;
		}
	}
}
