using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Creates the banner when the game starts; the other scripts show and hide it through bannerView.
/// </summary>
public class googleMobileAdsScript : MonoBehaviour
{
    public static BannerView bannerView;

    void Start()
    {
        bannerView = new BannerView();
        bannerView.Show();
    }
}
