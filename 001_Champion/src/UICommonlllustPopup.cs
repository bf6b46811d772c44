using UnityEngine;

/// <summary>
/// Common popup that also shows a coach illustration mesh under a fixed parent.
/// </summary>
public class UICommonlllustPopup : UICommonPopup
{
	[SerializeField]
	private GameObject coachParentObj;

	public override void OnCreate(Intent it)
	{
		base.OnCreate(it);
		string text = (string)it["COACH_MESH_ILLUST"];
		// Each step bails out quietly, so a missing key, prefab or child leaves the plain common
		// popup.
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		GameObject gameObject = ResourceManager.LoadPrefab(text);
		if (!(gameObject != null))
		{
			return;
		}
		GameObject gameObject2 = NGUITools.AddChild(coachParentObj, gameObject);
		if (!(gameObject2 != null))
		{
			return;
		}
		// The mesh is turned to face the other way and scaled up in X and Y only, keeping Z at 1.
		gameObject2.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
		gameObject2.transform.localScale = new Vector3(8f, 8f, 1f);
		Mesh2DAnimation component = gameObject2.GetComponent<Mesh2DAnimation>();
		if (component != null)
		{
			component.SetActiveMouth(false);
		}
	}

	public override void OnOK()
	{
		base.OnOK();
	}

	public override void OnCancel()
	{
		base.OnCancel();
	}
}
