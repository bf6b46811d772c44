/*
 * Hosts the glove tabs and opens the one that matches the current game mode: upgrade, combine or
 * limit upgrade. Any other mode leaves the default tab. On exit it applies the main glove to the
 * player again, so that changes made in the tabs take effect.
 */
using Evdebex;
using Evdebex.GameItem;

public class UIGloveTransPanel : UITabPanelActivity
{
    public override void OnEnter()
    {
        base.OnEnter();

        switch (MonoSingleton<GameManager>.instance.curGameMode.ModeId)
        {
            case GameType.GloveUpgrade:
                SetTab(0);
                break;
            case GameType.GloveCombine:
                SetTab(1);
                break;
            case GameType.GloveLimitUpgrade:
                SetTab(2);
                break;
        }
    }

    public override void OnExit()
    {
        GearItem glove = MonoSingleton<GameItemManager>.instance.GetMainGlove();
        if (glove != null)
            MonoSingleton<GameItemManager>.instance.ApplyGlove(GameManager.player, glove);

        base.OnExit();
    }
}
