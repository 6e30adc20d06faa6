/*
 * xUnit checks of the ad scripts, each run inside a fresh TestGame that is disposed when the test
 * ends. The first two tests drive an AdManager directly and read back its banner request, its
 * banner position and its interstitial show count. The third opens the level-selection scene and
 * advances host time. It checks that the scene's banner and interstitial appear, that the
 * interstitial shows after a delay, and that both are removed once a track button leaves the
 * scene.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class AdTests
{
    [Fact]
    public void ConsentNoAsksForNonPersonalisedAds()
    {
        using (TestGame game = new TestGame())
        {
            AdManager ads = new AdManager();
            // The key is removed first so the first request has no answer stored. Only an explicit
            // "no" is expected to add the npa extra; a missing key and "yes" both leave the extras
            // empty.
            PlayerPrefs.DeleteKey("consent");
            ads.showBannerAd();
            Assert.Empty(ads.bannerAd.Request.Extras);
            PlayerPrefs.SetString("consent", "yes");
            ads.showBannerAd();
            Assert.Empty(ads.bannerAd.Request.Extras);
            PlayerPrefs.SetString("consent", "no");
            ads.showBannerAd();
            Assert.Equal("1", ads.bannerAd.Request.Extras["npa"]);
        }
    }

    [Fact]
    public void AdManagerShowsTheBannerOnTopAndTheInterstitialOnceUntilClosed()
    {
        using (TestGame game = new TestGame())
        {
            AdManager ads = new AdManager();
            ads.showBannerAd();
            Assert.Equal(AdPosition.Top, ads.bannerAd.Position);
            Assert.NotNull(ads.bannerAd.Request);

            ads.requestInterstitial();
            ads.showInterstitial();
            // The second call comes while the ad is still open, so the count stays at 1 until
            // Close is called.
            ads.showInterstitial();
            Assert.Equal(1, ads.interstitial.ShowCount);
            ads.interstitial.Close();
            ads.showInterstitial();
            Assert.Equal(2, ads.interstitial.ShowCount);
        }
    }

    [Fact]
    public void SceneAdsLoadWithTheirSceneAndGoWithIt()
    {
        using (TestGame game = new TestGame())
        {
            EngineHost.Open("SelectLevel");
            BannerView banner = GameObject.Find("LevelSelection").GetComponent<AdScriptBanner>().bannerAd;
            Assert.Equal(AdPosition.Bottom, banner.Position);
            Assert.NotNull(banner.Request);

            EngineHost.Frame();
            InterstitialAd interstitial = InterstitialAd.Made.Last();
            Assert.True(interstitial.IsLoaded());
            // After that frame, 2.9 s leaves the interstitial unshown and another 0.2 s shows it
            // once.
            EngineHost.Run(2.9f);
            Assert.Equal(0, interstitial.ShowCount);
            EngineHost.Run(0.2f);
            Assert.Equal(1, interstitial.ShowCount);

            GameObject.Find("Track1B").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            EngineHost.Frame();
            Assert.True(banner.IsDestroyed);
            Assert.False(interstitial.IsLoaded());
        }
    }
}
