/*
 * Zero-based enums for ad placement, banner size and the internal native ad kind.
 */
namespace AudienceNetwork
{
	public enum AdPosition
	{
		CUSTOM = 0,
		TOP,
		BOTTOM,
	}

	public enum AdSize
	{
		BANNER_HEIGHT_50 = 0,
		BANNER_HEIGHT_90,
		RECTANGLE_HEIGHT_250,
	}

	internal enum NativeAdType
	{
		NativeAd = 0,
		NativeBannerAd,
	}
}
