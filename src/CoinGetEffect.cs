/*
 * Destroys its own object once the star particle system's duration has passed after Start.
 */
using UnityEngine;

namespace GakeNeko
{
    public class CoinGetEffect : MonoBehaviour
    {
        public ParticleSystem star;

        // Unityコールバック
        void Start()
        {
            Destroy(gameObject, star.duration);
        }
    }
}
