/*
 * Adds an optional coach illustration to the common popup. After the base setup it loads the
 * prefab named by COACH_MESH_ILLUST and attaches it under coachParentObj. It then turns it 180
 * degrees around Y, scales X and Y by 8 and switches its mouth off. A missing path, prefab or
 * instance returns early.
 */
using UnityEngine;

public class UICommonlllustPopup : UICommonPopup
{
	[SerializeField]
	private GameObject coachParentObj;

	public override void OnCreate(Intent it)
	{
		base.OnCreate(it);
		string illustPath = (string)it["COACH_MESH_ILLUST"];
		if (string.IsNullOrEmpty(illustPath))
		{
			return;
		}
		GameObject illustPrefab = ResourceManager.LoadPrefab(illustPath);
		if (!(illustPrefab != null))
		{
			return;
		}
		GameObject illustObject = NGUITools.AddChild(coachParentObj, illustPrefab);
		if (!(illustObject != null))
		{
			return;
		}
		illustObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
		illustObject.transform.localScale = new Vector3(8f, 8f, 1f);
		Mesh2DAnimation meshAnimation = illustObject.GetComponent<Mesh2DAnimation>();
		if (meshAnimation != null)
		{
			meshAnimation.SetActiveMouth(false);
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
