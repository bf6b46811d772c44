/*
 * Nine storytelling transform kinds, numbered 0 to 8 from LEFT.
 */
namespace Evdebex.Storytelling
{
	public enum StorytellingTransformType
	{
		LEFT,
		RIGHT,
		LEFTOUT,
		RIGHTOUT,
		eINSERT_ILLUST_LEFT,
		Exit,
		FadeOutThenMove,
		eINSERT_ILLUST_RIGHT,
		eSHOW_NPC_LEFT,
	}
}
