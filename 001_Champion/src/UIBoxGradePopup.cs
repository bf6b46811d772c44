/*
 * Popup shown when the player's trophy box grade changes. OnCreate registers the OK callback and
 * looks up the box tier for the player's current division score; only when a tier is found does it
 * fill the UI. An intent "CASE" below zero selects the downgrade title, background and sound, and
 * any other value selects the upgrade ones. Closing the popup calls the OK callback.
 */
using System.Collections.Generic;
using Champion.UI;
using Evdebex;
using Evdebex.DivisionLeague;
using Evdebex.MatchRound;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class UIBoxGradePopup : UIPopupActivity {

	[SerializeField]
    private UITexture TierImage;	
    	
    [SerializeField]
    private UISprite goldSprite;

  	[SerializeField]
    private UILabelHelper goldLabel;
  	
  	[SerializeField]
    private UISprite infoSprite_1;
  	
  	[SerializeField]
    private UILabelHelper infoLabel_1;
  	
 	[SerializeField]
    private UISprite infoSprite_2;
  	
  	[SerializeField]
    private UILabelHelper infoLabel_2;
  	
  	[SerializeField]
    private UILabel titleLabel;
  	
  	[SerializeField]
    private UILabel trophyLabel;
  	
  	[SerializeField]
    private GameObject upBack;
    
    [SerializeField]
    private string downGradeAudioName;
    
    [SerializeField]
    private string upGradeAudioName;
    
    [SerializeField]
    private UIPlayAudioToolkit audioTool;
    
    bool _tutorial;


    public override void OnCreate(Intent it)
    {
        SetOnOK(it);

        DivisionRanking ranking = MonoSingleton<DivisionLeagueManager>.instance.curRanking;
        TierData boxData = null;
        if (ranking != null && ranking.Count > 0)
        {
        	// The lookup is skipped when there is no ranking or the ranking is empty. boxData then
        	// stays null and SetUI is never called. The score is cast to int for the lookup.
        	boxData = BaseTable<int, TierData, TierContainer, TierTable>.Instance.GetBoxData((int)ranking.MyData.SCORE, 0);
        }
        
        if (boxData != null)
            SetUI(boxData, it);

        _tutorial = false;
	}
	
	private void SetUI(TierData data, Intent it)
	{
		// The unboxing cast requires an int stored under "CASE". Any negative value, such as -1,
		// counts as a downgrade, and zero or above counts as an upgrade.
		int openCase = (int)it["CASE"];
		if (openCase < 0)
		{
			titleLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Event_TrophyBoxUpDown_DownTitle");
	 		upBack.SetActive(false);
	 		audioTool.audioName = downGradeAudioName;
	 	}
	 	else
	 	{
	 		titleLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Event_TrophyBoxUpDown_UpTitle");
	 		upBack.SetActive(true);
	 		audioTool.audioName = upGradeAudioName;
	 	}
	 	
        // The trophy threshold comes from TimeBox, not from the box tier passed in; a TierTrophy
        // of 300 shows "300+".
        TierData tData = TimeBox.GetTierData();
        trophyLabel.text = tData.TierTrophy.ToString() + "+";
        
        TierImage.SetTexture(MonoSingleton<DivisionLeagueManager>.instance.myTierImage);
        // Each of the three reward rows takes its sprite name and its string-table key from the
        // matching numbered fields of the box tier data.
        goldSprite.spriteName = data.RewardGuideImage_1;
        goldLabel.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(data.RewardGuideText_1));

        infoSprite_1.spriteName = data.RewardGuideImage_2;
        infoLabel_1.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(data.RewardGuideText_2));

        infoSprite_2.spriteName = data.RewardGuideImage_3;
        infoLabel_2.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(data.RewardGuideText_3));
    }

    public override void OnClose()
    {
        OnOK();

        if (!_tutorial)
        {
            _tutorial = true;
        }
    }

    private string getGuideString(string param1, string param2)
    {
        string ret = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(param1);
        return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(param2, ret);
    }
}
