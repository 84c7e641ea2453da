namespace GoogleMobileAds.Common
{
	/// <summary>
	/// A listener for Mobile Ads SDK events. 
	/// </summary> 
	internal interface IAdListener
	{
		/// <summary>
		/// Called when an ad is loaded
		/// </summary>
		void FireAdLoaded();
		
		/// <summary>
		/// When an ad is failed to load.
		/// </summary>
		/// <param name="message">Error message.</param>
		void FireAdFailedToLoad(string message);
		
		/// <summary>
		/// When an ad is opened.
		/// </summary>
		void FireAdOpened();
		
		/// <summary>
		///Called when an ad is about to close.
		/// </summary>
		void FireAdClosing();
		
		/// <summary>
		///Called after an ad is closed.
		/// </summary>
		void FireAdClosed();
		
		/// <summary>
		/// Called when the user is about to return to the application.
		/// </summary>
		void FireAdLeftApplication();
	}
}
