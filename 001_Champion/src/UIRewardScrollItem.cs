/*
 * Trophy row in a reward scroll list, with a background that switches between an enabled and a
 * disabled object.
 */
using UnityEngine;

public class UIRewardScrollItem : MonoBehaviour
{
	[SerializeField]
	private UILabelHelper labelTrophy;

	[SerializeField]
	private GameObject enableBG;

	[SerializeField]
	private GameObject disableBG;

	public void SetLabelTrophy(int trophy)
	{
		if (labelTrophy != null)
		{
			labelTrophy.DoRefresh(trophy);
		}
	}

	public void SetBackGround(bool active)
	{
		// Exactly one of the two backgrounds is active.
		enableBG.SetActive(active);
		disableBG.SetActive(!active);
	}
}
