using UnityEngine;

/// <summary>
/// The knock-out top rankers' stage, a background scene of the knock-out screen: Init shows it when
/// the scene has loaded, Stop ends what it plays when the screen leaves.
/// </summary>
public class KnockoutTopRanker : MonoBehaviour
{
	public const string SCENE_NAME = "KnockoutTopRanker";

	public void Init()
	{
		gameObject.SetActive(true);
	}

	public void Stop()
	{
		StopAllCoroutines();
	}
}
