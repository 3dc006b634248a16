/*
 * Particle effect switched on and off with its object: Show activates it and restarts the
 * particles from time zero, and Stop halts them and deactivates the object.
 */
using UnityEngine;

namespace GakeNeko
{
	public class SpeedEffect : MonoBehaviour
	{
		// 開始
		public void Show()
		{
			gameObject.SetActive(true);
			dropParticle.time = 0.0f;
			dropParticle.Play();
		}

		public void Stop()
		{
			gameObject.SetActive(false);

			dropParticle.Stop();
			dropParticle.time = 0.0f;
		}

		public ParticleSystem dropParticle;
	}
}
