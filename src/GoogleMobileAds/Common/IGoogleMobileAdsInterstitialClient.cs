namespace GoogleMobileAds.Common
{
	/// <summary>
	/// IGoogleMobileAdsInterstitialClient provides an abstraction over the Google Mobile Ads native Interstitial SDK.
	/// </summary>
	/// <remarks>
	/// Registers a IAdLisener instance to handle all Interstitial callback events.
	/// </remarks>
	internal interface IGoogleMobileAdsInterstitialClient
	{
		/// <summary>
		/// Creates an Interstitial ad.
		/// </summary>
		/// <param name="adUnitId">Ad unit ID.</param> 
		void CreateInterstitialAd(string adUnitId);
		
		/// <summary>
		/// Loads a new ad with specified request information.
		/// </summary>
		/// <param name="request">The ad request to load.</param>
		void LoadAd(GoogleMobileAds.Api.AdRequest request);
		
		/// <summary>
		/// Determine whether an interstitial ad is loaded.
		/// </summary>
		/// <returns></returns>
		bool IsLoaded();
		
		/// <summary>
		/// Show the Interstitial ad.
		/// </summary>
		void ShowInterstitial();
		
		/// <summary>
		/// Destroy a previously allocated interstitial view(if any).
		/// </summary>
		void DestroyInterstitial();
	}
}
