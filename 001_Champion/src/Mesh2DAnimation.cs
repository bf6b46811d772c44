using UnityEngine;

/// <summary>
/// A character illustration played as an animated 2D mesh (coaches, the ring girl) on popups.
/// Plain: it keeps what its callers set (mouth animation on/off, tint, depth remainder); nothing
/// is drawn.
/// </summary>
public class Mesh2DAnimation : MonoBehaviour
{
	public bool mouthActive = true;
	public Color color = Color.white;
	public int depthRemainder;

	/// <summary>Loads the coach's illustration prefab and adds a copy under parent; null when there is none.</summary>
	public static GameObject CreateMesh2DAnimation(int coachId, GameObject parent)
	{
		return AddTo(MonoSingleton<TrainingManager>.instance.GetCoach2DAnimationIllust(coachId), parent);
	}

	/// <summary>The same by the prefab's name (e.g. "Ch_Npc_Ringgirl_01").</summary>
	public static GameObject CreateMesh2DAnimation(string prefabName, GameObject parent)
	{
		return AddTo(MonoSingleton<TrainingManager>.instance.GetCoach2DAnimationIllust(prefabName), parent);
	}

	static GameObject AddTo(GameObject prefab, GameObject parent)
	{
		return prefab == null || parent == null ? null : NGUITools.AddChild(parent, prefab);
	}

	public void SetActiveMouth(bool active)
	{
		mouthActive = active;
	}

	public void ChangeAllColor(Color c)
	{
		color = c;
	}

	public void ChangeAllDepthByRemainder(int remainder)
	{
		depthRemainder = remainder;
	}
}
