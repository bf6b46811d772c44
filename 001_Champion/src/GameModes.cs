/*
 * Defines four GameMode subclasses, each passing its GameType to the base constructor and
 * overriding pausable and the player or enemy visibility flags. SelectMatchMode initializes on
 * entry, refreshes the current panel, clears the searched match data and may queue a stamp popup.
 * ShopMode picks a tutorial upgrade target before entering, shows or hides the player by shop tab,
 * and on leave resets idle, effects and sequences before the base leave runs. ShopSelectMode and
 * TrainingMode initialize on entry and, after the base leave, either despawn the "Etc" pool or
 * close the open popup.
 */
using UnityEngine;
using TelteRex;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Stat;
using System.Collections.Generic;


public class SelectMatchMode : GameMode
{
	public	SelectMatchMode() : base( GameType.SelectMatchMode ) {}

	public override bool pausable{ get {return true;}}

	public override void OnEnterMode()
	{
		base.OnEnterMode();
		
		Initialization();
		MonoSingleton<UIPanelManager>.instance.RefreshCurPanel();

		if( MonoSingleton<GameManager>.available == true )
		{
			// Guarded by available so the reset is skipped when no GameManager instance exists.
			MonoSingleton<GameManager>.instance.searchedData = null;
		}

		ShowStampPopup();
	}

	/// <summary>
	/// Does nothing during the tutorial; otherwise, when the stamp check allows, the popup is
	/// queued as a serial task with StampPopup priority and an immediate trigger instead of being
	/// opened directly.
	/// </summary>
	void ShowStampPopup()
	{
		if( MonoSingleton<TutorialManager>.instance.isTutorial )
		{
			return;
		}

		if( IxbenixsStamp.Instance.IsStampPopup() == true )
		{	
			PopupTask popupTask = new PopupTask( new ImmediateTrigger(), SerialTaskPriority.StampPopup, new PopupInfo( "UIStampPopup" ) );
			MonoSingleton<SerialTaskManager>.instance.AddSerialTask( popupTask );
		}
	}
}


public class ShopMode : GameMode
{
	protected float playerHorizontalY;
	protected Vector3 playerPositionInit = Vector3.zero;
	protected Quaternion playerRotationInit = Quaternion.identity;

	
	public ShopMode() : base( GameType.ShowGloveShop )
	{
		
	}
	
	public override bool pausable{ get {return true;}}
	/// <summary>
	/// The player is visible on every shop tab except tab index 2.
	/// </summary>
	public override bool isShowPlayer{ get {return UIGloveShopTap.lastTab != 2;} }
	public override bool isShowEnemy
	{ 
		get 
		{
			return false;
		} 
	}
	
	/// <summary>
	/// In the tutorial, scans the gear items for the highest level and passes its id and display
	/// name to the tutorial FSM. A tie keeps the first one found, because replacement needs a
	/// strictly greater level; levels 3, 5, 5 select the first level-5 item. Idle_Start plays in
	/// every case.
	/// </summary>
	public override void PreProcessor()
	{
		if (TutorialManager.Use && MonoSingleton<TutorialManager>.instance.isTutorial)
		{
			       List<GameItem> mine = MaldivesInventory.GetItems( Evdebex.GameItem.GameItemCategory.GEAR_ITEM );
                        GearItem gear1 = null;
                        foreach( GameItem gem in mine)
                        {
                            GearItem gear2 = gem as GearItem;
                            if( gear2 == null)
                                continue;

                            // The first gear item seeds the search, and the comparison below then
                            // leaves it unchanged.
                            if( gear1 == null)
                                gear1 = gear2;

                             if( gear1.level < gear2.level)
                                gear1 = gear2;
                 
                        }
                         MonoSingleton<TutorialManager>.instance.SetFSMInt("UpgradeGloveID", gear1.id);
		      MonoSingleton<TutorialManager>.instance.SetFSMString("UpgradeGlove", UIGloveShopListItem.GetNameFromItem(gear1));
		}
		
		GameManager.player.Idle("Idle_Start");
	}
	
	public override void Initialization()
	{
		base.Initialization();
		
		// Runs only while the glove shop tab panel is active; GLOVE and SPORTS_WEAR show the
		// player, CHAR_INFO hides it, and any other tab leaves it as it was.
		if (MonoSingleton<UIPanelManager>.instance.IsPanelActive(ShopTap.Panel.GloveShopTabPanel.ToString()))
		{			
			switch (UIGloveShopTap.lastTab)
			{
			case (int)ShopTap.Tap.GLOVE:
			case (int)ShopTap.Tap.SPORTS_WEAR:
				GameManager.player.cachedGameObject.SetActive(true);
				break;

			case (int)ShopTap.Tap.CHAR_INFO:
				GameManager.player.cachedGameObject.SetActive(false);
				break;
			}
		}
	}
	
	/// <summary>
	/// Restores the default idle and clears effects and sequences before the base leave.
	/// </summary>
	public override void OnLeaveMode()
	{
		GameManager.player.Idle( GameManager.player.defaultIdleAnimName );
		EffectObject.DespawnAll();
		MonoSingleton<SequenceManager>.instance.Stop();
		
		base.OnLeaveMode();
	}
}

public class ShopSelectMode : GameMode
{
    private byte[] PreviewCostumes = null;


	public ShopSelectMode() : base( GameType.ShopSelect ) {}
	
	public override bool pausable{ get {return true;}}
	
	public override bool isShowPlayer{ get {return false;} }
	
	public override void OnEnterMode()
	{
		base.OnEnterMode();
	
		Initialization();
	}
	
	public override void OnLeaveMode()
	{
		base.OnLeaveMode();
		
		// Pooled objects in the "Etc" group are despawned only after the base leave has run.
		PoolExtension.DespawnAll( "Etc" );
	}
}
public class TrainingMode : GameMode
{
	
	public	TrainingMode() : base( GameType.Training ) {}
	
	public override bool isShowPlayer{ get {return false;} }
	
	public override bool pausable { get { return true; } }
	
	
	public override void OnEnterMode()
	{
		base.OnEnterMode();
		
		Initialization();
	}
	
	public override void OnLeaveMode()
	{
		base.OnLeaveMode();
		
		// Closes the popup after the base leave has run.
		UIPopupManager.instance.ClosePopup();		
	}
}
