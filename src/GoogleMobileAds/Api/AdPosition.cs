using System;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Enum for placing the banner view in certain position of the user device view.
	/// </summary>
	public enum AdPosition
	{
		/// <summary>
		/// Align the ad to top center of the device view.
		/// </summary>
		Top,
		
		/// <summary>
		/// Align the ad to bottom center of the device view. Default position.
		/// </summary>
		Bottom,
		
		/// <summary>
		/// Align the ad to top left of the device view.
		/// </summary>
		TopLeft,
		
		/// <summary>
		/// Align the ad to top right of the device view.
		/// </summary>
		TopRight,
		
		/// <summary>
		/// Align the ad to bottom left of the device view.
		/// </summary>
		BottomLeft,
		
		/// <summary>
		/// Align the ad to bottom right of the device view.
		/// </summary>
		BottomRight
	}
}
