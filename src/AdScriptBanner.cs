/// <summary>
/// MonoBehaviour that loads a bottom smart banner in Awake and destroys it in OnDestroy. It picks a
/// normal or non-personalized request from the stored "consent" preference.
/// </summary>
public class AdScriptBanner : UnityEngine.MonoBehaviour
{
	public GoogleMobileAds.Api.AdRequest request;

	public GoogleMobileAds.Api.BannerView bannerAd;

	public AdScriptBanner()
	{
	}

	public void showBannerAd()
	{
		string adUnitId = "ca-app-pub-0000000000000000/BANNER_AD_UNIT_ID";
		this.request = null;
		if (!UnityEngine.PlayerPrefs.HasKey("consent") || UnityEngine.PlayerPrefs.GetString("consent") == "yes")
		{
			this.request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
		}
		if (UnityEngine.PlayerPrefs.HasKey("consent") && UnityEngine.PlayerPrefs.GetString("consent") == "no")
		{
			this.request = new GoogleMobileAds.Api.AdRequest.Builder().AddExtra("npa", "1").Build();
		}
		this.bannerAd = new GoogleMobileAds.Api.BannerView(adUnitId, GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Bottom);
		this.bannerAd.LoadAd(this.request);
	}

	private void Awake()
	{
		this.showBannerAd();
	}

	private void OnDestroy()
	{
		// Releases the banner that Awake created, together with this object.
		this.bannerAd.Destroy();
	}
}
