/*
 * Handles the result screen's buttons. SetupButtons enables them, and share posts a message built
 * from the result state and stage number. Next hides the ad and fades out, then either shows an
 * interstitial or, after a short delay, asks GameResultController to change screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Belravio;

namespace GakeNeko
{
	public class GameResultInputController : MonoBehaviour
	{
		public GameResultController resultController;

		public Button nextButton;
		public Button shareButton;
		public Button bonusButton;

		public void SetupButtons()
		{
			SetEnabledButtons(true);
		}

		// シェアボタンのタップ
		public void OnTapShareButton()
		{
			Singleton<SoundManager>.Instance.PlayButtonSE();

			string text;
			if ( Singleton<StageManager>.Instance.gameResultState == StageManager.GameResultState.GameComplete )
			{
				text = string.Format("やった！(๑•̀ω•́ฅ)✨「激ムズ！崖の上のねこ」ステージ{0}をクリア！",
				                     Singleton<StageManager>.Instance.currentStageNo);
			}
			else
			{
				text = string.Format("くやしい・・・(=ↀωↀ=)「激ムズ！崖の上のねこ」ステージ{0}はムズいから要注意・・・",
				                     Singleton<StageManager>.Instance.currentStageNo);
			}
			text = text + " #崖の上のねこ https://share.example/status/1/video/1";

			NativePlugin.SNSShare(text, "https://app.example/download");
		}

		// ネクストボタンのタップ
		public void OnTapNextStageButton()
		{
			Singleton<SoundManager>.Instance.PlayButtonSE();

			resultController.HideRectangleAd();

			// フェードアクションを引数として渡す
			Singleton<FadeManager>.Instance.FadeOut( () => {
				if ( Singleton<InterstitialAdManager>.Instance.ShouldShow() )
				{
					Singleton<SoundManager>.Instance.StopGameBGM();
					Singleton<InterstitialAdManager>.Instance.Show();
				}
				else
				{
					Invoke("OnEndFade", 0.02f);
				}
			});

			// The buttons are disabled right after the fade is requested, so repeated taps do
			// nothing; only SetupButtons turns them back on.
			SetEnabledButtons(false);
		}
		
		private void OnEndFade()
		{
			resultController.ChangeNextScreen();
		}

		private void SetEnabledButtons( bool enabled )
		{
			nextButton.interactable = enabled;
			shareButton.interactable = enabled;
			bonusButton.interactable = enabled;
		}
	}
}
