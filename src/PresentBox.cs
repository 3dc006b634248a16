/*
 * Drives one prize box on the roulette. It moves kinematically until SetupStop slides it to a
 * target x, gives a short shake and then tells RouletteController it has stopped. Open plays its
 * animation, and Disappear and Fall hand it to physics with an upward push. Once it drops below y
 * = -50, it destroys itself.
 */
using UnityEngine;

namespace GakeNeko
{
	public class PresentBox : MonoBehaviour 
	{
        private enum State
        {
            Moving,
            Breaking,
            Stopped,
            Bounce,
        }

		private Animator animator;

		private Rigidbody boxRigidbody;

        public int index;

		private State state;

		/* 停止時の移動用 */

		private float sourcePosX;

		private float destPosX;

		private float time;

		private float speed;

		public RouletteController rouletteController;

		void Start () 
		{
			animator = GetComponent<Animator>();
			animator.enabled = false;

			boxRigidbody = GetComponent<Rigidbody>();
			boxRigidbody.isKinematic = true;

			state = State.Moving;
		}

		void Update()
		{
			if(state == State.Breaking)
			{
				UpdateBreaking();
			}
			else if(state == State.Bounce)
			{
				UpdateBounce();
			}
			else if(transform.position.y < -50.0f)
			{
				Destroy(gameObject);
			}
		}

		public void SetupStop(float targetX)
		{
			state = State.Breaking;
			time = 0.0f;
			sourcePosX = transform.position.x;
			destPosX = targetX;
		}

		private void UpdateBreaking()
		{
			time += Time.deltaTime;

			// Doubling time makes the slide last half a second: at 0.25 s the eased input is 0.5.
			// The Bounce state begins once the eased ratio reaches 1.
			float ratio = Interpolation.EaseOut(Mathf.Clamp01(time * 2.0f));

			float posX = Mathf.Lerp(sourcePosX, destPosX, ratio);

			Vector3 pos = transform.position;
			pos.x = posX;
			transform.position = pos;

			if(ratio >= 1.0f)
			{
				state = State.Bounce;
				time = 0.0f;
			}
		}

		private void UpdateBounce()
		{
			time += Time.deltaTime;

			Vector3 pos = transform.position;

			float bounce = 0.02f;

			// The box shifts 0.02 right on each frame for the first 0.1 s, then 0.02 left on each
			// frame until 0.2 s. Switching to Stopped makes the OnStoppedBox report happen only
			// once.
			if(time < 0.10f)
			{
				pos.x += bounce;
			}
			else if(time < 0.20f)
			{
				pos.x -= bounce;
			}
			else
			{
                state = State.Stopped;

				rouletteController.OnStoppedBox(this);
			}
			transform.position = pos;
		}

		/* ゴールした際に箱が飛んでいくように表示 */

		public void Disappear()
		{
			boxRigidbody.isKinematic = false;
			boxRigidbody.AddForce(new Vector3(0.0f, 10000.0f, 0.0f));
		}

		/* ガチャの箱を開ける */

		public void Open()
		{
			animator.enabled = true;
			animator.SetTrigger("Play");
		}

		public void Fall()
		{
			boxRigidbody.isKinematic = false;
			boxRigidbody.AddForce(new Vector3(0.0f, 20000.0f, 0.0f));
		}
    }
}
