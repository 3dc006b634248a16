/*
 * Runs app-wide startup: sets the frame rate, writes default preferences on the first launch,
 * registers SDK callbacks and starts campaign loading. It also exposes showing and hiding of the
 * banner ad and a hook that downloads stage data for the current stage.
 */
using UnityEngine;

namespace GakeNeko
{
    public class GameManager : Belravio.Singleton<GameManager>
    {
        public GameObject bannerAd;
        protected override void Setup()
        {
            Application.targetFrameRate = 60;
            // The first-launch defaults are written only once because FirstTimeStartUp saves the
            // started-up flag.
            if (PreferenceManager.IsAlreadyStartUp() == false)
            {
                FirstTimeStartUp();
            }
        }
        private void Start()
        {
            SetupTapJoy();
            SetupOneSignal();
            Belravio.Singleton<Belravio.CampaignManager>.Instance.LoadCampaign(null, false);
        }
        private void OnApplicationPause(bool pauseStatus)
        {
        }
        private void FirstTimeStartUp()
        {
            Belravio.Log.D("first time start up");
            // New players start with 250 coins, saved before CoinManager loads its count in Start.
            PreferenceManager.SaveNumOfCoin(250);
            PreferenceManager.SaveSoundOn(true);
            PreferenceManager.SaveAlreadyStartUp(true);
        }
        private void SetupNex8()
        {
            Nex8Tracking.Tracker.Instance.Initialize("YOUR_NEX8_TRACKING_ID");
            Nex8Tracking.Tracker.Instance.OpenedApp();
        }
        private void SetupTapJoy()
        {
            // Both handlers only log the connection result.
            TapjoyUnity.Tapjoy.OnConnectSuccess += HandleOnConnectSuccess;
            TapjoyUnity.Tapjoy.OnConnectFailure += HandleOnConnectFailure;
        }
        void HandleOnConnectSuccess()
        {
            Belravio.Log.D("tapjoy handle on connect success");
        }
        void HandleOnConnectFailure()
        {
            Belravio.Log.D("tapjoy handle on connect failure");
        }
        private void SetupOneSignal()
        {
            OneSignal.Init("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER");
        }
        public void ShowBannerAd()
        {
            var ad = bannerAd.GetComponent<NendUnityPlugin.AD.NendAdBanner>();
            // Resumed before showing, in reverse order of HideBannerAd, which hides and then
            // pauses.
            ad.Resume();
            ad.Show();
        }
        public void HideBannerAd()
        {
            var ad = bannerAd.GetComponent<NendUnityPlugin.AD.NendAdBanner>();
            ad.Hide();
            ad.Pause();
        }
        public void OnDownloadStageData()
        {
            // Needs an object tagged GameController in the scene; the stage to download is
            // StageManager's current stage number.
            var gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
            gc.stageCreator.devStageLoader.DownloadStageData(Belravio.Singleton<StageManager>.Instance.currentStageNo);
        }
    }
}
