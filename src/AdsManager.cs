using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class AdsManager : MonoBehaviour
{
	private static BannerView bannerView = null;
	private const string adUnitId_banner = "YOUR_BANNER_AD_UNIT_ID";
	private const string adUnitId_int = "YOUR_INTERSTITIAL_AD_UNIT_ID";

	public GameObject waitObj;

	public static bool interstitialPlaying;

	void Start()
	{
		admob_initBanner();
		admob_RequestInterstitial();
	}

	// [Ads]============================
	void admob_initBanner()
	{
		bannerView = new BannerView(adUnitId_banner, AdSize.Banner, AdPosition.Top);
		AdRequest request = new AdRequest.Builder().Build();
		bannerView.LoadAd(request);
	}

	public void admob_showBanner()
	{
		// Builds and loads the banner if it does not exist yet, so Show always has one.
		if (bannerView == null)
		{
			admob_initBanner();
		}
		bannerView.Show();
	}

	public void admob_hideBanner()
	{
		if (bannerView != null) bannerView.Hide();
	}
	// ================================

	// [Interstitial Ads] ==================================================

	private static InterstitialAd interstitial;

	private void admob_RequestInterstitial()
	{
		// Static, so one interstitial is loaded at a time; a shown one is replaced once it closes.
		if (interstitial == null)
		{
			interstitial = new InterstitialAd(adUnitId_int);
			// Create an empty ad request
			AdRequest request = new AdRequest.Builder().Build();

			// Load the interstitial with the request
			interstitial.LoadAd(request);

			// The handler is attached once per ad, together with it, so the close callback never
			// stacks up.
			interstitial.OnAdClosed += onInterstitialClose;
		}


	}

	void onInterstitialClose(System.Object s, EventArgs e)
	{
		interstitialPlaying = false;
		// An interstitial shows only once, so load a new one for the next game over.
		interstitial.Destroy();
		interstitial = null;
		admob_RequestInterstitial();
	}
	public void admob_showInterstitialAds()
	{
		if (interstitial == null) return;

		if (interstitial.IsLoaded())
		{
			interstitial.Show();
			// Cleared again only by the close callback, so it stays set for as long as the ad is
			// on screen.
			interstitialPlaying = true;
		}
		else
		{
			// Not loaded yet, so check again every half second until it is; this keeps retrying
			// with no limit while the ad stays unloaded.
			Invoke("admob_showInterstitialAds", .5f);
		}
	}

}
