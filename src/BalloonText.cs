/*
 * Fills a text balloon with one message picked at random from
 * GakeNekoConstants.BalloonText.Messages when Setup is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GakeNeko
{
    public class BalloonText : BalloonBase
    {
        public Text text;

        // --------------------------------------------------
        // OnDestory
        // --------------------------------------------------
        void OnDestroy()
        {
            this.text = null;
        }

        // --------------------------------------------------
        // 初期化
        // --------------------------------------------------
        public void Setup()
        {
            // Int Random.Range excludes the maximum, so every message can be picked; Messages must
            // hold at least one entry.
            int index = UnityEngine.Random.Range(0, GakeNekoConstants.BalloonText.Messages.Length);

            this.text.text = GakeNekoConstants.BalloonText.Messages[index];
        }
    }
}
