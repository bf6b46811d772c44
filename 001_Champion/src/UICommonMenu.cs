/*
 * Runs the slide-out common menu. Each open or close restarts a DOTween tween named ON or OFF on
 * one target. Opening also shows extra objects and community buttons and refreshes player info,
 * shield state, gold bonus, rolling shop images and the notice mark. After an open, UpdateTime
 * runs every second to count the shield down; the no-shield case cancels it. The animating flag
 * makes OnClickMenu ignore clicks until OnEnterComplete or OnLeaveComplete clears it. The
 * remaining methods are button handlers for profile, defense record, notices, support and
 * community links.
 */
using Champion;
using Champion.Game;
using Champion.SceneManagement;
using Champion.UI;
using Evdebex.StringTable;
using Evdebex.Xml;
using Evdebex.Shop;
using TelteRex.Util;
using DG.Tweening;
using NorveVan;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICommonMenu : MonoBehaviour
{
	#region Variables
	[SerializeField] private UILabel goldBonus;
	[SerializeField] private Transform sceneButtonRoot;
	[SerializeField] private GameObject[] activeTargets;
	[SerializeField] private UIButton openButton; 
	[SerializeField] private UIButton homeButton;
	[SerializeField] private GameObject GoldBonusTime;
    
	[Header("[user Info]")]
	[SerializeField] private UITexture socialTexture;
	[SerializeField] private UILabelHelper userName;
	[SerializeField] private UILabelHelper userLv;
	[SerializeField] private UILabelHelper userOverLv;
	[SerializeField] private UITexture lvMark;
	[SerializeField] private UISlider expSlider;
	[SerializeField] private UILabel expLabel;
	[SerializeField] private UISprite _flag;

	[Header("[protect UI]")]
	[SerializeField] private UISprite goldSprite;
	[SerializeField] private UISprite superSprite;
	[SerializeField] private UISprite noneSprite;
	[SerializeField] private UILabel protectTitle;
	[SerializeField] private UILabelHelper protectTime;
	[SerializeField] private UISprite protectSprite;
	
	[Header("[Tweening]")]
	[SerializeField] private GameObject tweenTarget;

	[Header("[Tutorial]")]
	[SerializeField] private AddTutorialCustomUI01 _tutorial01;
	[SerializeField] private AddTutorialCustomUI02 _tutorial02;
	[SerializeField] private AddTutorialCustomUIBack _tutorial03;

	[SerializeField] private Champion.UI.UIRollingImage rolling;
	[SerializeField] private Champion.UI.UICustomButton _alramButton;
	[SerializeField] private GameObject _alramNewMark;

	/// <summary>
	/// Set at the start of an open or close, not when the tween finishes.
	/// </summary>
	public bool isOpened { get; private set; }
	public bool isEnabled
	{
		get { return openButton != null ? openButton.isEnabled : false; }
		set { if (openButton != null) openButton.isEnabled = value; }
	}
	public bool isHomeButtonEnabled
	{
		get { return homeButton != null ? homeButton.isEnabled : false; }
		set { if (homeButton != null) homeButton.isEnabled = value; }
	}

	/// <summary>
	/// True while an animated toggle is in progress; it is cleared only by the completion handlers.
	/// </summary>
	private bool animating;

	private ProtectType protectType;

	private enum ProtectType
	{
		none = 0,
		gold = 1,
		super = 2,
	}
	#endregion //Variables

	#region Functions	
	/// <summary>
	/// Fallback rolling image, used when no live offer is left.
	/// </summary>
	private readonly string SHOP_DEFAULT_IMAGE = "Atlases/shop/Crm/SC_main_shop";

	#region Init
	void OnDestroy()
	{
		ProfilePictureService.actRefreshProfile -= SetThumbnail;
	}
	
	/// <summary>
	/// Subscribes to profile refreshes, which OnDestroy undoes, and starts closed with the extra
	/// objects and community buttons hidden.
	/// </summary>
	void Awake()
	{
		ProfilePictureService.actRefreshProfile += SetThumbnail;
		SetThumbnail(MonoSingleton<PCDataManager>.instance.ThumbnailUrl);
		SetActiveTargets(false);
		SetActiveCommunityButtons(false);
		_tutorial01.Init();
		_tutorial02.Init();
		_tutorial03.Init();
	}

	/// <summary>
	/// Called every second by InvokeRepeating. A negative remaining time means the shield ended, so
	/// the shield state is re-read, which may switch its type or stop the timer.
	/// </summary>
	private void UpdateTime()
	{
		TimeSpan remainTime = GetRemainTime();
		if ( remainTime.TotalSeconds < 0 )
		{
			RefreshProtect();
		}
		else
		{
			SetProtectTime( remainTime );
		}
	}

	/// <summary>
	/// Gives zero when no shield is active.
	/// </summary>
	private TimeSpan GetRemainTime()
	{
		TimeSpan remainTime;
		if ( protectType == ProtectType.gold )
		{
			remainTime = MonoSingleton<PCDataManager>.instance.GoldProtectRemainTime;
		}
		else if ( protectType == ProtectType.super )
		{
			remainTime = MonoSingleton<PCDataManager>.instance.SuperProtectRemainTime;
		}
		else
		{
			remainTime = TimeSpan.Zero;
		}
		return remainTime;
	}

    #endregion //Init

	#region Set information
	private void SetThumbnail(string url  )
	{
		this.SetThumbnailImage( socialTexture, url );
	}

	public void OnClickMyProfileMode()
	{
		UIPanelManager.ShowMyProfilePanel();
	}
	#endregion //Set information

	public void OnClickMenu()
	{
		// The tutorial step is set before the animating check, so it is set even on an ignored
		// click.
		OutGameTutorialManager tutorialManager = MonoSingleton<OutGameTutorialManager>.instance;
		if ( tutorialManager != null && tutorialManager.use)
			tutorialManager.curtom01Index = 1;
		
		if ( animating ) return;

		// Notification icons are reset and refreshed only before opening, not when closing.
		if ( isOpened != true )
		{
			Champion.UI.UINotificationIcon.ResetAll();
			Champion.UI.UINotificationIcon.RefreshAll();
		}

		OpenCommoneMenu( !isOpened, true );
	}

	private void RefreshUserInfo()
	{
		const int maxLv = 100;
		
		userName.DoRefresh( MonoSingleton<PCDataManager>.instance.userName );

		int level = MonoSingleton<PCDataManager>.instance.level;

		// Hidden first, so levels up to maxLv show only the plain level label.
		userOverLv.gameObject.SetActive(false);

		if ( level <= maxLv )
		{
			userLv.DoRefresh( level );
			lvMark.gameObject.SetActive(false);
		}
		else
		{
			userOverLv.gameObject.SetActive(true);
			userLv.DoRefresh(string.Empty);
			lvMark.gameObject.SetActive(true);

			string LvTexUrl = string.Empty;

			// Examples: level 150 gives Level1 and 50, and level 201 gives Level2 and 1. Level 200
			// gives Level1 and 100, because an exact multiple shows as the top of the previous
			// hundred.
			int curLv = level % maxLv;
			if (curLv == 1)
			{
				LvTexUrl = string.Format("Level{0}", level / maxLv );
				userOverLv.DoRefresh(curLv);
			}
			else if (curLv == 0)
			{
				LvTexUrl = string.Format("Level{0}", level / maxLv - 1);
				userOverLv.DoRefresh(maxLv);
			}
			else
			{
				LvTexUrl = string.Format("Level{0}", level / maxLv);
				userOverLv.DoRefresh(curLv);
			}

			lvMark.SetTexture(LvTexUrl);
		}	

		// The level is narrowed to short for the experience display.
		short level_ = (short)MonoSingleton<PCDataManager>.instance.level;
		long experience = MonoSingleton<PCDataManager>.instance.experience;
		UIProfilePanel.SetBoxerLevelInfo(level_, experience, expSlider, expLabel);
		
		_flag.SetFlagImage( MonoSingleton<PCDataManager>.instance.Country );
	}

	private void RefreshProtect()
	{
		bool isGoldProtectUsed = MonoSingleton<PCDataManager>.instance.IsGoldProtect;
		bool isSuperProtectUsed = MonoSingleton<PCDataManager>.instance.IsSuperProtect;

		// The super shield wins whenever it is active, whatever the gold state.
		if (isSuperProtectUsed || (isGoldProtectUsed && isSuperProtectUsed))
		{
			SetProtect("PermanentMenu_SuperShield_Used", superSprite, ProtectType.super );
		}
		else if (isGoldProtectUsed)
		{
			SetProtect("PermanentMenu_GoldShield_Used", goldSprite, ProtectType.gold );
		}
		else
		{
			// With no shield, the per-second countdown is stopped.
			CancelInvoke("UpdateTime");
			SetProtect("PermanentMenu_Shield_None", noneSprite, ProtectType.none );
		}
	}

	private void RefreshProfileImage()
	{
	    // Reloads the thumbnail only while the default picture is still shown and a URL exists, so
	    // an already loaded picture is not fetched again.
	    if (socialTexture.mainTexture == MonoSingleton<Constants>.instance.defaultThumbnail && string.IsNullOrEmpty(
	            MonoSingleton<PCDataManager>.instance.ThumbnailUrl) == false)
	    {
	        this.SetThumbnailImage(socialTexture, MonoSingleton<PCDataManager>.instance.ThumbnailUrl);
	    }
	}
    

	private void SetProtect(string title, UISprite sprite, ProtectType type)
	{
		protectTitle.text = BaseTable<LangId,Dictionary<string,string>,StringContainer,StringTable>.Instance.GetItem(title);
		// The display sprite copies the atlas and name from the template; a null template leaves
		// the previous image.
		if ( sprite != null )
		{
			protectSprite.atlas = sprite.atlas;
			protectSprite.spriteName = sprite.spriteName;
		}

		// The type must be set before GetRemainTime runs, because it picks the remaining time by
		// type.
		protectType = type;
		SetProtectTime( GetRemainTime() );
	}

	private void SetProtectTime(TimeSpan remainTime)
	{
		if ( protectType == ProtectType.none )
		{
			protectTime.DoRefresh(string.Empty);
		}
		else
		{
			protectTime.DoRefresh( remainTime.ToString(2) );
		}
	}

	private void RefreshGoldBonus()
	{
		if ( goldBonus == null )
		{
			return;
		}
		
		TimeSpan GoldEff = MonoSingleton<PCDataManager>.instance.ExtraIncomeRemainTime;	
		// A next income time of DateTime.MaxValue shows the error text and leaves the time object
		// as it was.
		if ( MonoSingleton<PCDataManager>.instance.NextExtraIncomeTime == DateTime.MaxValue )
		{
			goldBonus.text = BaseTable<LangId,Dictionary<string,string>,StringContainer,StringTable>.Instance.GetItem("[ERROR]");
		}
		else
		{

			// A bonus with no time left hides the time object.
			if ( GoldEff.TotalSeconds <= 0 )
			{
				GoldBonusTime.SetActive( false );
			}
			else
			{
				string time = GoldEff.GetShieldRemainTimeString( "Scene_Main_ExtraIncome_RemainTime");
				goldBonus.text = time;

				GoldBonusTime.SetActive( true );	
			}				
		}
	}
	#endregion

	#region Animate
	private void OpenCommoneMenu( bool open, bool animate )
	{		
		// A request that matches the current state returns here, so it leaves animating untouched.
		if ( open == isOpened )
		{
			return;
		}

		isOpened = open;
		animating = animate;

		if ( open )
		{
			// Starts the one-second shield countdown at once.
			InvokeRepeating( "UpdateTime", 0f, 1f );
			CreateCRMRollingImage();
			RefreshProtect();
			RefreshGoldBonus();
			RefreshUserInfo();
			RefreshProfileImage();
			SetActiveTargets(true);
			SetActiveCommunityButtons(true);
			
			// The notice button is enabled only when notices exist.
			_alramButton.isEnabled = NorveVanHelper.HasNotice;
			UpdateNoticeNewIcon();
			
			MonoSingleton<OutGameTutorialManager>.instance.PlayIndicator();
		}

		// The open and home buttons stay hidden while the menu is open.
		openButton.gameObject.SetActive(!open);
		homeButton.gameObject.SetActive(!open);

		string tween = open ? "ON" : "OFF";
		DOTween.Restart(tweenTarget, tween, true);
		// Without animation the tween jumps to its end state; animating was already set false
		// above.
		if ( animate == false )
		{
			DOTween.Complete(tweenTarget, true);
		}
	}
	
	/// <summary>
	/// Closes at once without animation, and animating is left false.
	/// </summary>
	public void Close()
	{
		OpenCommoneMenu(false, false );
	}

	#endregion
	#region CRM
	private void CreateCRMRollingImage()
	{
		// Counts entries that yield no image. When this count equals the list size, nothing live
		// remains and the default image is used.
		int finishCnt = 0;
		var rollinglist = new List<string>();

		var DbList = MonoSingleton<PCDataManager>.instance.crmList;
		if (DbList != null)
		{
			foreach (var oneData in DbList)
			{
				TimeSpan Remain = oneData.expired_date - CommonUtil.UTCNow;

				//구매했거나 만료되었음
				if (oneData.buy || Remain < TimeSpan.Zero)
				{
					finishCnt++;
					continue;
				}

				CRMProductData crmdata = BaseTable<int, CRMProductData, CRMProductContainer, CRMProductTable>.Instance.GetCRMData(oneData.crm_id);
				// An entry whose offer id has no table row also counts as finished.
				if ( crmdata == null )
				{
					finishCnt++;
					continue;
				}
				rollinglist.Add(crmdata.Rollupimage);							
			}
		}
		
		// For example, three entries with two bought and one lacking table data give finishCnt 3,
		// so only the default image is shown.
		if ( DbList == null
		     	|| DbList.Count == 0
		     	|| DbList.Count == finishCnt )
		{
			rollinglist.Add(SHOP_DEFAULT_IMAGE );
		}

		if ( rolling != null )
		{
			rolling.Create( rollinglist, true);		
		}
	}

	private void SetActiveTargets(bool show)
	{
		if ( activeTargets == null || activeTargets.Length == 0 )
		{
			return;
		}
		
		for( int i = 0;i < activeTargets.Length; ++i )
		{
			GameObject target = activeTargets[i];
			// Empty slots in the array are skipped.
			if ( target == null ) continue;

			target.SetActive(show);
		}
	}
	#endregion //CRM

	public void OnEnterComplete()
	{
		animating = false;
	}

	/// <summary>
	/// The extra objects are hidden only after the close finishes, so they stay visible during the
	/// slide-out.
	/// </summary>
	public void OnLeaveComplete()
	{
		SetActiveTargets(false);
		SetActiveCommunityButtons(false);
		animating = false;
	}
	
	#region DefenseRecord
	public void OnDefenseRecord()
	{
		var intent = new Intent();
		MonoSingleton<UIPopupManager>.instance.ShowPopup(new PopupInfo("DefenseRecordPopup", intent, true));
	}
	#endregion

	#region Notice
	public void OnNotice()
	{
		var platform = MonoSingleton<PCDataManager>.instance.platform;
		var uid = MonoSingleton<PCDataManager>.instance.UID;
		var memberIdx = MonoSingleton<PCDataManager>.instance.MEMBER_IDX;
		var noticeUrl = NorveVanHelper.GetNoticeViewUrl(platform, uid, memberIdx, false);
		
		UIPopupUtil.ShowWebviewPopup(noticeUrl);

		// Marks the notice list as opened before the refresh, so the new mark reflects the visit.
		NorveVanHelper.OnOpenNoticeList();
		UpdateNoticeNewIcon();
	}

	private void UpdateNoticeNewIcon()
	{
		if ( _alramNewMark != null )
		{
			_alramNewMark.SetActive(NorveVanHelper.HasNewNotice);		
		}
	}
	#endregion //Notice

	#region CS
	public void OnClickSupport()
	{
		var uid = MonoSingleton<PCDataManager>.instance.UID;
		var csUrl = NorveVanClient.GetCsUrl(uid, MonoSingleton<PCDataManager>.instance.userName);
		Application.OpenURL(csUrl);
	}
	#endregion //CS

	#region Community
	[Header("[Community]")]
	[SerializeField] private UICustomButton[] communitysButtons;
	public void OnClickCommunityButton( UICustomButton button)
	{
		// The button's GameObject name is the lookup key: a button named Forum reads Forum_URL
		// from the string table, and the same name is logged.
		string sActionName = button.gameObject.name;
		string sUrl = BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(string.Format("{0}_URL", sActionName));
		OnCommunityOpen( sUrl );
		CommunityButton_LogEvent( sActionName );
	}
	public void OnCommunityOpen( string url )
	{
		Application.OpenURL( url );
	}

	private void SetActiveCommunityButtons( bool show )
	{
		for ( int i = 0; i < communitysButtons.Length; ++i )
		{
			UICustomButton button = communitysButtons[i];
			// Only buttons whose state differs are touched; when showing, a button is enabled only
			// if its click string is set.
			if ( button.gameObject.activeSelf != show )
			{
				button.gameObject.SetActive( CheckCommunityButtons( i + 1, show ) );
			}
		}
	}

	private bool CheckCommunityButtons( int nButtonIndex, bool show )
	{
		if ( show == false )
		{
			return false;
		}
		// The button index starts at 1, so the first button reads COMMUNITY_BTN01_CLICK; a missing
		// or empty entry keeps that button hidden.
		string sClick = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(string.Format("COMMUNITY_BTN0{0}_CLICK", nButtonIndex));
		return string.IsNullOrEmpty( sClick ) == false;
	}

	private void CommunityButton_LogEvent( string sActionName )
	{
		var constantTable = (BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>)BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Instance;
		int limitLevel = (int)constantTable.Get( Evdebex.Constants.ConstantsType.CommunityLogLimitLevel );
		// Only players at or below the configured level limit are logged.
		if ( MonoSingleton<PCDataManager>.instance.level > limitLevel )
		{
			return;
		}

		string language = EnumUtil<LangId>.Instance.GetEnumString( StringTable.Language ).ToUpper();
		// Language names longer than three characters drop their first three; for example, a
		// five-character name keeps its last two, upper-cased.
		string langCode = language.Length > 3 ? language.Substring(3) : language;
		LogManager.instance.UserAction( sActionName, new string[] { langCode } );
	}
	#endregion //Community
}
