/*
 * Integer codes for the contents of cells in stage rows; None (0) marks an empty cell, and coin
 * placement compares cells against NormalBlock and None.
 */
using UnityEngine;

namespace GakeNeko
{
	// ブロックの種類
	public class BlockType
	{
		public const int None = 0;					// なし
		public const int NormalBlock = 1;           // 通常
		public const int GoalBlock = 2;             // ゴール地点
		public const int FallBlock = 3;             // 落ちるブロック
		public const int FasterBlock = 4;			// スプリント
		public const int SlowlyBlock = 5;			// スロー
		public const int DoubleJumpBlock = 6;       // ダブルジャンプ
        public const int TripleJumpBlock = 7;       // トリプルジャンプ
	}
}
