namespace Evdebex.Storytelling
{
	public enum StorytellingTransformType
	{
		/// <summary>
		/// Codes 0 to 3.
		/// </summary>
		LEFT,
		RIGHT,
		LEFTOUT,
		RIGHTOUT
	}
}
