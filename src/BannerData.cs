/*
 * Adds a screen position and a size choice to the ad settings, and maps that choice to a Google
 * Mobile Ads AdSize.
 */
using UnityEngine;
using GoogleMobileAds.Api;

[System.Serializable]
public class BannerData : AdData
{
	[System.Serializable]
	public struct BannerSize
	{
		public enum SizeType
		{
			Custom,
			Banner,
			IABBanner,
			Leaderboard,
			MediumRectangle,
			SmartBanner
		}
		public SizeType Type;
		public Vector2 Size;
	}

	public AdPosition Position;
	public BannerSize SizeData;
	public AdSize Size
	{
		get
		{
			switch(SizeData.Type)
			{
				case BannerSize.SizeType.Banner:return AdSize.Banner;
				case BannerSize.SizeType.IABBanner:return AdSize.IABBanner;
				case BannerSize.SizeType.Leaderboard:return AdSize.Leaderboard;
				case BannerSize.SizeType.MediumRectangle:return AdSize.MediumRectangle;
				case BannerSize.SizeType.SmartBanner:return AdSize.SmartBanner;
				// Custom truncates the Size vector to whole numbers, e.g. (320.7, 50.2) gives
				// 320x50.
				case BannerSize.SizeType.Custom:return new AdSize((int)SizeData.Size.x, (int)SizeData.Size.y);
			}
			// Reached only for a Type value outside the enum's named members.
			return null;
		}
	}

	public BannerData()
	{

	}
}
