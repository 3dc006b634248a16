using UnityEngine;

namespace Belravio
{
    /// <summary>
    /// シーンに1つだけ置くマネージャーの基底クラス
    /// </summary>
    /// <remarks>
    /// 最初に Awake したものを Instance として残し、シーンを読み直しても破棄しない。
    /// 読み直したシーンから来た2つ目は自分の GameObject を破棄し、Setup を呼ばない。
    /// </remarks>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// シーン内の唯一のインスタンス
        /// </summary>
        public static T Instance { get; private set; }

        void Awake()
        {
            // 破棄されたインスタンスは null と等しくなるので、その場合は新しいものを使う
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this as T;
            DontDestroyOnLoad(gameObject);
            Setup();
        }

        /// <summary>
        /// 初期化（最初のインスタンスで1回だけ呼ばれる）
        /// </summary>
        protected virtual void Setup()
        {
        }
    }
}
