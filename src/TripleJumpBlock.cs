/*
 * Landing bounces the block, makes the player jump with an argument of 3 and plays the triple-jump
 * sound.
 */
using UnityEngine;

namespace GakeNeko
{
	public class TripleJumpBlock : BaseBlock
    {
        override public void ApplyBlockEffect(Player player)
        {
			Bounce();
            player.Jump(3);
			SoundManager.Instance.PlaySE(SoundManager.Instance.tripleJumpSE);
        }
    }
}
