/*
 * League-select mode that hides the player and allows pausing. Initialization refreshes the
 * current panel and turns the player's GameObject back on while UserProfilePanel is active.
 */
using TelteRex;

public class LeagueSelectMode : GameMode
{
	public LeagueSelectMode() : base(GameType.LeagueSelect)
	{

	}

	public override bool pausable
	{
		get
		{
			return true;
		}
	}

	public override bool isShowPlayer
	{
		get
		{
			return false;
		}
	}

	public override void Initialization()
	{
		base.Initialization();
		UIPanelManager.instance.RefreshCurPanel();

        if (UIPanelManager.instance.IsPanelActive("UserProfilePanel") && GameManager.available && GameManager.player != null)
            GameManager.player.cachedGameObject.SetActive(true);
    }

	public override void OnEnterMode()
	{
		base.OnEnterMode();
        this.Initialization();
    }
}
