/*
 * Builds one reward row from a list-item prefab and fills its title: Create attaches the prefab
 * under a parent, wraps the RewardItem in a CommonReward and passes it to Init, which picks a
 * string-table text and hands it to SetLabelText.
 */
using UnityEngine;
using Evdebex.Stat;
using Evdebex.Rewards;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex;

public class RewardListItem : MonoBehaviour {

	[SerializeField]
	UILabelHelper title;
	
	/// <summary>
	/// An empty or null string hides the label instead of showing blank text.
	/// </summary>
	static void SetLabelText( UILabelHelper label, string str )
	{
		if ( null == label )
		{
			return;
		}
		
		bool bShow = ( !string.IsNullOrEmpty(str) );
		label.gameObject.SetActive( bShow );
		
		if ( bShow == false )
		{
			return;
		}
		
		label.Text = str;
	}

	/// <summary>
	/// Returns null when the prefab could not be attached, so callers must check.
	/// </summary>
	public static RewardListItem Create( Transform parentTRS, string prefabName, RewardItem item )
	{
		string prefab_path = Constants.instance.GetPrefabPath( eUISourceType.LISTITEM, prefabName );
		
		RewardListItem obj = GameObjectUtils.AttatchObject<RewardListItem>( parentTRS, prefab_path );
		if ( null == obj )
		{
			return null;
		}
		
		CommonReward commonReward = new CommonReward(item);
		
		obj.Init( commonReward );
		
		return obj;
	}
	
	public void Init( CommonReward reward )
	{
		string str;
		// Type "L" is a stat reward: ST_ALL uses one fixed text, any other stat is formatted with
		// its name and amount; every other type uses the reward text plus amount.
		if ( reward._rewardType == "L" )
		{
			if ( reward._rewardID == (int)StatType.ST_ALL )
			{
				str = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Event_CharacterLvUp_RewardGuide_TotalStat" );
			}
			
			else
			{
				string name = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetStatName( (StatType)reward._rewardID );
				
				str = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format( "Event_CharacterLvUp_RewardGuide_SingleStat",  name, reward._amount );
			}
		}
		
		else 
		{
			string rewardText = MarlboroExtension.GetRewardText(reward, null, false);
			
			str = BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.Format( "Event_CharacterLvUp_RewardGuide_RewardType", rewardText, reward._amount );
		}
		
		SetLabelText( title, str );
	}
}
