/// <summary>
/// Loads a top smart banner and a single interstitial through Google Mobile Ads, building each
/// request from the stored "consent" preference into the shared request field. requestInterstitial
/// must run before showInterstitial, which reads the interstitial it creates. The
/// hasShownInterstitialAd flag keeps the interstitial from showing again until it closes or is
/// destroyed.
/// </summary>
public class AdManager
{
	public GoogleMobileAds.Api.AdRequest request;

	public GoogleMobileAds.Api.BannerView bannerAd;

	public GoogleMobileAds.Api.InterstitialAd interstitial;

	/// <summary>
	/// Set on show and cleared by the close handler or destroyInterstitialAd, so showInterstitial
	/// shows at most once per close.
	/// </summary>
	private bool hasShownInterstitialAd;

	public AdManager()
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
		// A stored "no" asks for non-personalized ads via the npa extra; any value other than
		// "yes" or "no" leaves request null.
		if (UnityEngine.PlayerPrefs.HasKey("consent") && UnityEngine.PlayerPrefs.GetString("consent") == "no")
		{
			this.request = new GoogleMobileAds.Api.AdRequest.Builder().AddExtra("npa", "1").Build();
		}
		this.bannerAd = new GoogleMobileAds.Api.BannerView(adUnitId, GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Top);
		this.bannerAd.LoadAd(this.request);
	}

	public void destroyBannerAd()
	{
		this.bannerAd.Destroy();
	}

	public void requestInterstitial()
	{
		string adUnitId = "ca-app-pub-0000000000000000/INTERSTITIAL_AD_UNIT_ID";
		this.interstitial = new GoogleMobileAds.Api.InterstitialAd(adUnitId);
		this.interstitial.OnAdClosed += this.Interstitial_OnAdClosed;
		this.request = null;
		if (!UnityEngine.PlayerPrefs.HasKey("consent") || UnityEngine.PlayerPrefs.GetString("consent") == "yes")
		{
			this.request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
		}
		if (UnityEngine.PlayerPrefs.HasKey("consent") && UnityEngine.PlayerPrefs.GetString("consent") == "no")
		{
			this.request = new GoogleMobileAds.Api.AdRequest.Builder().AddExtra("npa", "1").Build();
		}
		this.interstitial.LoadAd(this.request);
	}

	public void showInterstitial()
	{
		if (this.interstitial.IsLoaded() && !this.hasShownInterstitialAd)
		{
			this.hasShownInterstitialAd = true;
			this.interstitial.Show();
		}
	}

	private void Interstitial_OnAdClosed(object sender, System.EventArgs e)
	{
		this.hasShownInterstitialAd = false;
	}

	public void destroyInterstitialAd()
	{
		this.hasShownInterstitialAd = false;
		this.interstitial.Destroy();
	}
}
