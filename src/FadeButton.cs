/*
 * Fades a UI Image's alpha up or down by fadeSpeed each frame while a fade is running. FadeIn also
 * activates the GameObject, and a finished FadeOut deactivates it. When a fade ends the state
 * returns to None, and the color stops changing until the next fade is started.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GakeNeko
{
	public class FadeButton : MonoBehaviour 
	{
		private enum State
		{
			None,
			FadeIn,
			FadeOut
		}

		public Image image;

		private State fadeState;

		/// <summary>
		/// This amount is added to or subtracted from alpha once per frame and is not scaled by
		/// time, so 0.05 takes 20 frames to go from 0 to 1.
		/// </summary>
		public float fadeSpeed;

		void Start () 
		{
			image = GetComponent<Image>();
			fadeState = State.None;
		}

		public void UpdateFade()
		{
			switch(fadeState)
			{
			case State.FadeIn:
				UpdateFadeIn();
				break;
				
			case State.FadeOut:
				UpdateFadeOut();
				break;

			default:
				break;
			}
		}

		void Update () 
		{
			UpdateFade();
		}

		public void FadeIn()
		{
			fadeState = State.FadeIn;
			gameObject.SetActive(true);
		}

		private void UpdateFadeIn()
		{
			Color col = image.color;
			col.a += fadeSpeed;

			if(col.a >= 1.0f)
			{
				col.a = 1.0f;
				fadeState =  State.None;
			}

			image.color = col;
		}

        public void SetEnabled(bool enabled)
        {
            Button button = GetComponent<Button>();
            button.interactable = enabled;
        }

		public void FadeOut()
		{
			fadeState = State.FadeOut;
		}

		private void UpdateFadeOut()
		{
			Color col = image.color;
			col.a -= fadeSpeed;

			if(col.a < 0.0f)
			{
				col.a = 0.0f;
				fadeState =  State.None;
				gameObject.SetActive(false);
			}

			image.color = col;
		}

	}
}
