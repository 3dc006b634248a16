using UnityEngine;
using System.Runtime.InteropServices;

namespace GakeNeko
{
    using Belravio;
    using UnityEngine.UI;
    using UnityEngine.SocialPlatforms;

    /*
        メインゲームオブジェクトが常駐していること前提
     */
	public class NativePlugin : MonoBehaviour 
	{
		private const string AndroidPluginName = "com.gamestart.gakenouenoneko.plugin.NativePlugin";

        /* iOS */
        [DllImport("__Internal")]
        private static extern void _showGameResultRectangleAd(float canvasWidth, float frameWidth, float frameHeight);

        [DllImport("__Internal")]
        private static extern void _hideGameResultRectangleAd();

        [DllImport("__Internal")]
        private static extern int _getMovieAdType();

        [DllImport("__Internal")]
        private static extern void _showTopInterstitialAd();

        [DllImport("__Internal")]
        private static extern void _sendAnalyticsScreen(string screen);

        [DllImport("__Internal")]
        private static extern void _sendAnalyticsClickEvent(string screen, string label, string category, string action);

        [DllImport("__Internal")]
        private static extern void _shareSNS(string text, string url);

        [DllImport("__Internal")]
        private static extern void _showReviewPage();

        [DllImport("__Internal")]
        private static extern void _showGamePauseNativeAd(float canvasWidth, float left, float top, float width);

        [DllImport("__Internal")]
        private static extern void _hideGamePauseNativeAd();

        [DllImport("__Internal")]
        private static extern void _showAppsPage();

        [DllImport("__Internal")]
        private static extern void _showAchievementUI();

		public static void SendAnalyticsScreen(string screenName)
		{
            #if UNITY_ANDROID && !UNITY_EDITOR

            using(AndroidJavaClass pluginClass = new AndroidJavaClass(AndroidPluginName))
			{
				pluginClass.CallStatic("sendAnalyticsScreenEvent", screenName);
			}

            #endif
        }

        public static void SendAnalyticsClick(string screenName, string labelName, string category)
		{
			#if UNITY_ANDROID && !UNITY_EDITOR
			using(AndroidJavaClass pluginClass = new AndroidJavaClass(AndroidPluginName))
			{
                pluginClass.CallStatic("sendAnalyticsClickEvent", screenName, labelName, category, "Tap");
			}
			#endif
        }

        public static void ShowGamePauseNativeAd(GameObject canvas, GameObject uiArea)
        {
            Rect uiAreaRect = uiArea.GetComponent<RectTransform>().rect;

            CanvasScaler scaler = canvas.GetComponent<CanvasScaler>();
            float baseWidth = scaler.referenceResolution.x;

            float ratio = baseWidth / Screen.width;
            float adAreaHeight = ratio * Screen.height;

            float adLayoutLeft = (baseWidth / 2) + uiAreaRect.x;
            float adLayoutTop = (adAreaHeight / 2 )+ uiAreaRect.y;
        }

        public static void HideGamePauseNativeAd()
        {
        }
        
        public static void ShowGameResultRectangleAd(GameObject canvas, GameObject uiArea)
        {
            Rect uiAreaRect = uiArea.GetComponent<RectTransform>().rect;

            CanvasScaler scaler = canvas.GetComponent<CanvasScaler>();
            float baseWidth = scaler.referenceResolution.x;

            int screenWidth = Screen.width;
            int screenHeight = Screen.height;
            Log.D("w:"+screenWidth+" h:"+screenHeight);

            float ratio = Screen.width / baseWidth;
            float uiAreaWidth = uiAreaRect.width * ratio;
            float uiAreaHeight = uiAreaRect.height * ratio;
            float adAreaHeight = Screen.height - uiAreaHeight;

            float adLayoutLeft = (uiAreaWidth - 300.0f) / 2.0f;
            float adLayoutTop = (adAreaHeight - 250.0f * Screen.dpi) / 2.0f;
            adLayoutTop = Mathf.Max(0, adLayoutTop);
            adLayoutTop += uiAreaHeight;
            Log.D("adLayoutLeft:"+adLayoutLeft+" adLayoutTop:"+adLayoutTop);

            #if UNITY_ANDROID && !UNITY_EDITOR
            using(AndroidJavaClass pluginClass = new AndroidJavaClass(AndroidPluginName))
            {
                pluginClass.CallStatic("showGameResultRectangleAd", baseWidth, uiAreaRect.width, uiAreaRect.height);
            }
            #endif
        }

        public static void HideGameResultRectangleAd()
		{
			#if UNITY_ANDROID && !UNITY_EDITOR
			using(AndroidJavaClass pluginClass = new AndroidJavaClass(AndroidPluginName))
			{
				pluginClass.CallStatic("hideGameResultRectangleAd");
			}
            #endif
        }

