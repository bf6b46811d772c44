/*
 * Shows clinch progress in the tutorial UI: each reported count turns the progress line on and
 * fills a localized format with that count and the fixed value 5.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Evdebex.StringTable;

public class ClinchTutorialFlow : TutorialBase
{
	/// <summary>
	/// 현재 클린치 방어 횟수. 
	/// </summary>
	/// <param name="count"></param>
	public void OnCurrentClinchCount( int count )
	{
		TutorialUI.instance.ProgressInfoActive(true);
		TutorialUI.instance.ProgressInfo( StringTable.Instance.Format( "Tutorial_Guide_016_MS_001", count, 5) );
	}
}
