using Xamarin.Forms;

namespace Ads
{
    // The ad banner; each platform shows the ad network's banner of this Size in its place.
    public class AdBanner : View
    {
        public enum Sizes { SmartBannerPortrait }

        public Sizes Size { get; set; }
    }
}
