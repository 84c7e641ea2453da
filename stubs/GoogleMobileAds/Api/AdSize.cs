// Stand-in for Google Mobile Ads' AdSize: the documented banner sizes in dp. A smart banner
// is as wide as the screen with a device-dependent height, so it carries no fixed size, only
// the IsSmartBanner flag. A class, so AdsController's == compares references.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize MediumRectangle = new AdSize(300, 250);
        public static readonly AdSize IABBanner = new AdSize(468, 60);
        public static readonly AdSize Leaderboard = new AdSize(728, 90);
        public static readonly AdSize SmartBanner = new AdSize(0, 0) { IsSmartBanner = true };

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public bool IsSmartBanner { get; private set; }

        public override string ToString()
        {
            return IsSmartBanner ? "smart" : Width + "x" + Height;
        }
    }
}
