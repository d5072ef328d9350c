// Plain stand-in for the banner of the mobile ads service: no network; it keeps and prints whether
// the banner shows.
namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        public bool shown;

        public void Show()
        {
            shown = true;
            System.Console.WriteLine("Banner shown");
        }

        public void Hide()
        {
            shown = false;
            System.Console.WriteLine("Banner hidden");
        }
    }
}
