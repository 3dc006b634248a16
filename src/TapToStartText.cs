/*
 * Runs two endless one-second loops. The text fades in, waits a second, fades out and fades in
 * again, while the finger image shifts down 10 units and back every second.
 */
using UnityEngine;

namespace GakeNeko
{
    public class TapToStartText : MonoBehaviour
    {
        public FadeUI text;
        public GameObject finger;

        void Start()
        {
            this.text.FadeIn(this.OnCompleteFadeIn);
            this.FingerUp();
        }

        void OnCompleteFadeIn()
        {
            // Invoke looks methods up by name, so renaming FadeOut, FingerUp or FingerDown breaks
            // these loops.
            this.Invoke("FadeOut", 1.0f);
        }

        void OnCompleteFadeOut()
        {
            this.text.FadeIn(this.OnCompleteFadeIn);
        }

        void FadeOut()
        {
            this.text.FadeOut(this.OnCompleteFadeOut);
        }

        void FingerUp()
        {
            this.FingerMove(10.0f);
            this.Invoke("FingerDown", 1.0f);
        }

        void FingerDown()
        {
            this.FingerMove(-10.0f);
            this.Invoke("FingerUp", 1.0f);
        }

        void FingerMove(float move)
        {
            Vector3 localPosition = this.finger.transform.localPosition;
            // The move is subtracted, so FingerUp lowers the finger by 10 and FingerDown raises it
            // back.
            localPosition.y -= move;
            this.finger.transform.localPosition = localPosition;
        }
    }
}
