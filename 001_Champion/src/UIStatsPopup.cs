/*
 * Fills a stats popup from string lists passed in the Intent under fixed keys. OnCreate sets the
 * title and hands each stat's list to SetLable, which maps entries onto a label array. It reads
 * the HP and recovery values by fixed index from the HP list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIStatsPopup : UIPopupActivity 
{
	[SerializeField] private UILabelHelper		labelTitle;

	[SerializeField] private UILabelHelper[] 	_Attack     = null;
	[SerializeField] private UILabelHelper[] 	_Speed      = null;
	[SerializeField] private UILabelHelper[] 	_Reflex     = null;
	[SerializeField] private UILabelHelper[] 	_Defence    = null;
	[SerializeField] private UILabelHelper[] 	_OppenentAttackSpeedDown  = null;
	[SerializeField] private UILabelHelper[] 	_OppenentCombinationSpeedDown   = null;

	[SerializeField] private UILabelHelper		_hp         = null;
	[SerializeField] private UILabelHelper		_hp_equip   = null;
	[SerializeField] private UILabelHelper      _hpTraining = null;


	[SerializeField] private UILabelHelper		_recovery             = null;
	[SerializeField] private UILabelHelper		_recovery_equip       = null;
	[SerializeField] private UILabelHelper      _recovery_Training    = null;

	[SerializeField] private UILabelHelper      _total      = null;

	#region Activity & Life cycles
	public override void OnCreate(Intent it)
	{
		var attarList     = it["ATTACK"]              as List<string>;
		var speedList     = it["SPEED"]               as List<string>;
		var reflexList    = it["REFLEX"]              as List<string>;
		var defenceList   = it["DEFENCE"]             as List<string>;
		var hpList        = it["HP"]                  as List<string>;
		var oppen_attak   = it["OPPENENT_ATTACKDOWN"] as List<string>;
		var oppen_combic  = it["OPPENENT_COMBINATIONDOWN"] as List<string>;

		var total		  = it["TOTAL"]               as string;

		var charname	  = it["CHAR_NAME"]			  as string;

		// Without a CHAR_NAME the title falls back to a fixed string id; otherwise the name is
		// passed to the label's refresh.
		if (string.IsNullOrEmpty(charname))
		{
			labelTitle.StringId = "Scene_GloProfile_InfoGuide_StatusTitle";
			labelTitle.DoRefresh();
		}
		else
		{
			labelTitle.DoRefresh(charname);
		}

		SetLable (_Attack   , attarList );
		SetLable (_Speed    , speedList );
		SetLable (_Reflex   , reflexList);
		SetLable (_Defence  , defenceList);
		SetLable (_OppenentAttackSpeedDown, oppen_attak);
		SetLable (_OppenentCombinationSpeedDown, oppen_combic);

		// The HP list interleaves HP and recovery: 0/1 base, 2/3 equipment, and 4-5 and 6-7
		// training pairs, so it needs at least eight entries.
		_hp        .DoRefresh (hpList[0] );
		_hp_equip  .DoRefresh (hpList[2] );
		_hpTraining.DoRefresh (hpList[4], hpList[5]);


		_recovery          .DoRefresh (hpList[1] );
		_recovery_equip    .DoRefresh (hpList[3] );
		_recovery_Training .DoRefresh (hpList[6], hpList[7]);

		_total			   .DoRefresh (total);
	}

	private void SetLable( UILabelHelper[] lable, List<string> list)
	{
		int j = 0;
		
		// Labels 0 to 5 take one entry each and every later label takes two, so an eight-label
		// array reads 6 + 2×2 = 10 entries from the list.
		for(int i = 0; i < lable.Length; i++)
		{
			if(i > 5)
			{
				// In two-value labels a first value of "0" is shown as empty.
				string s = list[j].Equals ("0") ? string.Empty : list[j];
				lable[i].DoRefresh (s, list[j + 1] );
				j += 2;
			}
			else
			{
				lable[i].DoRefresh ( list[j] );
				j++;
			}
		}
	}

	public override void OnClose()
	{

	}
	#endregion
}
