/*
 * Goal block: Start tints it from a fixed hex color. Landing calls the player's goal handler,
 * spawns the effect prefab 1.25 units above the block as its child, and plays the goal sound,
 * without a bounce.
 */
using UnityEngine;

namespace GakeNeko
{
	public class GoalBlock : BaseBlock
	{
		// プロパティ
		private const string colorHexString = "#FFFFFFFF";
		public GameObject effect;
		
		// Unityコールバック
		void Start()
		{
			// 色
			Color color;
			if (ColorUtility.TryParseHtmlString(colorHexString, out color))
				GetComponent<MeshRenderer>().material.color = color;
		}
		
		// ブロック効果追加
		public override void ApplyBlockEffect(Player player)
		{
			player.OnGoal();
			ShowEffect();
		}
		
		// エフェクト生成
		private void ShowEffect()
		{
			GameObject effectObject = GameObject.Instantiate(effect);
			effectObject.transform.SetParent(transform);
			Vector3 pos = transform.position;
			pos.y += 1.25f;
			effectObject.transform.position = pos;

			SoundManager.Instance.PlaySE(SoundManager.Instance.goalSE);
		}
	}
}
