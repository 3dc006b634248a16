/*
 * Animates a UI balloon in and out. On Start it shrinks to zero and keeps its placed local
 * position as the target. Each frame it grows and slides from the parent origin to that target,
 * with doubled deltaTime making each phase last about half a second. It then rests until Out is
 * called, and finally shrinks back toward the origin and destroys its GameObject.
 */
using UnityEngine;

namespace GakeNeko
{
	public class BalloonBase : MonoBehaviour
	{
		private const float MoveSpeed = 0.3f;
		
		private float time;
		private float scale;

		private State state;

		private Vector3 targetPosition;

		private enum State
		{
			None,
			In,
			Wait,
			Out,
		}

		private void Start ()
		{
			state = State.In;
			time = 0.0f;
			scale = 0.0f;
			transform.localScale = Vector3.zero;

			targetPosition = transform.localPosition;
		}

		virtual public void Update ()
		{
			switch ( state )
			{
			case State.In:
				UpdateIn();
				break;
			case State.Out:
				UpdateOut();
				break;
			default:
				break;
			}
		}

		public void Out(bool force = false)
		{
			if ( force ) {
				Destroy(gameObject);
			} else {
			    state = State.Out;
			    time = 0.0f;
			}
		}

		private void UpdateIn()
		{
			time += Time.deltaTime * 2.0f;
			time = Mathf.Clamp01(time);
			
			scale = Interpolation.Berp(0.0f, 1.0f, time);
			transform.localScale = new Vector3(scale, scale, scale);
			
			// Lerp clamps its factor, so the extra 0.3 finishes the slide early: from time 0.7 the
			// balloon already sits on targetPosition while its scale is still rising.
			Vector3 position = Vector3.Lerp(Vector3.zero, targetPosition, time+MoveSpeed);
			transform.localPosition = position;
			
			if ( time >= 1.0f )
			{
				state = State.Wait;
				time = 0.0f;
			}
		}
		
		private void UpdateOut()
		{
			time += Time.deltaTime * 2.0f;
			time = Mathf.Clamp01(time);
			
			float revtime = 1.0f - time;
			
			scale = Interpolation.Berp(0.0f, 1.0f, revtime);
			transform.localScale = new Vector3(scale, scale, scale);
			
			// Subtracting 0.3 holds the balloon still for the first 0.3 of the shrink, since Lerp
			// clamps negative factors to zero.
			Vector3 position = Vector3.Lerp(targetPosition, Vector3.zero, time-MoveSpeed);
			transform.localPosition = position;
			
			if ( time >= 1.0f )
			{
				state = State.None;
				time = 0.0f;
				Destroy(this.gameObject);
			}
		}
		
	}
}
