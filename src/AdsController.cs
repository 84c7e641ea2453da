using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Banner lifecycle: Start builds the view and request once, Show starts the periodic reload and
/// Hide or OnDisable stops it; a failure in Start disables the component.
/// </summary>
public class AdsController : MonoBehaviour
{
    private BannerView bannerView;
    private AdRequest request;

    // for Testing #####################
    [SerializeField]
    private bool isTesting = false;
    /// <summary>
    /// Only read when isTesting is set; when true the fixed simulator id is registered instead of
    /// testDeviceID.
    /// </summary>
    [SerializeField]
    private bool useSimulator = false;
    [SerializeField]
    private string testDeviceID = string.Empty;
    // #################################

    [SerializeField]
    private string adUnitID = "YOUR_AD_UNIT_ID";
    [SerializeField]
    private BannerSize bannerSize = BannerSize.SmartBanner;
    /// <summary>
    /// Width and height are only used when bannerSize is Customized; negative values are clamped to
    /// zero.
    /// </summary>
    [SerializeField]
    private int customWidth;
    [SerializeField]
    private int customHeight;
    private AdSize size;
    [SerializeField]
    private AdPosition position;

    [SerializeField]
    private bool useKeywords = false;
    [SerializeField]
    private List<string> keyword;

    [SerializeField]
    private bool useBirthday = false;
    [SerializeField]
    private int year = 1985;
    /// <summary>
    /// Combined with year and day into a DateTime; an impossible date such as month 13 or February
    /// 30 drops the birthday instead of failing the request.
    /// </summary>
    [SerializeField]
    private int mounth = 1;
    [SerializeField]
    private int day = 1;

    [SerializeField]
    private bool useGender = false;
    [SerializeField]
    private Gender gender;

    [SerializeField]
    private bool useTFCD = false;
    [SerializeField]
    private bool tfcd = false;

    // 'autoRefresh' value can affect 'refreshRate' field
    [SerializeField]
    private bool autoRefresh = true;
    /// <summary>
    /// Seconds between reloads; Show raises anything below 1 to 1 before scheduling, so 0 or
    /// negative never causes a reload every frame.
    /// </summary>
    [SerializeField]
    private float refreshRate = 30.0f;

    private void Start()
    {
        // initialize member(s)
        size = GenAdSize(bannerSize, customWidth, customHeight);
        {
            // Start passes the serialized adUnitID, size and position; SetBannerView keeps the
            // values of each view it makes for its no-change shortcut.
            if (!SetBannerView(adUnitID, size, position))
            {
                Debug.Log("ERROR: Failed to set banner view.");
                enabled = false;
                return;
            }
        }
        // The request is built once and reused by every refresh, so Inspector changes to targeting
        // take effect only after a restart.
        request = GenRequest();
        {
            if (request == null)
            {
                Debug.Log("ERROR: Failed to generate ad request.");
                enabled = false;
                return;
            }
        }
    }

    private void OnDisable()
    {
        // The string must match the Refresh method name exactly; renaming the method silently
        // stops cancellation.
        if (IsInvoking("Refresh"))
            CancelInvoke("Refresh");
    }

    private void Refresh()
    {
        if (bannerView != null && request != null)
            bannerView.LoadAd(request);
        else
            Debug.Log("ERROR: 'bannerView' and/or 'request' is/are null.");
    }

    public static AdSize GenAdSize(BannerSize bannerSize, int width = 0, int height = 0)
    {
        switch (bannerSize)
        {
            case BannerSize.Banner_320x50:
                // 320x50 Standard Banner for Phones and Tablets
                return AdSize.Banner;
            case BannerSize.MediumRectangle_300x250:
                // 300x250 IAB Medium Rectangle for Phones and Tablets
                return AdSize.MediumRectangle;
            case BannerSize.IABBanner_486x60:
                // 468x60 IAB Full-Size Banner for Tablets
                return AdSize.IABBanner;
            case BannerSize.Leaderboard_728x90:
                // 728x90 IAB Leaderboard for Tablets
                return AdSize.Leaderboard;
            case BannerSize.SmartBanner:
                // Smart Banner for Phones and Tablets
                /*
                 * Larger than a standard banner, 
                 * it's still the same width as the device but its height is device dependent. 
                 * Use this size to implement adaptive banners
                 */
                return AdSize.SmartBanner;
            case BannerSize.Customized:
            {
                // AdSize takes ints, so only negatives need removing; the upper bound is
                // int.MaxValue and does nothing.
                width = Mathf.Clamp(width, 0, int.MaxValue);
                height = Mathf.Clamp(height, 0, int.MaxValue);
                AdSize size = new AdSize(width, height);
                if (size == null)
                {
                    Debug.Log("ERROR: Out of memory.");
                    return AdSize.SmartBanner;
                }
                return size;
            }
            default:
                // Any unknown enum value falls back to a smart banner rather than failing.
                return AdSize.SmartBanner;
        }
    }

