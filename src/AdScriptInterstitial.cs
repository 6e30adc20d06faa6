/// <summary>
/// MonoBehaviour that loads an interstitial in Start and schedules showing it from Update, with
/// hasShownInterstitialAd gating the scheduling. Update sets the flag and calls showInterstitial
/// three seconds later. The ad's close event clears the flag, so the next frame schedules another
/// show.
/// </summary>
public class AdScriptInterstitial : UnityEngine.MonoBehaviour
{
	private GoogleMobileAds.Api.InterstitialAd interstitial;

	private GoogleMobileAds.Api.AdRequest request;

	private bool hasShownInterstitialAd;

	public AdScriptInterstitial()
	{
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
		// If the ad is not loaded when this runs, nothing is shown and the flag set in Update
		// stays true, so no further show is scheduled.
		if (this.interstitial.IsLoaded())
		{
			this.hasShownInterstitialAd = true;
			this.interstitial.Show();
		}
	}

	private void Interstitial_OnAdClosed(object sender, System.EventArgs e)
	{
		this.hasShownInterstitialAd = false;
	}

	private void Awake()
	{
	}

	private void Start()
	{
		this.requestInterstitial();
	}

	private void Update()
	{
		// The flag is set before Invoke so that later frames do not queue duplicate delayed calls.
		if (!this.hasShownInterstitialAd)
		{
			this.hasShownInterstitialAd = true;
			this.Invoke("showInterstitial", 3f);
		}
	}

	private void OnDestroy()
	{
		this.hasShownInterstitialAd = false;
		this.interstitial.Destroy();
	}
}
