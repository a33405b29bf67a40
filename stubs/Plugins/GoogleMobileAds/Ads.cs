// Stand-in for the ad plug-in (the rest of GoogleMobileAds.Api; AdPosition lies in src/). There is
// no ad network: a request for a unit id loads at once, and a shown video plays as watched to its
// end, which earns its reward.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public enum Gender { Unknown, Male, Female }

	public class AdRequest
	{
		public const string TestDeviceSimulator = "SIMULATOR";
		public List<string> TestDevices = new List<string>(), Keywords = new List<string>();
		public Dictionary<string, string> Extras = new Dictionary<string, string>();
		public DateTime? Birthday;
		public Gender? Gender;

		public class Builder
		{
			readonly AdRequest _request = new AdRequest();
			public Builder SetBirthday(DateTime birthday) { _request.Birthday = birthday; return this; }
			public Builder SetGender(Gender gender) { _request.Gender = gender; return this; }
			public Builder AddTestDevice(string id) { _request.TestDevices.Add(id); return this; }
			public Builder AddKeyword(string keyword) { _request.Keywords.Add(keyword); return this; }
			public Builder AddExtra(string key, string value) { _request.Extras[key] = value; return this; }
			public AdRequest Build() { return _request; }
		}
	}

	public class AdSize
	{
		public int Width, Height;
		public AdSize(int width, int height) { Width = width; Height = height; }
		public static readonly AdSize Banner = new AdSize(320, 50);
		public static readonly AdSize IABBanner = new AdSize(468, 60);
		public static readonly AdSize Leaderboard = new AdSize(728, 90);
		public static readonly AdSize MediumRectangle = new AdSize(300, 250);
		public static readonly AdSize SmartBanner = new AdSize(-1, -2);
	}

	public class Reward : EventArgs
	{
		public string Type;
		public double Amount;
	}

	public class RewardBasedVideoAd
	{
		public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();
		public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
		public event EventHandler<Reward> OnAdRewarded;
		bool _loaded;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			// An empty or null unit id leaves the ad unloaded and raises no event, as this stub
			// has no failed-to-load event; the plug-in reports that case through OnAdFailedToLoad.
			_loaded = !string.IsNullOrEmpty(adUnitId);
			if (_loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}
		public bool IsLoaded() { return _loaded; }
		public void Show()
		{
			if (!_loaded) return;
			_loaded = false;
			// The reward is always type "reward" and amount 1; the plug-in passes the reward set
			// up for the ad unit.
			OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class BannerView
	{
		public bool IsShown;
		public BannerView(string adUnitId, AdSize size, AdPosition position) { }
		public void LoadAd(AdRequest request) { IsShown = true; }
	}
}
