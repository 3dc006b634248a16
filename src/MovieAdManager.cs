/*
 * Chooses among three video ad networks (maio through the native plugin, Unity Ads and AdColony)
 * and reports when a video ends. Setup configures the networks. Show asks the native side which
 * network to prefer and falls back through the others. Each network's completion path ends in
 * OnFinishMovieAds, which hands the completed flag to the result screen or, if there is none,
 * sends the game home.
 */
using UnityEngine;
using System.Collections;
using Belravio;
using UnityEngine.Advertisements;

namespace GakeNeko
{
    public class MovieAdManager : Singleton<MovieAdManager>
    {
        override protected void Setup()
        {
            SetupMaio();

            SetupUnityAds();

            SetupAdColony();
        }

        public bool CanShowMovie()
        {
            // True as soon as any one network reports a ready video.
            return CanShowMaio() || CanShowUnityAds() || CanShowAdColony();
        }

        public void Show()
        {
            // The type sets which network is tried first, and the order then rotates: type 1 tries
            // Unity Ads, then AdColony, and falls back to maio. Outside an Android device build
            // the plugin returns 0, so maio is tried first. Any value other than 0, 1 or 2 matches
            // no case and nothing is shown.
            int maType = NativePlugin.GetMovieAdType();
            Log.D("MovieAdType:" + maType);

            switch(maType)
            {
                case 0 :
                if(CanShowMaio())
                {
                    ShowMaio();
                }
                else if(CanShowUnityAds())
                {
                    ShowUnityAds();
                }
                else
                {
                    // The last choice in each case is called without a readiness check.
                    // ShowUnityAds and ShowAdColony check on their own and skip showing, while
                    // ShowMaio goes straight to the plugin.
                    ShowAdColony();
                }
                break;

                case 1 :
                if(CanShowUnityAds())
                {
                    ShowUnityAds();
                }
                else if(CanShowAdColony())
                {
                    ShowAdColony();
                }
                else
                {
                    ShowMaio();
                }
                break;

                case 2:
                if(CanShowAdColony())
                {
                    ShowAdColony();
                }
                else if(CanShowMaio())
                {
                    ShowMaio();
                }
                else
                {
                    ShowUnityAds();
                }
                break;
            }
        }

        public void OnFinishMovieAds(bool isCompleted)
        {
            Log.D("OnFinishMovieAds:"+isCompleted);
            // A result screen takes priority: if an object tagged ResultController exists, it
            // receives the completed flag. Only otherwise is the GameController told to go home,
            // and if neither tag is found the call has no effect.
            GameObject resultObj = GameObject.FindWithTag("ResultController");

            if(resultObj != null)
            {
                resultObj.GetComponent<GameResultController>().OnFinishedBonusMovie(isCompleted);
            }
            else
            {
                GameObject gameControllerObj = GameObject.FindWithTag("GameController");
                if(gameControllerObj != null)
                {
                    gameControllerObj.GetComponent<GameController>().OnHome();
                }
            }
        }

        #region unity ads

        private void SetupUnityAds()
        {
            // The guard keeps a repeated setup from initializing the SDK twice, and setup is
            // skipped entirely on platforms where Unity Ads is unsupported.
            if(Advertisement.isSupported && !Advertisement.isInitialized)
            {
                Log.D("initialize unity ads");
                Advertisement.Initialize("UNITY_ADS_GAME_ID");
                Advertisement.debugLevel = Advertisement.DebugLevel.NONE;
            }
        }

        private bool CanShowUnityAds()
        {
            return Advertisement.IsReady();
        }

        private void ShowUnityAds()
        {
            if(Advertisement.IsReady())
            {
                ShowOptions options = new ShowOptions();
                options.resultCallback = HandleShowResult;
                Advertisement.Show(null, options);
            }
        }

        void HandleShowResult(ShowResult result)
        {
            // Only a fully watched video counts as completed; Failed and Skipped both report
            // false.
            switch (result)
            {
                case ShowResult.Failed:
                    OnFinishMovieAds(false);
                    break;
                    
                case ShowResult.Finished:
                    OnFinishMovieAds(true);
                    break;
                    
                case ShowResult.Skipped:
                    OnFinishMovieAds(false);
                    break;
            }
        }

        #endregion

        #region maio

        private void SetupMaio()
        {
        }

        private bool CanShowMaio()
        {
            return NativePlugin.CanShowMaio();
        }

        private void ShowMaio()
        {
            NativePlugin.ShowMaioMovieAd();
        }

        #endregion

        #region ADColony

        private void SetupAdColony()
        {
            string app_version = string.Format("version:{0},store:google", "1.0.0");
            string app_id = "ADCOLONY_APP_ID";
            string zone_id = "ADCOLONY_ZONE_ID";

            // The finish callback is assigned before Configure so it is in place before any video
            // can end. The zone id here must match the one used in CanShowAdColony and
            // ShowAdColony.
            AdColony.OnVideoFinished = OnFinishedAdColony;
            AdColony.Configure( app_version, app_id, zone_id );
        }

        private bool CanShowAdColony()
        {
            string zone_id = "ADCOLONY_ZONE_ID";

            return AdColony.IsVideoAvailable( zone_id );
        }

        private void ShowAdColony()
        {
            if(CanShowAdColony())
            {
                string zone_id = "ADCOLONY_ZONE_ID";

                AdColony.ShowVideoAd( zone_id );
            }
            else
            {
                Log.D("adcolony is not available");
            }
        }

        private void OnFinishedAdColony(bool ad_was_shown)
        {
            StartCoroutine(WaitAndCallFinishedAdColony(ad_was_shown));
        }
        
        /// <summary>
        /// Forwards the AdColony result half a second later on a coroutine, which runs only while
        /// this component's GameObject is active.
        /// </summary>
        private IEnumerator WaitAndCallFinishedAdColony(bool adWasShown)
        {
            yield return new WaitForSeconds(0.5f);
            OnFinishMovieAds(adWasShown);
        }

        #endregion
    }
}
