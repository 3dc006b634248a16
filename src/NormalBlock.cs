/*
 * Landing bounces the block and makes the player jump with an argument of 1.
 */
using UnityEngine;

namespace GakeNeko
{
	public class NormalBlock : BaseBlock
	{
        // アクセサ
		override public void ApplyBlockEffect(Player player)
		{
			Bounce();
			player.Jump(1);
		}        
	}
}
