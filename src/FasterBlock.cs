/*
 * Landing bounces the block, raises the player's speed, makes one jump, shows the faster effect
 * and plays the speed-up sound.
 */
using UnityEngine;

namespace GakeNeko
{
	public class FasterBlock : BaseBlock
	{
		override public void ApplyBlockEffect(Player player)
		{
			Bounce();
			player.SetSpeedFaster();
			player.Jump(1);
			player.ShowFasterEffect();
			SoundManager.Instance.PlaySE(SoundManager.Instance.speedUpSE);
		}
	}
}
