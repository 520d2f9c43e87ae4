// Stand-in for GoogleMobileAds.Api.BannerView: a plain stand-in for a banner service, not rebuilt.
// LoadAd and Show show the banner and Hide hides it; each change is told to the host, and IsShown /
// Last let a test read the state.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        /// <summary>The last banner made.</summary>
        public static BannerView Last { get; private set; }

        public bool IsShown { get; private set; }

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            Last = this;
        }

        public void LoadAd(AdRequest request)
        {
            SetShown(true);
        }

        public void Show()
        {
            SetShown(true);
        }

        public void Hide()
        {
            SetShown(false);
        }

        private void SetShown(bool shown)
        {
            if (IsShown == shown)
            {
                return;
            }
            IsShown = shown;
            HostLog.Add(shown ? "banner shown" : "banner hidden");
        }
    }
}
