// Stand-in for the Gley ads plug-in's AdsManager: no real ads; callbacks answer as if each ad ran to its end.
using System;
using System.Collections;
using UnityEngine;

namespace GleyPlugins.Torvotor
{
    public class AdsManager
    {
        private static AdsManager instance;

        private INoAdsPayments noAdsPayments;

        public static AdsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AdsManager();
                }
                return instance;
            }
        }

        // No banner is ever shown here.
        public static bool AllowToShowBanner
        {
            get { return false; }
        }

        public bool IsRewardAdLoaded
        {
            get { return true; }
        }

        public float GetBannerHeightMainCameraUnits()
        {
            return 0f;
        }

        public float GetBannerHeightPx()
        {
            return 0f;
        }

        public void ShowBanner()
        {
        }

        public void HideBanner()
        {
        }

        public void ResetAdsPreferences()
        {
        }

        // The full-screen ad closes at once: onClose is called.
        public void TryShowFullScreenAd(Action onClose, bool showImmediately)
        {
            if (onClose != null)
            {
                onClose();
            }
        }

        // The rewarded ad is watched to the end: onComplete(true); onFailed is never called.
        public void ShowRewardAd(Action<bool> onComplete, Action onFailed)
        {
            if (onComplete != null)
            {
                onComplete(true);
            }
        }

        public void EnableNoAdsPayments(INoAdsPayments payments, bool enabled, bool adsDisabled)
        {
            noAdsPayments = payments;
        }

        // Calls onDone after delay seconds (scaled time), from a hidden helper object that survives scene loads.
        public void SplashScreenInit(Action onDone, float delay, bool showAd, float maxWait)
        {
            GameObject helper = new GameObject("AdsManagerDelay");
            UnityEngine.Object.DontDestroyOnLoad(helper);
            AdsDelay delayer = helper.AddComponent<AdsDelay>();
            delayer.StartCoroutine(delayer.CallAfter(onDone, delay));
        }
    }

    internal class AdsDelay : MonoBehaviour
    {
        public IEnumerator CallAfter(Action onDone, float delay)
        {
            yield return new WaitForSeconds(delay);
            if (onDone != null)
            {
                onDone();
            }
            Destroy(gameObject);
        }
    }
}
