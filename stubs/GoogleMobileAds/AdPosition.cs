// Stand-in for GoogleMobileAds.Api.AdPosition: a plain stand-in; where a banner is anchored.
namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }
}
