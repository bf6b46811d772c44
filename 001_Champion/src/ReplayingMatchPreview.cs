/*
 * Shows only the opponent comparison for a replayed match. Init activates it and refreshes it at
 * once, Close closes it, and UpdateUI ignores search states.
 */
using UnityEngine;


using Evdebex.StringTable;
using Evdebex.Xml;

using Champion.SceneManagement;

using TelteRex;

public class ReplayingMatchPreview : MonoBehaviour, IMatchPreview
{
	#region SerializeField
	[SerializeField]
	private OpponentCompare _opponentCompare = null;
	#endregion

	public void Init()
	{
		gameObject.SetActive(true);

		if (_opponentCompare != null)
		{
			_opponentCompare.Init();
		}

		InitUI();
	}

	public void Close()
	{
		gameObject.SetActive(false);

		if (_opponentCompare != null)
		{
			_opponentCompare.Close();
		}
	}
	
	public void UpdateUI(OpponentSearchState searchState)
	{
	}
	
	private void InitUI()
	{
		if (_opponentCompare != null)
		{
			_opponentCompare.UpdateUI();
		}
	}
}
