/*
 * Shared tuning values: the camera compares jump speed against DefaultJumpSpeed to pick its follow
 * multiplier, and coin spawning stops once the held count reaches MaxCoin.
 */
using UnityEngine;

namespace GakeNeko
{
    // 挙動に関する定数を集めたクラス

    public class GameConstants : MonoBehaviour
    {
        public const float MinJumpSpeed = 1.0f;
		public const float DefaultJumpSpeed = 2.6f;
		public const float JumpFasterValue = 0.5f;      // ファスター
		public const float JumpSlowlyValue = -0.5f;      // スロー

        // ブロック関係
        public const int MaxBlockSize = 5;

		// コイン
		public const int MaxCoin = 999;				// 所持数上限
    }
}
