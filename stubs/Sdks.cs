// Stand-in for the ad and analytics SDKs the scripts call: Nend (banner, native ad, logger), Tapjoy, OneSignal,
// Nex8 tracking, AdColony and Unity Ads (UnityEngine.Advertisements). Each prints what it is asked (Engine.Print).
// Unity Ads has a (blank) video ready and reports Finished; the Nend native ad loads and shows; AdColony has none.
using System;
using UnityEngine;

namespace NendUnityPlugin.AD
{
    public class NendAdBanner : MonoBehaviour
    {
        public void Show() => Engine.Print("nend banner: Show");

        public void Hide() => Engine.Print("nend banner: Hide");

        public void Resume() => Engine.Print("nend banner: Resume");

        public void Pause() => Engine.Print("nend banner: Pause");
    }
}

namespace NendUnityPlugin.AD.Native
{
    public class NendAdNativeView : MonoBehaviour
    {
    }

    // Sits on the object whose script has the callbacks OnLoadedAd and OnShowAd.
    public class NendAdNative : MonoBehaviour
    {
        public void RegisterAdView(NendAdNativeView view) =>
            Engine.Print("nend native ad: RegisterAdView " + (view == null ? "null" : view.gameObject.name));

        public void UnregisterAdView(NendAdNativeView view) =>
            Engine.Print("nend native ad: UnregisterAdView " + (view == null ? "null" : view.gameObject.name));

        // The ad loads and shows at once.
        public void LoadAd()
        {
            Engine.Print("nend native ad: LoadAd");
            gameObject.SendMessage("OnLoadedAd");
            gameObject.SendMessage("OnShowAd");
        }
    }
}

// The script reaches the logger through this namespace's using.
namespace NendUnityPlugin.AD.Native.Utils
{
    public static class NendAdLogger
    {
        public enum NendAdLogLevel
        {
            Debug,
            Info,
            Warn,
            Error,
            None,
        }

        public static NendAdLogLevel LogLevel { get; set; } = NendAdLogLevel.None;
    }
}

namespace TapjoyUnity
{
    // Nothing connects: the events never fire.
    public static class Tapjoy
    {
        public static event Action OnConnectSuccess;

        public static event Action OnConnectFailure;

        internal static void Reset()
        {
            OnConnectSuccess = null;
            OnConnectFailure = null;
        }
    }
}

namespace Nex8Tracking
{
    public class Tracker
    {
        public static Tracker Instance { get; } = new Tracker();

        public void Initialize(string trackingId) => Engine.Print("nex8: Initialize(" + trackingId + ")");

        public void OpenedApp() => Engine.Print("nex8: OpenedApp");
    }
}

public static class OneSignal
{
    public static void Init(string appId, string googleProjectNumber) =>
        Engine.Print("onesignal: Init(" + appId + ", " + googleProjectNumber + ")");
}

// No video is ever available, so OnVideoFinished is never called.
public static class AdColony
{
    public static Action<bool> OnVideoFinished;

    public static void Configure(string appVersion, string appId, params string[] zoneIds) =>
        Engine.Print("adcolony: Configure(" + appVersion + ", " + appId + ", " + string.Join(", ", zoneIds) + ")");

    public static bool IsVideoAvailable(string zoneId) => false;

    public static void ShowVideoAd(string zoneId) => Engine.Print("adcolony: ShowVideoAd(" + zoneId + ") no video");
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public enum DebugLevel
        {
            NONE,
            ERROR,
            WARNING,
            INFO,
            DEBUG,
        }

        internal static void Reset()
        {
            isInitialized = false;
            debugLevel = DebugLevel.NONE;
        }

        public static bool isSupported => true;

        public static bool isInitialized { get; private set; }

        public static DebugLevel debugLevel { get; set; } = DebugLevel.NONE;

        public static void Initialize(string gameId)
        {
            Engine.Print("unity ads: Initialize(" + gameId + ")");
            isInitialized = true;
        }

        // A blank video is always ready.
        public static bool IsReady() => true;

        // Plays the blank video through and reports it finished.
        public static void Show(string placementId, ShowOptions options)
        {
            Engine.Print("unity ads: Show(" + (placementId ?? "default") + ")");
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
