using System.Runtime.InteropServices;
using UnityEngine;

namespace Belravio
{
    /// <summary>
    /// OS標準のアラートを表示するクラス
    /// </summary>
    public static class Alert
    {
        /// <summary>
        /// Androidの場合に使用するクラスの名前
        /// </summary>
        private const string JavaClassName = "jp.co.belravio.alert.AlertPlugin";
        
        /// <summary>
        /// AlertPlugin.mm を参照
        /// </summary>
        [DllImport("__Internal", EntryPoint = "_mgc_showAlert" )]
        static extern void _mgc_showAlert (string title, string message, string closeLabel);

        /// <summary>
        /// ネイティブのアラートの表示を行う
        /// </summary>
        /// <param name="title">アラートのタイトル</param>
        /// <param name="message">本文</param>
        /// <param name="closeLabel">閉じるボタンのラベル</param>
        /// <param name="toast">trueの時はトースト形式で表示する（Androidのみの機能）</param>
        public static void Show(string title, string message, string closeLabel = "OK", bool toast = false)
        {
            // An iOS device shows the native alert imported above (it has no toast); elsewhere
            // this goes through the Android plugin.
            #if UNITY_IPHONE && !UNITY_EDITOR
            _mgc_showAlert(title, message, closeLabel);
            #else
            using (var ajc = new AndroidJavaClass (JavaClassName))
            {
                if (toast)
                {
                    // Toast mode passes only the message, so title and closeLabel are ignored.
                    ajc.CallStatic("showToast", message);
                }
                else
                {
                    ajc.CallStatic("showAlert", title, message, closeLabel);
                }
            }
            #endif
        }
    }
}
