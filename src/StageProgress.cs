/*
 * Shows stage progress as a filled bar with an icon anchored at the same fraction. Setup resets
 * everything to zero, and UpdateStep and OnGoal set the target fraction. Update then eases the
 * shown value toward that target each frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GakeNeko
{
	public class StageProgress : MonoBehaviour {

		private const float Speed = 0.05f;

		private int currentStep;
		private int totalStep;
		public Image progressBarImage;
		public Image progressIcon;

		private float currentProgress = 0;
		private float nextProgress = 0;

		public void Setup(int total)
		{
			currentStep = 0;
			totalStep   = total;

			currentProgress = 0;
			nextProgress    = 0;

			UpdateProgressBar(0);
			UpdateProgressIcon(0);
		}

		public void OnGoal()
		{
			currentStep = totalStep;
			nextProgress = 1.0f;
		}

		public void UpdateStep(int step)
		{
			currentStep = step;
			nextProgress = GetStepProgress();
		}

		private float GetStepProgress()
		{
			return (float)currentStep / totalStep;
		}

		private void Update()
		{
			// Each frame closes 5% of the remaining gap, so moving from 0 toward 0.5 shows 0.025
			// and then 0.04875. A lower target is reached at once, because the clamp snaps any
			// value above it down to it.
			float progress = Mathf.Lerp(currentProgress, nextProgress, Speed);
			if ( progress > nextProgress ) {
				progress = nextProgress;
			}

			currentProgress = progress;

			UpdateProgressBar(currentProgress);
			UpdateProgressIcon(currentProgress);
		}

		private void UpdateProgressIcon(float progress)
		{
			progressIcon.rectTransform.anchorMin = new Vector2(progress, 0.5f);
			progressIcon.rectTransform.anchorMax = new Vector2(progress, 0.5f);
		}

		private void UpdateProgressBar(float progress)
		{
			progressBarImage.fillAmount = progress;
		}
	}
}
