using UnityEngine;

public sealed class UIMeshWidget : UI3dWidget
{
	[SerializeField] private bool useSharedMaterial = false;

	//--------------------------------------------------------------
	// MeshRenderer나 SkinnedMeshRenderer를 사용하지 않으면 NGUI 3D Effect와 UI Panel Depth를 사용할 수 없다.
	// 해당 컴포넌트의 Shared Material이 설정되어있지 않다면, Material을 강제로 생성한다.
	// 제대로 사용하려면 Shader를 NGUI 3D[Tex&Alpha]로 사용해야 한다.
	protected override Material FindTargetMaterial()
	{
		bool isPrefab =
				Application.isEditor &&
				Application.isPlaying == false;

		SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();

		if (smr != null)
		{
			if (isPrefab || (useSharedMaterial &&
							 smr.sharedMaterial != null))
			{
				return smr.sharedMaterial;
			}

			// Reading material creates a per-renderer copy, so alpha changes made in OnFill affect
			// only this mesh.
			return smr.material;
		}

		MeshRenderer mr = GetComponent<MeshRenderer>();

		if (mr != null)
		{
			if (isPrefab || (useSharedMaterial &&
							 mr.sharedMaterial != null))
			{
				return mr.sharedMaterial;
			}

			return mr.material;
		}

		return base.FindTargetMaterial();
	}

	//--------------------------------------------------------------
	// 해당 Material의 Front Material을 변경할 수 있도록 만든다.
	// Mesh에 대한 Alpha 설정한다.
	public override void OnFill(
		BetterList<Vector3> verts,
		BetterList<Vector2> uvs,
		BetterList<Color32> cols)
	{
		// Alpha is written to the material color because mesh vertex colors do not carry the
		// widget's final alpha.
		base.OnFill(verts, uvs, cols);

		if (material != null)
		{
			Color color = this.color;
			color.a = finalAlpha;
			material.color = color;
		}
	}
}
