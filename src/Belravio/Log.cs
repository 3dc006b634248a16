using UnityEngine;

namespace Belravio
{
    /// <summary>
    /// ログ出力
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// デバッグログ
        /// </summary>
        public static void D(string message)
        {
            Debug.Log(message);
        }

        /// <summary>
        /// 警告ログ
        /// </summary>
        public static void W(string message)
        {
            Debug.LogWarning(message);
        }
    }
}
