/*
 * Builds a stage's block field from StageData. CreateStage clears the previous stage, loads the
 * data and applies the colour pattern and skybox. It then places the home platform and
 * instantiates one RowBlock per data row, leaving only the first twelve active. As the player
 * descends, UpdateBlocks hides passed rows, hides the home platform once, and activates further
 * rows while placing their coins. It tracks progress with numberOfCreatedRow, the index of the
 * last row shown.
 */
using UnityEngine;
using System.Collections.Generic;
using Belravio;
using UnityEngine.UI;
using LitJson;

namespace GakeNeko
{
	public class StageCreator : MonoBehaviour 
	{
		/// <summary>
		/// A row is hidden once its rowNo falls more than this many below currentRow.
		/// </summary>
		private const int NumOfRemoveRow = 5;
		// ブロック1段で生成するブロック数
		private const int NumOfAddRow = 11;

		public Transform rootTransform;
		public GameObject[] blockInstances;
		public RowBlock rowInstance;
		public CoinCreator coinCreator;

		public string[] blockColors;
		public Material blockBaseMaterial;
		public Material[] skyboxMaterials;

		public GameObject homeGround;

		public BackgroundController backgroundController;

		public GameObject jumpDoubleObject;
		public GameObject jumpTripleObject;

		private StageData stageData;
		private int numberOfCreatedRow;

		public DevStageLoader devStageLoader;

		private List<RowBlock> rows;

		public void CreateStage(int stageNo)
		{
			Cleanup();
			coinCreator.Cleanup();

			stageData = devStageLoader.LoadStageData(stageNo);

			coinCreator.Setup();

			Material skyboxMaterial = GetSkyboxMaterial();
			backgroundController.SetupStarSize(0.01f, 0.225f);
			backgroundController.SetupBackground(skyboxMaterial);

			// ホーム台を生成
			CreateHomeGround();

			// ブロック1段を生成
			// 先頭から11ブロックが画面上に見えるので、11ブロック以上は非表示にしておく
			rows = new List<RowBlock>();
			int length = stageData.rows.Count;
			for ( int i=0 ; i<length ; ++i )
			{
				CreateRowBlock(i);
				// Indices 0 to 11 stay active, which matches numberOfCreatedRow being set to 11
				// below; that assignment replaces the value CreateRowBlock recorded for the last
				// row.
				if ( i > NumOfAddRow )
				{
					rows[i].gameObject.SetActive(false);
				}
			}
			numberOfCreatedRow = NumOfAddRow;
		}

		// 今回生成するステージの最大ブロック数を取得する
		public int GetMaxRow()
		{
			if ( stageData != null && stageData.rows != null )
			{
				return stageData.rows.Count;
			}
			return 0;
		}

		// ブロックの描画状態を変える
		public void UpdateBlocks(int currentRow)
		{
			// 表示し始める先頭ブロック
			int topVisibleBlock = currentRow - NumOfRemoveRow;
			// The home platform is looked up and hidden only when currentRow is exactly 5.
			if ( topVisibleBlock == 0 )
			{
				// ゲーム開始直後は足場を消しておく
				Transform home = rootTransform.FindChild("HomeGround");
				if ( home != null )
				{
					home.gameObject.SetActive(false);
				}
			}

			// 通過したブロックを非表示にする
			int length = rows.Count;
			for ( int i=0 ; i<length ; ++i )
			{
				RowBlock row = rows[i];
				if ( row.rowNo < topVisibleBlock )
				{
					row.gameObject.SetActive(false);
				}
			}

			// 非表示状態のブロックを表示させる
			// 追加するブロックがなければ何もしない
			if ( numberOfCreatedRow >= stageData.rows.Count-1 )
			{
				return;
			}

			// With 100 rows, numberOfCreatedRow 11 and currentRow 8, endRow is 19, so rows 12 to
			// 18 are activated and given coins.
			int endRow = currentRow + NumOfAddRow;
			endRow = Mathf.Min(endRow, stageData.rows.Count);
			for ( int i=numberOfCreatedRow+1 ; i<endRow ; ++i )
			{
				RowBlock row = rows[i];
				row.gameObject.SetActive(true);
				numberOfCreatedRow = i;

				coinCreator.PutCoin(stageData, i);
			}
		}

		// 前回作成したステージをクリーンアップする
		private void Cleanup()
		{
			stageData = null;
			numberOfCreatedRow = -1;

			if ( rows != null )
			{
				rows.Clear();
				rows = null;
			}

			// rootTransformに紐づいているブロックを全て削除する
			foreach (Transform t in rootTransform)
			{
				GameObject.Destroy(t.gameObject);
			}
		}

		// ホーム台の生成＋配置
		private void CreateHomeGround()
		{
			GameObject home = Instantiate(homeGround);
			home.transform.parent = rootTransform;
			home.name = "HomeGround";

			MeshRenderer renderer = home.GetComponent<MeshRenderer>();
			renderer.material = GetNormalBlockMaterial();
		}

