/*
 * Draws a full-screen black overlay through immediate-mode GUI and fades it in or out, then runs
 * an optional action. Update advances time from 0 to 1 while a fade runs; OnGUI turns time into
 * alpha; when time reaches 1 the state stops and the stored action runs once. A stopped fade keeps
 * drawing its last alpha, so a fade-out leaves the screen black until a fade-in.
 */
using UnityEngine;

namespace GakeNeko
{
    public class FadeManager : Belravio.Singleton<FadeManager>
    {
        public delegate void FadeAction();
        /// <summary>
        /// Alpha reaches its end value at time 1/2.5 = 0.4 seconds, but the state stops and the
        /// action runs only at 1.0 second.
        /// </summary>
        private const float speed = 2.5f;
        public enum State
        {
            In = 0,
            Out,    
            Stop
        }
        /// <summary>
        /// Not set in Start, so it begins as In (value 0) with time 0 and the game opens with a
        /// fade-in.
        /// </summary>
        private State state;
        private float time;
        private Color fadeColor;
        private Rect screenRect;
        private FadeAction postAction;
        void Start()
        {
            fadeColor = Color.black;
            // Captured once at Start, so later screen size changes are not picked up.
            screenRect = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
            postAction = null;
        }
        void Update()
        {
            if(state != State.Stop)
            {
                time += Time.deltaTime;
            }
            if(time >= 1.0f)
            {
                FadeAction action = state != State.Stop ? postAction : null;
                // Cleared and stopped before running, so the action fires only once per fade and
                // may start the next fade.
                postAction = null;
                state = State.Stop;
                if (action != null)
                {
                    action();
                }
            }
        }
        void OnGUI()
        {
            if(state == State.Stop)
            {
                // Once stopped, the overlay is drawn only while its last alpha is above zero.
                if(fadeColor.a > 0.0f)
                {
                    GUI.color = fadeColor;
                    GUI.DrawTexture(screenRect, Texture2D.whiteTexture);
                }
                return;
            }
            float alpha = 0.0f;
            if(state == State.In)
            {
                // Lerp clamps its third argument, so alpha holds at the end value from 0.4 to 1.0
                // seconds.
                alpha = CalcFadeInAlpha();
            }
            else
            {
                alpha = CalcFadeOutAlpha();
            }
            fadeColor.a = alpha;
            GUI.color = fadeColor;
            GUI.DrawTexture(screenRect, Texture2D.whiteTexture);
        }
        public void CutIn()
        {
            // Time 1 makes OnGUI draw the end alpha at once and lets the next Update stop the
            // state.
            time = 1.0f;
            state = State.In;
        }
        public void CutOut()
        {
            time = 1.0f;
            state = State.Out;
        }
        public void FadeIn(FadeAction post = null)
        {
            StartFade(State.In, post);
        }
        public void FadeOut(FadeAction post = null)
        {
            StartFade(State.Out, post);
        }
        private void StartFade(State fadeState, FadeAction post = null)
        {
            state = fadeState;
            // Replaces any pending action; only the latest fade's action runs.
            postAction = post;
            time = 0.0f;
        }
        private float CalcFadeInAlpha()
        {
            return Mathf.Lerp(1.0f, 0.0f, time * speed);
        }
        private float CalcFadeOutAlpha()
        {
            return Mathf.Lerp(0.0f, 1.0f, time * speed);
        }
    }
}