		/* よりeCPMのいい広告で動画を表示 */

		public static int GetMovieAdType()
		{
            #if UNITY_ANDROID && !UNITY_EDITOR
			using(AndroidJavaClass pluginClass = new AndroidJavaClass(AndroidPluginName))
			{
				return pluginClass.CallStatic<int>("getMovieAdType");
			}
            #endif

            return 0;
		}

        public static bool CanShowMaio()
        {
            #if UNITY_ANDROID && !UNITY_EDITOR
            using(AndroidJavaClass pluginClass = new AndroidJavaClass(AndroidPluginName))
			{
				return pluginClass.CallStatic<bool>("canShowMaio");
			}
            #endif

            return false;
        }

        /* Maioの動画を表示 */

        public static void ShowMaioMovieAd()
        {
            #if UNITY_ANDROID && !UNITY_EDITOR
			using(AndroidJavaClass pluginClass = new AndroidJavaClass(AndroidPluginName))
			{
				pluginClass.CallStatic("showMaioMovieAd");
			}
            #endif
        }

		/* トップに戻る際にインタースティシャル広告 */

		public static void ShowInterstitialAd()
		{
            #if UNITY_ANDROID && !UNITY_EDITOR
			using(AndroidJavaClass pluginClass = new AndroidJavaClass(AndroidPluginName))
			{
				pluginClass.CallStatic("showInterstitialAd");
			}
            #endif
		}

		/* SNS Share
            pluginインスタンスが常駐していること前提
        */

		public static void SNSShare(string text, string url)
		{
            #if UNITY_ANDROID && !UNITY_EDITOR
            using(AndroidJavaClass pluginClass = new AndroidJavaClass(AndroidPluginName))
            {
                pluginClass.CallStatic("shareSNS", text, url);
            }
            #endif
		}

		/* GooglePlay Game services */

		public static void ShowLeaderboard()
		{
			#if UNITY_ANDROID && !UNITY_EDITOR
			using(AndroidJavaClass pluginClass = new AndroidJavaClass(AndroidPluginName))
			{
				pluginClass.CallStatic("showLeaderboard");
			}
			#endif
		}

		public static void SendScoreToLeaderboard(int score)
		{
			#if UNITY_ANDROID && !UNITY_EDITOR
			using(AndroidJavaClass pluginClass = new AndroidJavaClass(AndroidPluginName))
			{
				pluginClass.CallStatic("sendScoreToLeaderboard", score);
			}
			#endif
		}

		public static void ShowAchievements()
		{
			#if UNITY_ANDROID && !UNITY_EDITOR
			using(AndroidJavaClass pluginClass = new AndroidJavaClass(AndroidPluginName))
			{
				pluginClass.CallStatic("showAchievements");
			}

            #elif UNITY_IPHONE && !UNITY_EDITOR

            _showAchievementUI();
		
			#endif
		}

		public static void UnlockAchievement(string achievementId)
		{
			#if UNITY_ANDROID && !UNITY_EDITOR

			using(AndroidJavaClass pluginClass = new AndroidJavaClass(AndroidPluginName))
			{
				pluginClass.CallStatic("unlockAchievement", achievementId);
			}
		    #endif
		}

        public static void SetStepAchievement(string achievementId, int step)
		{
			#if UNITY_ANDROID && !UNITY_EDITOR

			using(AndroidJavaClass pluginClass = new AndroidJavaClass(AndroidPluginName))
			{
				pluginClass.CallStatic("setAchievementStep", achievementId, step);
			}
		    #endif
		}

        public static void ShowReviewPage()
        {
            #if UNITY_ANDROID && !UNITY_EDITOR
            using(AndroidJavaClass pluginClass = new AndroidJavaClass(AndroidPluginName))
            {
                pluginClass.CallStatic("showReviewPage");
            }
            #endif
        }

        public static void ShowAppPage()
        {
            #if UNITY_ANDROID && !UNITY_EDITOR
            using(AndroidJavaClass pluginClass = new AndroidJavaClass(AndroidPluginName))
            {
                pluginClass.CallStatic("showAppsPage");
            }

            #elif UNITY_IPHONE && !UNITY_EDITOR
            _showAppsPage();
            #endif
        }

        public static void SendAdbrixEventStageComplete()
        {
            #if UNITY_ANDROID && !UNITY_EDITOR
            using(AndroidJavaClass pluginClass = new AndroidJavaClass(AndroidPluginName))
            {
                pluginClass.CallStatic("sendAdbrixEventStageComplete");
            }
            #endif
        }
        
	}
}
