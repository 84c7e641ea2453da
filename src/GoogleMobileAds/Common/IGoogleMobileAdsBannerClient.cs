namespace GoogleMobileAds.Common
{
	/// <summary>
	/// IGoogleMobileAdsBannerClient provides an abstraction for the Google Mobile Ads native banner SDK.
	/// </summary>
	/// <remarks>
	/// Registers a IAdListener instance to handle all banner callback events.
	/// </remarks>
	internal interface IGoogleMobileAdsBannerClient
	{
		/// <summary>
		/// Create a banner view with adunit id, ad size, position and register the listener.
		/// </summary>
		/// <param name="adUnitId">The Ad unit ID.</param>
		/// <param name="adSize">Ad size.</param>
		/// <param name="position">Ad position.</param>
		void CreateBannerView(string adUnitId, GoogleMobileAds.Api.AdSize adSize, GoogleMobileAds.Api.AdPosition position);
		
		/// <summary>
		/// Loads a new ad with specified request information.
		/// </summary>
		/// <param name="request">The details of an ad request.</param>
		void LoadAd(GoogleMobileAds.Api.AdRequest request);
		
		/// <summary>
		/// Shows the banner view.
		/// </summary>
		void ShowBannerView();
		
		/// <summary>
		/// Hides the banner view.
		/// </summary>
		void HideBannerView();
		
		/// <summary>
		/// Destroys previously allocated native banner view(if any).
		/// </summary>
		void DestroyBannerView();
	}
}
