/// <summary>
/// Fade direction, with Fade_Out as zero and therefore the default value.
/// </summary>
public enum FadeEffectType
{
	Fade_Out = 0,
	Fade_In  = 1,
}
