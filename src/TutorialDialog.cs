/*
 * Tutorial dialog that closes on a screen tap, then hands control back to the input controller
 * once the close animation ends.
 */
using UnityEngine;
using Belravio;

namespace GakeNeko
{
    public class TutorialDialog : DialogBase 
	{
		public GameInputController inputController;

        // スクリーンタッチ判定
		private bool IsTouchScreen() {
			if (Input.touchCount == 0)
			{
				return false;
			}

		    // Only the Began phase of the first touch counts, so a finger that stays down closes
		    // nothing.
		    if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) {
					return true;
			}

			return false;
		}

        public override void Update()
        {
            // This runs first, so a dialog that finished opening this frame can take a tap in the
            // same frame.
            base.Update();

            // タッチしたら閉じて、処理を渡す。
            if (IsTouchScreen() && state == State.Wait)
            {
                SoundManager.Instance.PlaySE(SoundManager.Instance.turnSE);
                // Close sets the state to Out, so this branch fires only once.
                Close(() => { inputController.OnClickTutorialClose(); });
            }
        }
	}
}
