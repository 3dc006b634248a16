/*
 * Fades a full-screen Image in or out and then runs an optional callback. StartFade sets the
 * direction, stores the callback and resets the timer. Each Update advances the timer and writes a
 * lerped alpha into the image; after one second it stops and fires the callback once. CutIn and
 * CutOut set the alpha at once and stop any running fade without calling its callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GakeNeko
{
    public class Fade : MonoBehaviour
    {
        public enum FadeState
        {
            In,
            Out,
            Stop,
        }
        /// <summary>
        /// Lerp clamps its factor to 0..1, so the alpha reaches its end after 1/1.75, about 0.57
        /// seconds. The callback still waits the full second.
        /// </summary>
        private const float fadeSpeed = 1.75f;

        public Image fadeImage;

        private FadeState state;
        private float time;
        public delegate void PostAction();
        private PostAction postAction;

        void Start()
        {
            state = FadeState.Stop;
            time = 0.0f;
            postAction = null;
        }

        // Update is called once per frame
        void Update()
        {
            if (state == FadeState.Stop) return;

            time += Time.deltaTime;
            float alpha = 0.0f;
            if( state == FadeState.In ){
                alpha = CalcFadeInAlpha();
            }else{
                alpha = CalcFadeOutAlpha();
            }

            Color color = fadeImage.color;
            color.a = alpha;
            fadeImage.color = color;

            // The callback is cleared before it runs so it fires only once, and a callback that
            // starts a new fade keeps that fade's callback.
            if( time >= 1.0f ){
                state = FadeState.Stop;
                PostAction action = postAction;
                postAction = null;
                if( action != null ){
                    action();
                }
            }
        }

        /// <summary>
        /// 指定したフェードを実行
        /// </summary>
        /// <param name="fadeState"></param>
        public void StartFade(FadeState fadeState, PostAction post=null)
        {
            state = fadeState;
            postAction = post;
            time = 0.0f;
        }

        /// <summary>
        /// 即時切り替え
        /// </summary>
        public void CutIn()
        {
            Color color = fadeImage.color;
            color.a = 0.0f;
            fadeImage.color = color;
            state = FadeState.Stop;
        }

        /// <summary>
        /// 即時切り替え
        /// </summary>
        public void CutOut()
        {
            Color color = fadeImage.color;
            color.a = 1.0f;
            fadeImage.color = color;
            state = FadeState.Stop;
        }

        private float CalcFadeInAlpha()
        {
            // Fade in goes from opaque to clear: at time 0.4 the factor is 0.7 and the alpha is
            // 0.3.
            return Mathf.Lerp(1.0f, 0.0f, time * fadeSpeed);
        }

        private float CalcFadeOutAlpha()
        {
            return Mathf.Lerp(0.0f, 1.0f, time * fadeSpeed);
        }
    }
}
