// Stand-in for GoogleMobileAds.Api.AdRequest and its Builder: a plain stand-in; the banner shows
// whatever the request holds, so the request holds nothing.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
