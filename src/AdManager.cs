/*
 * Puts banner, interstitial and rewarded-video ads behind static calls that all route to the one
 * AdManager instance stored by Awake; before Awake has run, each call does nothing or returns
 * false. Banners and interstitials come from Google Mobile Ads, and rewarded video comes from
 * Unity Ads. A caller's callback is kept in a static field until the ad's outcome is known. For
 * interstitials, the not-loaded, failed-to-load, closed and left-application paths each invoke
 * that callback and then clear it. The rewarded outcome arrives through HandleShowResult as a
 * bool.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

using GoogleMobileAds;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;

public class AdManager : MonoBehaviour {
	/// <summary>
	/// Called with no argument once an interstitial attempt is over, whether or not an ad was
	/// actually shown.
	/// </summary>
	public delegate void IntersitialResult();
	public delegate void RewardedResultAction(bool isRewarded);

	/// <summary>
	/// Set by Awake, so the last AdManager to wake replaces any earlier one.
	/// </summary>
	private static AdManager m_instance;
	/// <summary>
	/// The pending interstitial callback is set to null right after each invocation, so a later ad
	/// event does not call it a second time.
	/// </summary>
	public static IntersitialResult intersitialResultAction;

	public BannerView bannerView;
	public InterstitialAd interstitial;
	public RewardBasedVideoAd rewardBasedVideo;

	/// <summary>
	/// Assigned with = in showRewardedVideo, so each show replaces the previous handler instead of
	/// adding to it; it is never cleared after firing.
	/// </summary>
	private static event RewardedResultAction OnRewardedResultAction;


	private void Awake() {
		m_instance = this;
		// Keeps this instance, and the ads it holds, alive across scene loads.
		DontDestroyOnLoad(this.gameObject);
	}

	#region banner
	public static void showBanner() {
		Debug.Log("show banner");
		if(AdManager.m_instance == null) {
			return;
		}

		// A banner is requested only when none exists; it becomes visible later in HandleAdLoaded,
		// so repeated calls while one is loading or showing do nothing.
		if(m_instance.bannerView == null)  {
			m_instance.RequestBanner();
		}

	}

	public static void destroyBanner() {
		Debug.Log("destroy banner");
		if(AdManager.m_instance == null) {
			return;
		}

		if(m_instance.bannerView != null) {
			m_instance.bannerView.Destroy();
			// Nulling the field lets a later showBanner build a fresh view.
			m_instance.bannerView = null;
		}
	}
	#endregion

	#region interstitial
	public static void requestInterstitial() {
		if (AdManager.m_instance == null) {
			return;
		}

		m_instance.RequestInterstitial();
	}

	public static void showInterstitial(IntersitialResult _action) {
		if (AdManager.m_instance == null) {
			return;
		}

		// Stored before showing because it fires later from the closed or left-application
		// handlers, unless the ad turns out not to be ready.
		intersitialResultAction = _action;

		m_instance.ShowInterstitialClass();
	}
	#endregion

	#region AdDisplay

	public static bool isRewardedVideoAvailable() {
		if (AdManager.m_instance == null) {
			return false;
		}
		// Only the Unity Ads placement "rewardedVideo" is consulted; the rewardBasedVideo field
		// plays no part.
		return Advertisement.IsReady ("rewardedVideo");
	}

	public static void showRewardedVideo(RewardedResultAction _result) {
		if (AdManager.m_instance == null) {
			return;
		}

		if (Advertisement.IsReady("rewardedVideo")) {
			OnRewardedResultAction = _result;
			// The show result goes to HandleShowResult, which maps Finished to true and every
			// other outcome to false.
			var options = new ShowOptions { resultCallback = m_instance.HandleShowResult };
			Advertisement.Show("rewardedVideo", options);
		} else {
			// When no ad is ready, the caller gets false at once and the stored handler is left as
			// it was.
			_result( false );
		}
	}
	#endregion

	#region implementation
	public void RequestBanner() {
		string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
		// The view is stored before it loads, so showBanner does not create a second one while
		// this load is pending.
		this.bannerView = new BannerView (adUnitId, AdSize.Banner, AdPosition.TopLeft);


		// Register for ad events.
		this.bannerView.OnAdLoaded += this.HandleAdLoaded;
		this.bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
		this.bannerView.OnAdLoaded += this.HandleAdOpened;
		this.bannerView.OnAdClosed += this.HandleAdClosed;
		this.bannerView.OnAdLeavingApplication += this.HandleAdLeftApplication;

		// The load is asynchronous; its outcome arrives in HandleAdLoaded or HandleAdFailedToLoad.
		this.bannerView.LoadAd (this.createAdRequest ());

	}

	private void RequestInterstitial() {
		string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
		// Before a new interstitial is created, the current one is destroyed, even if it is still
		// loading.
		if(this.interstitial != null) {
			this.interstitial.Destroy();
		}
        this.interstitial = new InterstitialAd (adUnitId);
	
		this.interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
		this.interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
		this.interstitial.OnAdOpening += this.HandleInterstitialOpened;
		this.interstitial.OnAdClosed += this.HandleInterstitialClosed;
		this.interstitial.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;

		this.interstitial.LoadAd (this.createAdRequest ());
	}

	/// <summary>
	/// Banners and interstitials are requested with the same settings: test devices, a keyword,
	/// targeting fields and one extra.
	/// </summary>
	private AdRequest createAdRequest() {
		return new AdRequest.Builder()
			.AddTestDevice(AdRequest.TestDeviceSimulator)
			.AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
			.AddKeyword("game")
			.SetGender(Gender.Male)
			.SetBirthday(new DateTime(1985, 1, 1))
			.TagForChildDirectedTreatment(false)
			.AddExtra("color_bg", "9B30FF")
			.Build();
	}

	private void ShowInterstitialClass() {
		// With no interstitial yet, the caller is released at once and a load is started so that a
		// later call can show an ad.
		if(interstitial == null) {
			if(intersitialResultAction != null) {
				intersitialResultAction();
				intersitialResultAction = null;
			}
			RequestInterstitial();
			return;
		}


        // IsLoaded is false while the load is still pending or after it has failed.
        if (this.interstitial.IsLoaded())
        {
            ActivityIndicator.instance().show();
			this.interstitial.Show();
        } else {
			// If the ad is not loaded, the caller is released and the pending interstitial is
			// replaced by a new request.
			if(intersitialResultAction != null) {
				intersitialResultAction();
				intersitialResultAction = null;
			}
			print("Interstitial is not ready yet.");
			this.RequestInterstitial();
		}
	}

	public void HandleAdLoaded(object sender, EventArgs args) {
		MonoBehaviour.print("HandleAdLoaded event received.");
		// The banner becomes visible only once loading finishes.
		this.bannerView.Show ();
	}

	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		MonoBehaviour.print(
			"HandleFailedToReceiveAd event received with message: " + args.Message);

		// A failed banner is discarded, so the next showBanner call retries.
		if(bannerView != null) {
			bannerView.Destroy();
		}
		bannerView = null;
	}

	public void HandleAdOpened(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdOpened event received");
	}

	void HandleAdClosing(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdClosing event received");
	}

	public void HandleAdClosed(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdClosed event received");

		// Closing also discards the banner, so showing it again takes a new request.
		if(bannerView != null) {
			bannerView.Destroy();
		}
		bannerView = null;
	}

	public void HandleAdLeftApplication(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdLeftApplication event received");
	}


	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialLoaded event received.");
	}

	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		// A failed load frees any caller still waiting on showInterstitial.
		if(intersitialResultAction != null) {
			intersitialResultAction();
			intersitialResultAction = null;
		}
		MonoBehaviour.print(
			"HandleInterstitialFailedToLoad event received with message: " + args.Message);
	}

	public void HandleInterstitialOpened(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialOpened event received");
	}

	void HandleInterstitialClosing(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialClosing event received");
	}

	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		if(intersitialResultAction != null) {
			intersitialResultAction();
			intersitialResultAction = null;
		}
		MonoBehaviour.print("HandleInterstitialClosed event received");
		// Once the callback has fired, the next interstitial is requested so that one is loading
		// before the next show.
		RequestInterstitial();
	}

	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
		// Leaving the app through the ad releases the caller here, and the later close event then
		// finds the callback already null.
		if(intersitialResultAction != null) {
			intersitialResultAction();
			intersitialResultAction = null;
		}
		MonoBehaviour.print("HandleInterstitialLeftApplication event received");
	}

	public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleRewardBasedVideoLoaded event received.");
	}

	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		MonoBehaviour.print(
			"HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);

		if(OnRewardedResultAction != null) {
			OnRewardedResultAction(true);
		}
	}

	public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
	}

	public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
	}

	public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
	}

	public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		string type = args.Type;
		double amount = args.Amount;
		// The reward amount and type are only logged; the handler gets just true.
		MonoBehaviour.print(
			"HandleRewardBasedVideoRewarded event received for "
			+ amount.ToString() + " " + type);
		if(OnRewardedResultAction != null) {
			OnRewardedResultAction(true);
		}
	}

	public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
	}

	/// <summary>
	/// Finished reports true and Skipped or Failed report false; the handler stays assigned
	/// afterwards.
	/// </summary>
	public void HandleShowResult(ShowResult result) {
		switch (result) {
		case ShowResult.Finished:
			if(OnRewardedResultAction != null) {
				OnRewardedResultAction(true);
			}
			break;
		case ShowResult.Skipped:
			if(OnRewardedResultAction != null) {
				OnRewardedResultAction(false);
			}
			break;
		case ShowResult.Failed:
			if(OnRewardedResultAction != null) {
				OnRewardedResultAction(false);
			}
			break;
		}
	}
	#endregion
}
