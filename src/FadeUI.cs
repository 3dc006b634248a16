/*
 * Moves a Graphic's alpha toward 1 or 0 each frame while a fade is running, then stops and runs
 * the optional callback once. FadeIn and FadeOut only set the direction and the callback, and
 * Update does the work. A new call replaces any pending callback without running it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GakeNeko
{
    /// <summary>
    /// UIのアルファをフェードさせる。今のアルファから始めるので、途中で逆向きにしても続きから戻る。
    /// </summary>
    public class FadeUI : MonoBehaviour
    {
        private enum State
        {
            In,
            Out,
            Stop,
        }

        /// <summary>
        /// 1秒あたりのアルファ変化量（0から1まで0.5秒）
        /// </summary>
        private const float fadeSpeed = 2.0f;

        public delegate void FadeAction();

        public Graphic graphic;

        private State state = State.Stop;
        private FadeAction postAction;

        void Awake()
        {
            // 未設定なら同じオブジェクトのGraphicを使う
            if (this.graphic == null)
            {
                // This is only a fallback, so a graphic assigned before Awake is kept.
                this.graphic = this.GetComponent<Graphic>();
            }
        }

        void Update()
        {
            if (this.state == State.Stop)
            {
                return;
            }

            Color color = this.graphic.color;
            float step = fadeSpeed * Time.deltaTime;
            float target = (this.state == State.In) ? 1.0f : 0.0f;
            // At 60 fps the step is 2 / 60, about 0.033. Fading in from 0.4 gives about 0.433 on
            // the next frame. Clamp01 lands the value exactly on 1 or 0.
            color.a = Mathf.Clamp01((this.state == State.In) ? color.a + step : color.a - step);
            this.graphic.color = color;

            // The exact equality works only because of the clamp above, and every fade ends on its
            // target.
            if (color.a == target)
            {
                // コールバックが次のフェードを始めてもよいように、先に止めてから呼ぶ
                FadeAction action = this.postAction;
                // State and callback are cleared before the call, so a callback that starts a new
                // fade keeps it instead of having it wiped afterwards.
                this.state = State.Stop;
                this.postAction = null;
                if (action != null)
                {
                    action();
                }
            }
        }

        // --------------------------------------------------
        // フェードイン（表示）
        // --------------------------------------------------
        public void FadeIn(FadeAction post = null)
        {
            // If the alpha is already 1, the next Update reaches the target at once and runs post
            // in that frame.
            this.state = State.In;
            this.postAction = post;
        }

        // --------------------------------------------------
        // フェードアウト（非表示）
        // --------------------------------------------------
        public void FadeOut(FadeAction post = null)
        {
            this.state = State.Out;
            this.postAction = post;
        }
    }
}
