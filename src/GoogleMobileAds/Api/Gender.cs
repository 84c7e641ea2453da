using System;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Enum for ad gender specification
	/// </summary>
	public enum Gender
	{
		/// <summary>
		/// Gender unknown.
		/// </summary>
		Unknown,
		
		/// <summary>
		/// Gender male.
		/// </summary>
		Male,
		
		/// <summary>
		/// Gender female.
		/// </summary>
		Female
	}
}
