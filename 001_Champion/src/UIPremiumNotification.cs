/*
 * Calls UpdateUI on enable; that method also carries the OnRefresh service attribute.
 */
using UnityEngine;

public class UIPremiumNotification : MonoBehaviour
{
	[SerializeField] private GameObject TargetUI;

	void OnEnable()
	{
		UpdateUI();
	}

	[TelteRex.MaldivesService(TelteRex.eMaldivesService.OnRefresh)]
	public void UpdateUI()
	{
	}
}
