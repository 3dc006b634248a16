using UnityEngine;
using System.Collections;

namespace GakeNeko
{
    public class InterstitialAdManager : Belravio.Singleton<InterstitialAdManager>
    {
        [System.Serializable]
        public class InterstitialAdSetting
        {
            public int count;
        };
        public enum ScreenType
        {
            GameOver,
            GameComplete
        };
        private const string AndroidURL = "https://adconfig.example/gakeneko/ad_ratio_android_interstitial.json";
        private const string IOSURL     = "https://adconfig.example/gakeneko/ad_ratio_ios_interstitial.json";
        public ScreenType sourceScreen { get; private set; }
        public void Show()
        {
            Invoke("ShowAd", 0.5f);
        }
        public bool ShouldShow()
        {
            int count = PreferenceManager.loadInterstitialAdCount();
            int interval = PreferenceManager.loadInterstitialAdInterval();
            bool result = false;
            count += 1;
            if(count >= interval)
            {
                result = true;
            }
            PreferenceManager.saveInterstitialAdCount(count);
            return result;
        }
        private void ShowAd()
        {
            NativePlugin.ShowInterstitialAd();
            PreferenceManager.saveInterstitialAdCount(0);
        }
        public void CancelShow()
        {
            CancelInvoke();
        }
        protected override void Setup()
        {
            PreferenceManager.saveInterstitialAdInterval(5);
            string url = string.Empty;
#if UNITY_ANDROID
            url = AndroidURL;
#elif UNITY_IPHONE
            url = IOSURL;
#endif
            StartCoroutine(LoadInterval(url));
        }
        private IEnumerator LoadInterval(string url)
        {
            using(WWW www = new WWW(url))
            {
                yield return www;
                var setting = JsonUtility.FromJson<InterstitialAdSetting>(www.text);
                if(setting != null)
                {
                    PreferenceManager.saveInterstitialAdInterval(setting.count);
                }
            }
        }
    }
}