		// ブロック1段を生成
		private void CreateRowBlock(int numberOfRow)
		{
			// ブロック1段分のデータを取得
			List<int> blocks = stageData.rows[numberOfRow];
			
			// ブロック1個目の座標を取得
			Vector3 position = GetStartBlockPosition(numberOfRow);

			// ブロック1段を生成
			RowBlock rowBlock = Instantiate(rowInstance);
			rowBlock.rowNo = numberOfRow;
			rowBlock.transform.position = Vector3.zero;
			rowBlock.transform.parent = rootTransform;
			rows.Add(rowBlock);

			// ブロック数を生成
			int numberOfBlocks = 0;
			foreach (int blockType in blocks)
			{
				if ( blockType != BlockType.None )
				{
					// On odd rows only the first four slots can hold a block; the counter also
					// advances for empty slots, so a later entry on an odd row is dropped even if
					// earlier slots were None.
					if ( (numberOfRow & 1) != 1 || numberOfBlocks < 4 )
					{
						GameObject block = MakeBlock(blockType, position);
						block.transform.parent = rowBlock.transform;

						if ( blockType == BlockType.DoubleJumpBlock )
						{
							// 特殊ブロック：2段ジャンプ
							GameObject obj = MakeDoubleJumpObject(position);
							obj.transform.parent = block.transform;
						}
						else if ( blockType == BlockType.TripleJumpBlock )
						{
							// 特殊ブロック：3段ジャンプ
							GameObject obj = MakeTripleJumpObject(position);
							obj.transform.parent = block.transform;
						}
					}
				}

				// 1個目のブロックが生成されているため、1個の段差をずらし、次のブロックを生成する
				position.x -= 1;
				position.z += 1;

				++numberOfBlocks;
			}

			// 最終生成行を記録しておく
			numberOfCreatedRow = numberOfRow;
		}

		// 最初のブロックを生成する座標を取得する
		public static Vector3 GetStartBlockPosition(int row)
		{
			// 縦行フィールドから目的のブロックが配置される座標を求める
			float position = row / 2;
			
			int skinny = 2;
			Vector3 result = Vector3.zero;
			result.x = position + skinny;
			result.y = -row;
			result.z = position - (skinny - (row & 1));
			
			return result;
		}
		
		// ブロックを生成する
		private GameObject MakeBlock( int blockType, Vector3 position )
		{
			GameObject obj = Instantiate( blockInstances[blockType] );
			obj.transform.position = position;

			if ( blockType == BlockType.NormalBlock || blockType == BlockType.DoubleJumpBlock || blockType == BlockType.TripleJumpBlock )
			{
				MeshRenderer renderer = obj.GetComponent<MeshRenderer>();
				renderer.material = GetNormalBlockMaterial();
			}
			return obj;
		}

		// 2段ジャンプブロックを設置
		private GameObject MakeDoubleJumpObject(Vector3 position)
		{
			GameObject obj = Instantiate(jumpDoubleObject);

			// Only the double-jump marker is lifted 0.6 above its block; the triple-jump marker
			// sits at the block position.
			position.y += 0.6f;

			obj.transform.position = position;
			return obj;
		}

		private GameObject MakeTripleJumpObject(Vector3 position)
		{
			GameObject obj = Instantiate(jumpTripleObject);
			obj.transform.position = position;
			return obj;
		}

		// ステージ番号からパターン番号を算出する
		private int GetColorPatternIndex()
		{
			// Stage 1 uses pattern 0, and with five colours stage 7 uses (7 - 1) % 5 = 1;
			// skyboxMaterials is indexed the same way, so it needs as many entries as blockColors.
			return (stageData.stageNo - 1) % blockColors.Length;
		}

		private Material GetNormalBlockMaterial()
		{
			Color color = new Color();
			ColorUtility.TryParseHtmlString( blockColors[GetColorPatternIndex()], out color);
			// The shared base material is recoloured and returned, so the home platform and all
			// normal and jump blocks share one material and colour.
			this.blockBaseMaterial.color = color;
			
			return blockBaseMaterial;
		}

		private Material GetSkyboxMaterial()
		{
			return skyboxMaterials[GetColorPatternIndex()];
		}

		private StageData LoadStageDataFile(int stageNo)
		{
			string fileName = MakeStageDataFileName(stageNo);
			TextAsset textAsset = Resources.Load("StageData/" + fileName) as TextAsset;

			StageData data = JsonMapper.ToObject<StageData>(textAsset.text);
			return data;
		}

		private string MakeStageDataFileName(int stageNo)
		{
			return "stage_" + stageNo.ToString("D3");
		}
	}

	public class StageData
	{
		public int stageNo;
		public int bgColor;
		public int blockColor;
		
		// json(C#) 2次元リスト 確かめた
		public List<List<int>> rows;
	}
	
	public class BlockRowData
	{
		public List<int> blocks;
	}
}
