// Stand-in for Google Mobile Ads' BannerView. It serves no ads: it keeps its state (unit,
// size, position, shown or hidden, loads, the last request) for the player's screen print.
// As documented, a banner view stays on screen unless hidden, so a new one starts shown.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private static readonly List<BannerView> all = new List<BannerView>();

        private readonly string adUnitId;
        private readonly AdSize adSize;
        private readonly AdPosition position;
        private bool shown = true;
        private int loads;
        private AdRequest lastRequest;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.adSize = adSize;
            this.position = position;
            all.Add(this);
        }

        // Live banners, oldest first; Destroy removes one.
        public static IReadOnlyList<BannerView> All { get { return all; } }

        public void LoadAd(AdRequest request)
        {
            loads++;
            lastRequest = request;
        }

        public void Show()
        {
            shown = true;
        }

        public void Hide()
        {
            shown = false;
        }

        public void Destroy()
        {
            all.Remove(this);
        }

        public override string ToString()
        {
            return "banner unit=" + adUnitId + " size=" + adSize + " position=" + position + " shown=" + shown
                + " loads=" + loads + " request=" + (lastRequest == null ? "none" : lastRequest.ToString());
        }
    }
}
