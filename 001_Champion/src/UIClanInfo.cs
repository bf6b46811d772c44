/*
 * Fills a clan summary widget from the given values. The clan mark texture is loaded from under
 * Textures/, and the member count is shown against the maximum from GameCustomTable.
 */
using Champion.UI;
using Evdebex.Xml;
using Evdebex.GameCustomData;
using UnityEngine;

public class UIClanInfo : MonoBehaviour {

	// image
	public UITexture _clanPic;
	
	// Name
	public UILabelHelper _clanName;
	public UILabelHelper _autoJoin;// 미사용 UI
	
	// Member
	public UILabelHelper _memberCount;

	// Notice
	public UILabelHelper _notice;

	// Score
	public UILabelHelper _score;
	
	// Rank
	public UILabelHelper _rank;

	private readonly string ClanMarkPath = "Textures/"; 

	public void SetClanInfo(string picName, string clanName
                        , int memberCount, string notice
                        , long score, long rank)
	{		
		int maxMemberCount = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount();
		
		_clanPic.SetTexture(ClanMarkPath +  picName);
		_clanName.DoRefresh(clanName);
		_memberCount.DoRefresh(memberCount, maxMemberCount);
		_notice.DoRefresh(notice);
		_score.DoRefresh(score);
		// A rank of 0 is shown as a dash instead of the number.
		if (rank == 0)
			_rank.DoRefresh("-");
		else
			_rank.DoRefresh(rank);
	}
}
