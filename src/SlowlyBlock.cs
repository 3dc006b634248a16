/*
 * Landing bounces the block, lowers the player's speed, makes one jump, shows the slow effect and
 * plays the speed-down sound.
 */
using UnityEngine;

namespace GakeNeko
{
	public class SlowlyBlock : BaseBlock
	{
		override public void ApplyBlockEffect(Player player)
		{
			Bounce();
			player.SetSpeedSlowly();
			player.Jump(1);
			player.ShowSlowlyEffect();
			SoundManager.Instance.PlaySE(SoundManager.Instance.speedDownSE);
		}
	}
}
