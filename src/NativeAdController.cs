/*
 * Wraps a native ad from the Nend plugin as a balloon: Awake clones the ad view prefab under this
 * object and finds the NendAdNative component, Show registers the view and starts a load, and the
 * plugin's callbacks report success or failure back. A successful load only sets flags, which
 * Update turns into showing the view, playing the balloon sound and running the inherited balloon
 * update. On a load or render failure, the view is hidden and the one-shot callback passed to Show
 * is run, while a successful impression clears that callback. Hide unregisters the view and hands
 * removal to BalloonBase.Out.
 */
using UnityEngine;
using NendUnityPlugin;
using NendUnityPlugin.AD.Native;
using NendUnityPlugin.AD.Native.Utils;

namespace GakeNeko
{
    public class NativeAdController : BalloonBase
    {
        /*
         * Types
         */
        public delegate void FailedAction();

        /*
         * Members
         */
        public GameObject nativeAd;
        private GameObject nativeAdInstance;
        private NendAdNative nendAdNative;
        private bool triggerShowAd;
        private bool isFinishedLoad;
        private FailedAction failedAction;

        /*
         * MonoBehaviour methods
         */
        void Awake()
        {
            // The view prefab is cloned once per controller and parented without keeping its world
            // position; its 280 Y offset is replaced by the posY given to Show.
            this.nativeAdInstance = Instantiate(this.nativeAd);
            this.nativeAdInstance.transform.SetParent(this.transform, false);
            this.nativeAdInstance.transform.localScale = new Vector3(1, 1, 1);
            this.nativeAdInstance.transform.localPosition = Vector3.zero;
            RectTransform rectTransform = this.nativeAdInstance.GetComponent<RectTransform>();
            rectTransform.localPosition = new Vector3(0.0f, 280.0f, 0.0f);

            // NendAdNative must sit on the same GameObject as this controller; plugin logging is
            // switched off.
            this.nendAdNative = this.GetComponent<NendAdNative>();
            NendAdLogger.LogLevel = NendAdLogger.NendAdLogLevel.None;

            this.triggerShowAd = false;
            this.isFinishedLoad = false;
            this.failedAction = null;
        }

        // --------------------------------------------------
        // OnDestroy
        // --------------------------------------------------
        void OnDestroy()
        {
            this.nendAdNative = null;
            Destroy(this.nativeAdInstance.gameObject);
            this.nativeAdInstance = null;
            this.nativeAd = null;
            this.failedAction = null;
        }

        // --------------------------------------------------
        // アップデート
        // --------------------------------------------------
        public override void Update()
        {
            // Activation of the view is deferred from OnLoadedAd to the next frame here, and the
            // flag is cleared so it happens once per load.
            if (this.triggerShowAd)
            {
                this.ShowAdView(true);
                this.triggerShowAd = false;
                SoundManager.Instance.PlaySE(SoundManager.Instance.balloonSE);
            }

            // The inherited BalloonBase update is held back until an ad has loaded at least once.
            if (isFinishedLoad)
            {
                base.Update();
            }
        }

        // --------------------------------------------------
        // スクリーンに表示するかどうか
        // --------------------------------------------------
        private void ShowAdView(bool isShow)
        {
            this.nativeAdInstance.SetActive(isShow);
        }

        // --------------------------------------------------
        // ネイティブ広告を登録して表示
        // --------------------------------------------------
        public void Show(float posY, FailedAction action=null)
        {
            ShowAdView(false);

            this.triggerShowAd = false;
            // A new Show replaces any earlier failure callback; passing none leaves load failures
            // handled only by hiding the view.
            this.failedAction = action;

            NendAdNativeView adView = this.nativeAdInstance.GetComponent<NendAdNativeView>();

            this.nendAdNative.RegisterAdView(adView);
            // Nendから広告を読み込む
            this.nendAdNative.LoadAd();

            RectTransform rectTransform = this.nativeAdInstance.GetComponent<RectTransform>();
            rectTransform.localPosition = new Vector3(0.0f, posY, 0.0f);
        }

        // --------------------------------------------------
        // ネイティブ広告の登録を解除して隠す
        // --------------------------------------------------
        public void Hide(bool forceRemove)
        {
            NendAdNativeView adView = this.nativeAdInstance.GetComponent<NendAdNativeView>();
            // Unregistering first detaches the view from the ad before the balloon's exit runs.
            this.nendAdNative.UnregisterAdView(adView);

            this.Out(forceRemove);
        }

        /*
         * Nend Callbacks
         */
        // --------------------------------------------------
        // 広告読み込みに成功した場合
        // --------------------------------------------------
        public void OnLoadedAd()
        {
            Belravio.Log.D("loaded native ad");

            // ここに重い処理を書くと広告の表示遅延が発生します
            this.triggerShowAd = true;
            this.isFinishedLoad = true;
        }

        // --------------------------------------------------
        // 広告読み込みに失敗した場合
        // --------------------------------------------------
        public void OnFailedToLoad()
        {
            Belravio.Log.D("fail to load native ad");
            this.ShowAdView(false);

            if(this.failedAction != null)
            {
                // The callback runs at most once and is then cleared, so a later failure only
                // hides the view.
                this.failedAction();
                this.failedAction = null;
            }
        }

        // --------------------------------------------------
        // 広告表示時、インプレッションを送ります
        // --------------------------------------------------
        public void OnShowAd()
        {
            Belravio.Log.D("show native ad");

            // Adが表示されたなら破棄しない
            this.failedAction = null;
        }

        // --------------------------------------------------
        // 広告描画失敗時
        // --------------------------------------------------
        public void OnFailedToShow()
        {
            this.ShowAdView(false);
            Belravio.Log.D("faiiled to show native ad");

            if (this.failedAction != null)
            {
                this.failedAction();
                this.failedAction = null;
            }
        }
    }
}