    public bool SetBannerView(string adUnitID, BannerSize size, AdPosition position)
    {
        // gen ad size and pass it to overloaded one.
        AdSize adSize = GenAdSize(size);
        // Callers of this overload always get a preset size; Customized goes through with width
        // and height of 0.
        return SetBannerView(adUnitID, adSize, position);
    }

    public bool SetBannerView(string adUnitID, AdSize size, AdPosition position)
    {
        // see argument(s).
        if (adUnitID == null)
        {
            Debug.Log("ERROR: Arg 'adUnitID' is null.");
            return false;
        }

        // An existing view is destroyed before a new one is made so only one native banner is
        // alive at a time.
        if (bannerView != null)
        {
            // chekc if no change
            if (adUnitID == this.adUnitID && size == this.size && position == this.position)
                return true;
            // clear last state
            bannerView.Destroy();
        }

        // create new banner view
        bannerView = new BannerView(adUnitID, size, position);
        if (bannerView == null)
        {
            Debug.Log("ERROR: Failed to create BannerView.");
            return false;
        }
        this.adUnitID = adUnitID;
        this.size = size;
        this.position = position;
        return true;
    }

    public void Show()
    {
        // enableAds is checked on every Show, so clearing it at runtime turns the next Show into a
        // Hide.
        if (!enableAds)
        {
            Hide();
            return;
        }
        if (bannerView != null)
        {
            // The IsInvoking check keeps repeated Show calls from stacking several refresh
            // schedules; with autoRefresh off no load is ever scheduled here.
            if (!IsInvoking("Refresh") && autoRefresh)
            {
                refreshRate = Mathf.Clamp(refreshRate, 1.0f, float.PositiveInfinity);
                // The first call runs at once, so the first ad load happens on the first Show, not
                // in Start.
                InvokeRepeating("Refresh", 0.0f, refreshRate);
            }
            bannerView.Show();
        }
    }

    public void Hide()
    {
        if (bannerView != null)
        {
            if (IsInvoking("Refresh"))
                CancelInvoke("Refresh");
            bannerView.Hide();
        }
    }

    private AdRequest GenRequest()
    {
        // init builder, and check 'AdRequest.Builder'.
        var builder = new AdRequest.Builder();
        if (builder == null)
        {
            Debug.Log("ERROR: Failed to create 'AdRequest.Builder'.");
            return null;
        }

        // ### builder options ###

        // Adding test device(s)
        if (isTesting)
        {
            // With useSimulator off an empty testDeviceID is still passed to the builder.
            builder.AddTestDevice(useSimulator ? "SIMULATOR" : testDeviceID);
        }

        // Adding keyword(s)
        if (useKeywords && keyword != null)
        {
            for (int i = 0; i < keyword.Count; ++i)
            {
                if (!string.IsNullOrEmpty(keyword[i]))
                    builder.AddKeyword(keyword[i]);
            }
        }

        // Set birthday
        if (useBirthday)
        {
            System.DateTime birthDay = new System.DateTime();
            bool isBirthdayValid = true;
            try
            {
                birthDay = new System.DateTime(year, mounth, day);
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
                Debug.Log("WARNING: Invalid date. 'birthday' not set in AdRequest.");
                isBirthdayValid = false;
            }
            if (isBirthdayValid)
                builder.SetBirthday(birthDay);
        }

        // Set gender
        if (useGender)
            builder.SetGender(gender);

        // Set the TagForChildDirectedTreatment
        if (useTFCD)
            builder.TagForChildDirectedTreatment(tfcd);

        // ### builder options ###

        return builder.Build();
    }

    public enum BannerSize
    {
        // 320x50 Standard Banner for Phones and Tablets
        Banner_320x50,
        // 300x250 IAB Medium Rectangle for Phones and Tablets
        MediumRectangle_300x250,
        // 468x60 IAB Full-Size Banner for Tablets
        IABBanner_486x60,
        // 728x90 IAB Leaderboard for Tablets
        Leaderboard_728x90,
        /*
         * Smart Banner for Phones and Tablets
         * Larger than a standard banner, 
         * it's still the same width as the device but its height is device dependent. 
         * Use this size to implement adaptive banners
         */
        SmartBanner,
        // Customized: make sure both width and height are smaller than the device's
        Customized,
    }

    public bool enableAds = true;
}
