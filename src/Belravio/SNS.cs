using System;
using UnityEngine;
using System.Runtime.InteropServices;

namespace Belravio
{
    /// <summary>
    /// Each post creates a new GameObject with this component so the native side can send its
    /// result back through Unity messaging.
    /// </summary>
    public class SNS : MonoBehaviour
    {
        /// <summary>
        /// Androidの場合に使用するクラスの名前
        /// </summary>
        private const string JavaClassName = "jp.co.belravio.sns.SNSPlugin";

        /// <summary>
        /// SNSの投稿完了時に呼び出されるメソッド
        /// </summary>
        private Action<SNSResult> CompleteAction { get; set; }

        /// <summary>
        /// SharedService.mm を参照
        /// </summary>
		[DllImport("__Internal", EntryPoint="_mgc_postTwitter" )]
        static extern void _mgc_postTwitter(string message, string url);

        /// <summary>
        /// SharedService.mm を参照
        /// </summary>
        [DllImport("__Internal", EntryPoint="_mgc_postFacebook" )]
        static extern void _mgc_postFacebook(string message, string url);

        /// <summary>
        /// Twitterの呼び出し
        /// </summary>
        public static void PostTwitter(string message, string url, Action<SNSResult> completeAction = null)
        {
            // The callback object is created before the native call, so it exists even if that
            // call throws, and it stays until CompletePost runs.
            CreateCallbackObject (completeAction);

            #if UNITY_IPHONE && !UNITY_EDITOR
            _mgc_postTwitter(message, url);
            #else
            using (var ajc = new AndroidJavaClass(JavaClassName))
            {
                ajc.CallStatic("postTwitter", message, url);
            }
            #endif
        }

        /// <summary>
        /// Facebookの呼び出し
        /// </summary>
        public static void PostFacebook(string message, string url, Action<SNSResult> completeAction = null)
        {
            CreateCallbackObject (completeAction);

            #if UNITY_IPHONE && !UNITY_EDITOR
            _mgc_postFacebook(message, url);
            #else
            using (var ajc = new AndroidJavaClass (JavaClassName))
            {
                // Only the URL is passed to the Android Facebook call, and the message is dropped.
                ajc.CallStatic ("postFacebook", url);
            }
            #endif
        }

        private static void CreateCallbackObject(Action<SNSResult> completeAction)
        {
            // The native side finds this object by its name. If several posts are pending, several
            // objects share that name.
            GameObject cbObject = new GameObject ("BelravioSNSCallBack");
            SNS sns = cbObject.AddComponent<SNS> ();
            sns.CompleteAction = completeAction;
        }

        /// <summary>
        /// SNSへの投稿が完了したら呼ばれる
        /// </summary>
        /// <param name="result">投稿結果</param>
        private void CompletePost(string result)
        {
            if (CompleteAction != null)
            {
                // Result codes: 0 done, 1 cancelled, 2 no account, 3 no app to handle the intent.
                // Other codes call no callback.
                if ("0".Equals (result))
                {
                    CompleteAction (SNSResult.Done);
                }
                else if ("1".Equals (result))
                {
                    CompleteAction (SNSResult.Cancelled);
                }
                else if ("2".Equals (result))
                {
                    CompleteAction (SNSResult.NotAccount);
                }
                else if ("3".Equals (result))
                {
                    CompleteAction(SNSResult.NoIntentApp);
                }
            }

            // The object is destroyed whatever the result, so each callback object handles exactly
            // one post.
            Destroy (gameObject);
        }
    }
}
