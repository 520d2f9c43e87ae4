// Stand-in for GoogleMobileAds.Api.AdSize: a plain stand-in; only the size the game asks for.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();

        private AdSize()
        {
        }
    }
}
