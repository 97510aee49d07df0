// Stand-in for the Google Mobile Ads Unity SDK (GoogleMobileAds.Api): no network and no real ads.
// Every ad loads at once; a banner is on screen between Show and Hide, and a shown interstitial
// stays open until the user closes it (Close, the start's `close`), which raises OnAdClosed.
// An interstitial shows once: after Show it is no longer loaded.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class CustomNativeEventArgs : EventArgs
	{
	}

	public class BannerView
	{
		/// <summary>
		/// The banner on screen, or null.
		/// </summary>
		public static BannerView shown;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		public void LoadAd(AdRequest request)
		{
		}

		public void Show()
		{
			shown = this;
		}

		public void Hide()
		{
			if(shown == this)
				shown = null;
		}
	}

	public class InterstitialAd
	{
		/// <summary>
		/// The interstitial on screen, or null.
		/// </summary>
		public static InterstitialAd open;
		bool loaded;

		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
			loaded = true;
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			open = this;
			loaded = false;
		}

		public void Close()
		{
			open = null;
			if(OnAdClosed != null)
				OnAdClosed(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			loaded = false;
		}
	}
}
