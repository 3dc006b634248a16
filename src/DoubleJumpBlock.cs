/*
 * Landing bounces the block, makes the player jump with an argument of 2 and plays the double-jump
 * sound.
 */
using UnityEngine;

namespace GakeNeko
{
    public class DoubleJumpBlock : BaseBlock
    {
        override public void ApplyBlockEffect(Player player)
        {
            Bounce();
            player.Jump(2);
            SoundManager.Instance.PlaySE(SoundManager.Instance.doubleJumpSE);
        }
    }
}
