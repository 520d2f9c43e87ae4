/*
 * Shows a bottom smart banner ad through the Google Mobile Ads API unless PlayerPrefs holds the
 * remove-banner purchase key. The first instance becomes the static singleton in Awake. Start then
 * builds the banner and its request once, and ShowBanner and HideBanner reuse both. A separate
 * toggle flips the GameManager's banner flag and asks it to refresh its UI.
 */
using GoogleMobileAds.Api;
using UnityEngine;


public class AdMobBanner : MonoBehaviour
{

    private GameManager gmReference;

    private BannerView bannerView;
    private AdRequest request;

    #region Singleton

    public static AdMobBanner instance = null;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        gmReference = FindObjectOfType<GameManager>();
        DontDestroyOnLoad(gameObject);
    }
    #endregion

    // Use this for initialization
    void Start()
    {
        // Only the kept singleton requests a banner, so a duplicate destroyed in Awake never
        // creates a second view.
        if (instance != this)
        {
            return;
        }
        if (!PlayerPrefs.HasKey("ProductBoughtRemoveBanner"))
        {
            RequestBanner();
        }
    }

    #region Banner

    private void RequestBanner()
    {
        bannerView = new BannerView("YOUR_ADMOB_BANNER_AD_UNIT_ID", AdSize.SmartBanner, AdPosition.Bottom);
        // ShowBanner loads this same request again, so these test device entries apply to every
        // later load.
        request = new AdRequest.Builder().AddTestDevice("SIMULATOR")
            .AddTestDevice("YOUR_TEST_DEVICE_ID_1")
            .AddTestDevice("YOUR_TEST_DEVICE_ID_2")
            .AddTestDevice("YOUR_TEST_DEVICE_ID_3")
            .AddTestDevice("YOUR_TEST_DEVICE_ID_4")
            .AddTestDevice("YOUR_TEST_DEVICE_ID_5")
            .Build();

        bannerView.LoadAd(request);

    }


    public void ShowBanner()
    {
        // Showing loads the stored request again and shows the banner, only if a banner was
        // created at start.
        if (bannerView != null && !PlayerPrefs.HasKey("ProductBoughtRemoveBanner"))
        {
            bannerView.LoadAd(request);
            bannerView.Show();
        }
    }

    /// <summary>
    /// bannerView stays null when the purchase key existed at start, so hiding then does nothing.
    /// </summary>
    public void HideBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }

    #endregion

    public void TMP_SimulateBanner()
    {
        // Looks up the GameManager on every call and returns early if none exists in the loaded
        // scenes.
        gmReference = FindObjectOfType<GameManager>();

        if (gmReference == null)
        {
            return;
        }

        if (gmReference.ShowingBanner)
        {
            gmReference.ShowingBanner = false;
        }
        else
        {
            gmReference.ShowingBanner = true;
        }

        gmReference.TurnBannerUIOnOff();


    }
}
