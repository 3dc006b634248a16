using UnityEngine;

namespace GakeNeko
{
	/// <summary>
	/// Base for pop-up dialogs. The dialog scales in, waits, and scales out. One optional action
	/// runs after the open animation and another after the close animation.
	/// </summary>
	public class DialogBase : MonoBehaviour
	{
        public delegate void PostAction();

		// 状態
		public enum State
		{
			None,
			In,
			Wait,
			Out,
		};

		// 定数
		private const float ScaleSpeed = 2.0f;	// スケール変化速度(O〜Iの間かかる時間は 1.0sec / ScaleSpeed）

        // 状態
        public State state = State.None;    // 現在の状態
		/// <summary>
		/// Progress of the current animation: 0 is the start and 1 the end.
		/// </summary>
		private float time = 0.0f;          // 状態変化にかかった時間(0.0f〜1.0f)
        private PostAction postAction;   // ダイアログを閉じた後に実行したいアクション

        // Unityコールバック
        public virtual void Update()
        {
			switch(state) {
			case State.In:
				UpdateIn();
				break;
                case State.Out:
                    UpdateOut();
                    break;
			}
        }

		// ダイアログを開く演出
		private void UpdateIn()
		{
			// 時間を進める
			time += Time.deltaTime * ScaleSpeed;
			// Clamped so the scale never passes its target on a long frame. At ScaleSpeed 2,
			// opening takes 0.5 s.
			time = Mathf.Clamp01(time);
			
			// スケールを計算
			float scale = Interpolation.Berp(0.0f, 1.0f, time);
			transform.localScale = new Vector3(scale, scale, scale);
			
			// ダイアログを開き終わったかチェック
			if(time >= 1.0f) {
				// The action is cleared before firing, so it never runs again on a later frame and
				// may set the next action (Close with its own).
				state = State.Wait;
				time = 0.0f;
                PostAction action = postAction;
                postAction = null;
                // 完了後アクション発火
                if (action != null)
                {
                    action();
                }
			}
		}
		
		// ダイアログを閉じる演出
		private void UpdateOut()
		{
			// 時間を進める
			time += Time.deltaTime * ScaleSpeed;
			time = Mathf.Clamp01(time);

            // スケールを計算
            float t = 1.0f - time;
			float scale = Interpolation.Berp(0.0f, 1.0f, t);
			transform.localScale = new Vector3(scale, scale, scale);

            // ダイアログを閉じ終わったかチェック
            if (time >= 1.0f) {
					// The object is deactivated before the action fires, so the action may reopen
					// or destroy the dialog.
					state = State.None;
					time = 0.0f;

					// ダイアログを非表示にする
					gameObject.SetActive(false);

                    PostAction action = postAction;
                    postAction = null;
                    // 完了後アクション発火
                    if (action != null) {
			            action();
		            }                    		
			}
		}

        // ダイアログを表示する（継承先が呼び出して使う）
        public void Show(PostAction action = null)
        {
            // Restarting from 0 also lets Show interrupt a close that is still running.
            time = 0.0f;
            state = State.In;
            postAction = action;

            gameObject.SetActive(true);
        }

        // ダイアログを閉じる（継承先が呼び出して使う）
		public void Close(PostAction action = null) {
			// Close replaces any open action that has not fired yet.
			time = 0.0f;
            postAction = action;
			state = State.Out;
		}

        // 強制終了（演出ナシに閉じる）
        public void CutOut()
        {
            // This closes at once. No post action fires and the pending one is kept.
            gameObject.SetActive(false);
            state = State.None;
        }

	}
}
