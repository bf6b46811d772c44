/*
 * Knockout menu mode that takes its background unchanged from scene data.
 */
using Champion.SceneManagement;

public class KnockoutMode : GameMode
{
    public KnockoutMode() : base(GameType.KnockoutMode)
    {
    }

    public override string GetBackgroundName(GameSceneData scene)
    {
        return base.GetBackgroundName(scene);
    }
}
