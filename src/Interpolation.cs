/*
 * Easing curves that map a time from 0 to 1.
 */
using UnityEngine;

namespace GakeNeko
{
    public static class Interpolation{
        public static float EaseIn (float time)
        {
            return time * time;
        }
        
        public static float EaseOut (float time)
        {
            return time * (2 - time);
        }

        public static float Berp (float start, float end, float value)
        {
            value = Mathf.Clamp01(value);
            // Berp overshoots and then settles. A value of 0.5 gives about 1.05, past end, while 0
            // gives start and 1 gives end exactly.
            value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
            return start + (end - start) * value;
        }
    }
}
