/*
 * Fades a coin count's Text and Image together by stepping alpha each frame. FadeIn and FadeOut
 * only set the direction, and Update keeps stepping until the alpha reaches 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GakeNeko
{
    public class NumOfCoin : MonoBehaviour
    {
        private enum State
        {
            None,
            In,
            Out,
        };

        public float fadeSpeed;
        public Text text;
        public Image image;

        float fade;
        State state;

        void Start()
        {
            state = State.None;
        }

        // Update is called once per frame
        void Update()
        {
            if (state == State.In)
            {
                UpdateFadeIn();
            }
            else if (state == State.Out)
            {
                UpdateFadeOut();
            }
        }

        void UpdateFadeIn()
        {
            Color color = text.color;
            // The step is per frame, not per second, so fade length depends on frame rate:
            // fadeSpeed 0.05 takes 20 frames to go from 0 to 1.
            color.a += fadeSpeed;
            if (color.a >= 1.0f)
            {
                color.a = 1.0f;
                state = State.None;
            }
            text.color = color;
            // The image takes the text's whole color, RGB included, not only its alpha.
            image.color = color;
        }

        void UpdateFadeOut()
        {
            Color color = text.color;
            color.a -= fadeSpeed;
            if (color.a <= 0.0f)
            {
                color.a = 0.0f;
                state = State.None;
            }
            text.color = color;
            image.color = color;
        }

        public void FadeIn()
        {
            state = State.In;
        }

        public void FadeOut()
        {
            state = State.Out;
        }
    }
}
