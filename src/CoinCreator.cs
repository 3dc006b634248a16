/*
 * Scatters coins over stage rows as they are built. PutCoin is called once per row and acts only
 * after a random run of rows has passed. It then finds cells on that row that hold a normal block
 * backed by blocks in the previous row, picks one at random, and creates the coin prefab above it
 * as a child. Setup must run before the first PutCoin to choose the first interval, and Cleanup
 * destroys all coins and resets both counters.
 */
using UnityEngine;
using System.Linq;
using Belravio;

namespace GakeNeko
{
	public class CoinCreator : MonoBehaviour {
		public GameObject coinInstance;

        // 次にコインを生成できる連続数
        public int minInterval = 5;
        public int maxInterval = 10;
        /// <summary>
        /// Cleanup leaves this at 0, so a PutCoin before Setup acts on the very first row.
        /// </summary>
        private int nextInterval = 0;

		// 現在までのカウント
		private int intervalCounter = 0;

        public void Cleanup()
        {
            // インスタンスを全部消す
            foreach (Transform child in transform)
            {
                Destroy(child.gameObject);
            }
            nextInterval = 0;
            intervalCounter = 0;
        }

        public void Setup()
		{
            // 次に生成する場所を決めておく。
            SetupNextInterval();
		}

        // 次に生成を行う間隔を求める
        private void SetupNextInterval()
        {
            // 次のインターバルの長さをランダムで決める。
            nextInterval = UnityEngine.Random.Range(minInterval, maxInterval);
            // 生成しないカウンターはゼロに戻す	
            intervalCounter = 0;
        }

        public void PutCoin(StageData stageData, int currentRow)
		{
			// The early returns below do not reset the counter, so once the interval is reached
			// every later row tries again until a coin is placed.
			intervalCounter += 1;
			
			// 設定された間隔でのみ生成
			if(intervalCounter < nextInterval) { return; }
			
            if(currentRow < 0 || currentRow >= stageData.rows.Count) { return; }		// 移動範囲外
			if(CoinManager.Instance.GetNowCoin() >= GameConstants.MaxCoin) { return; }	// 所持数上限
			
			// 行とインデックスを決める
			var scanRow = stageData.rows[currentRow];
            // Each cell is judged against the row before it.
            var preScanRow = stageData.rows[currentRow - 1];

            // 指定した行で生成できる場所か検索する。
            var fitIndexList = new System.Collections.Generic.List<int>(5);
			for(int i = 0 ; i < scanRow.Count ; i++) {
				// Even and odd rows are offset from each other, so which cells in the previous row
				// get checked depends on this parity.
				bool isEvenRow = ((currentRow & 1) == 0);
                if (IsAbleToPutCoin(preScanRow, scanRow, i, isEvenRow))
                {
                    fitIndexList.Add(i);
                }
            }

            // 生成地点が見つからないのは中止。
            if (fitIndexList.Count == 0)
            {
                return;
            }

			// 生成地点をランダムで決める
            int randomIndex = Random.Range(0, fitIndexList.Count);
			int index = fitIndexList[randomIndex];

            // 生成位置計算
            Vector3 instancePos = StageCreator.GetStartBlockPosition(currentRow);
            // Each index step moves one unit toward −x and +z from the row's start block, e.g.
            // index 3 shifts the coin by (−3, 0, +3).
            instancePos.x -= index;
            instancePos.y += 0.75f;     // ブロック上＝1.5ユニット上に浮かぶように
            instancePos.z += index;

            // 生成処理
            CreateCoinInstance(instancePos);

			// 次の生成にかかる行数を決める。
			SetupNextInterval();
		}

        // 指定インデックスがコイン座標になれるかチェックする。
        private bool IsAbleToPutCoin(System.Collections.Generic.List<int> prevRow, System.Collections.Generic.List<int> currentRow, int index, bool isEvenRow)
        {
            // 起点がnullだったら生成しない。
            if (prevRow == null)
            {
                return (false);
            }

            // 生成されている座標でないと生成しない。
            if (currentRow[index] != BlockType.NormalBlock)
            {
                return (false);
            }

            // 偶数行の右端と奇数行の左端は生成しない。
            if (!isEvenRow && index == 4)
            {
                return (false);
            }

            // For example, index 2 on an even row needs prevRow[1] and prevRow[2], and index 3 on
            // an odd row needs prevRow[3] and prevRow[4].
            if (isEvenRow)
            {
                // 偶数行の場合

                // 偶数行の左端については、手前のブロックをチェック
                if (index == 0)
                {
                    // The left edge of an even row has only prevRow[0] beside it.
                    return !(prevRow[0] == BlockType.None);
                }

                // 偶数行の右端についても、手前のブロックをチェック
                if (index == 4)
                {
                    // Index 4 on an even row checks only prevRow[3].
                    return !(prevRow[3] == BlockType.None);
                }

                // それ以外の場合は、真上と右上をチェック
                return (prevRow[index - 1] != BlockType.None)
                    && (prevRow[index] != BlockType.None);
            }

            // 奇数行（左端はないはず）。

            // 真上と右上をチェック
            return (prevRow[index] != BlockType.None)
                && (prevRow[index + 1] != BlockType.None);
        }

        // コインの実際の生成
        private void CreateCoinInstance(Vector3 position)
		{
			// ここで生成。
			GameObject coin = GameObject.Instantiate(coinInstance);
			coin.transform.position = position;
			// Parenting under this object lets Cleanup destroy the coin.
			coin.transform.parent = transform;
		}
	}
}
