// Stand-in for the ad SDK (Google Mobile Ads): it serves no ad and contacts nothing. It keeps what
// it was asked, and a host-side call closes an interstitial as if the user had.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        /// <summary>
        /// Host-side: the extras the request was built with.
        /// </summary>
        public Dictionary<string, string> Extras = new Dictionary<string, string>();

        public class Builder
        {
            AdRequest request = new AdRequest();

            public Builder AddExtra(string key, string value)
            {
                request.Extras[key] = value;
                return this;
            }

            public AdRequest Build() { return request; }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class BannerView
    {
        /// <summary>
        /// Host-side: where the banner shows and what it was asked for.
        /// </summary>
        public AdPosition Position;
        public AdRequest Request;
        public bool IsDestroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { Position = position; }

        public void LoadAd(AdRequest request) { Request = request; }

        public void Destroy() { IsDestroyed = true; }
    }

    public class InterstitialAd
    {
        /// <summary>
        /// Host-side: every interstitial made, oldest first.
        /// </summary>
        public static List<InterstitialAd> Made = new List<InterstitialAd>();

        /// <summary>
        /// Host-side: what the ad was asked for, and how often it was shown.
        /// </summary>
        public AdRequest Request;
        public int ShowCount;
        bool destroyed;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { Made.Add(this); }

        public void LoadAd(AdRequest request) { Request = request; }

        public bool IsLoaded() { return Request != null && !destroyed; }

        public void Show()
        {
            if (IsLoaded()) { ShowCount++; }
        }

        public void Destroy() { destroyed = true; }

        /// <summary>
        /// Host-side: the user closes the ad.
        /// </summary>
        public void Close()
        {
            if (OnAdClosed != null) { OnAdClosed(this, EventArgs.Empty); }
        }
    }
}
