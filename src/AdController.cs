using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Loads a rewarded video and a banner through the ad plug-in; a shown video raises OnRewarded
/// and the next one is loaded.
/// </summary>
public class AdController : MonoBehaviour
{
	public static AdController Instance;

	public static event Action<Reward> OnRewarded;
	public static event Action OnRewardedLoaded;

	public AdData RewardedVideo;
	public BannerData Banner;

	private RewardBasedVideoAd _video;
	private BannerView _banner;
	private bool _loadNext;

	void Awake()
	{
		Instance = this;
		_video = RewardBasedVideoAd.Instance;
		_video.OnAdLoaded += _onVideoLoaded;
		_video.OnAdRewarded += _onVideoRewarded;
		_video.OnAdClosed += _onVideoClosed;
		_video.LoadAd(RewardedVideo.Request.Build(), RewardedVideo.Id);

		_banner = new BannerView(Banner.Id, Banner.Size, Banner.Position);
		_banner.LoadAd(Banner.Request.Build());
	}

	void OnDestroy()
	{
		_video.OnAdLoaded -= _onVideoLoaded;
		_video.OnAdRewarded -= _onVideoRewarded;
		_video.OnAdClosed -= _onVideoClosed;
	}

	public bool CanShowRewarded
	{
		get { return _video.IsLoaded(); }
	}

	public void ShowRewardedVideo()
	{
		if (CanShowRewarded)
			_video.Show();
	}

	void _onVideoLoaded(object sender, EventArgs e)
	{
		if (OnRewardedLoaded != null)
			OnRewardedLoaded();
	}

	void _onVideoRewarded(object sender, Reward reward)
	{
		if (OnRewarded != null)
			OnRewarded(reward);
	}

	void _onVideoClosed(object sender, EventArgs e)
	{
		_loadNext = true;
	}

	/// <summary>
	/// The next video loads on the frame after the last one closed.
	/// </summary>
	void Update()
	{
		if (!_loadNext)
			return;
		_loadNext = false;
		_video.LoadAd(RewardedVideo.Request.Build(), RewardedVideo.Id);
	}
}
