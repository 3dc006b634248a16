/*
 * Drives the result screen after a stage ends. SetupResult brings the result canvas forward and
 * enables its buttons. It fills the stage label, sprites, texts and bonus UI for a clear or a game
 * over, and plays the matching sound. It then swaps the banner ad for either a review dialog or a
 * rectangle ad. Callbacks from the bonus video, review and campaign flows change the bonus area
 * only while the game is still in a result state. ChangeNextScreen tears the screen down and
 * reloads scene 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Belravio;
using GakeNeko;
using UnityEngine.SceneManagement;

namespace GakeNeko
{
	public class GameResultController : MonoBehaviour
	{
		private const int GameOver     = 0;
		private const int GameComplete = 1;
		
		public Image resultCatImage;
		public Text resultText;
		public Button nextButton;
		public Text stageNoText;
		public NextDailyBonusTimeText bonusText;
		public BonusButton bonusButton;
		
		public Sprite[] resultImages;
		public Sprite[] nextButtonImages;
		public Sprite[] bonusButtonImages;
		public string[] resultTexts;

		public Canvas resultCanvas;
		public GameObject canvasUIArea;

		public GameController gameController;

		public ReviewDialog reviewDialog;
		public GameResultInputController resultInputController;

		public Canvas gameCanvas;
		
		private void Start () {

		}

		public void SetupResult()
		{
			ShowGameResultCanvas();

			resultInputController.SetupButtons();

			string trackScreenName;
			bool showReview = false;

			if ( Singleton<StageManager>.Instance.gameResultState == StageManager.GameResultState.GameComplete )
			{
				// ゲームクリアの場合
				trackScreenName = "ゲームクリア";
				// Only a cleared stage can open the review dialog; a game over always gets the
				// rectangle ad instead.
				showReview = ShouldShowReviewDialog(Singleton<StageManager>.Instance.currentStageNo);

				SetupGameCompleteUI();
				Singleton<SoundManager>.Instance.PlaySE(Singleton<SoundManager>.Instance.gameCompleteSE);
			}
			else
			{
				// ゲームオーバーの場合
				trackScreenName = "ゲームオーバー";

				SetupGameOverUI();
				Singleton<SoundManager>.Instance.PlaySE(Singleton<SoundManager>.Instance.gameOver2SE);
			}

			Singleton<GameManager>.Instance.HideBannerAd();

			if ( showReview )
			{
				// Invoke looks the method up by name, so renaming ShowReviewDialog stops the
				// dialog from appearing; it shows half a second after setup.
				Invoke("ShowReviewDialog", 0.5f);
			}
			else
			{
				ShowRectangleAd();
			}

			NativePlugin.SendAnalyticsScreen(trackScreenName);
		}

		public void FinishResult()
		{
			bonusButton.CleanupEffect();

			HideGameResultCanvas();
		}
		
		public void SetupGameCompleteUI()
		{
			SetupGameResultUI();

			// nextButtonImages index 0 is the game-over sprite, 1 is for when another stage can be
			// chosen and 2 for when it cannot, so three entries are needed. resultImages and
			// resultTexts need two entries: 1 for a clear, 0 for a game over.
			int nextButtonIndex;
			if ( Singleton<StageManager>.Instance.CanChooseNextStage() )
			{
				nextButtonIndex = 1;
			}
			else
			{
				nextButtonIndex = 2;
			}

			nextButton.image.sprite = nextButtonImages[nextButtonIndex];
			resultCatImage.sprite   = resultImages[1];
			resultText.text 		= resultTexts[1];

			Singleton<BonusManager>.Instance.SetupGameCompleteBonusUI(
				this,
				Singleton<StageManager>.Instance.currentStageNo,
				bonusText,
				bonusButton,
				bonusButtonImages
			);

			//実績解除
			if (Singleton<StageManager>.Instance.currentStageNo == 1) {
				Singleton<LeaderboardManager>.Instance.UnlockAchievementFirstStage();
			} else {
				Singleton<LeaderboardManager>.Instance.UnlockAchievementNumOfClearedStage();
			}

			SendStageCompleteEvent();
		}

		public void SetupGameOverUI()
		{
			SetupGameResultUI();
			nextButton.image.sprite = nextButtonImages[0];
			resultCatImage.sprite   = resultImages[0];
			resultText.text 		= resultTexts[0];

			Singleton<BonusManager>.Instance.SetupGameOverBonusUI(
				bonusText,
				bonusButton,
				bonusButtonImages
			);
		}

		private void SetupGameResultUI()
		{
			// D3 pads the number to three digits, so stage 7 reads "STAGE 007".
			stageNoText.text = string.Format("STAGE {0:D3}", Singleton<StageManager>.Instance.currentStageNo);
		}

		public void OnFinishedBonusMovie(bool isCompleted)
		{
			// Ignores a video that was not completed and callbacks arriving after the game has left
			// a result state, so coins are not granted out of place.
			if ( isCompleted && ( gameController.gameStatus == GameController.GameStatus.GameComplete ||
			     gameController.gameStatus == GameController.GameStatus.GameOver ) )
			{
				Log.D("on finished bonus movie");
				
				// The 100 coins are added to the stage tally and merged straight away; the bonus
				// button is then hidden and the bonus text replaced.
				Singleton<CoinManager>.Instance.AddStageCoins(100);

				Singleton<CoinManager>.Instance.MergeStageCoins();
				Singleton<SoundManager>.Instance.PlayCoinSE();
				
				bonusButton.gameObject.SetActive(false);
				bonusText.Setup ("ありがとにゃん", false);
			}
		}
		
		public void OnFinishedReview()
		{
			Log.D("on finished review");
			
			if ( gameController.gameStatus == GameController.GameStatus.GameComplete || gameController.gameStatus == GameController.GameStatus.GameOver )
			{
				bonusButton.gameObject.SetActive(false);
				bonusText.Setup ("にゃんぷーうれしいにゃん", false);
			}
		}

		public void OnFinishedCampaign()
		{
			Log.D("on finished campaign");

			if ( gameController.gameStatus == GameController.GameStatus.GameComplete || gameController.gameStatus == GameController.GameStatus.GameOver )
			{
				bonusButton.gameObject.SetActive(false);
				bonusText.Setup ("当たるといいにゃ・・", false);
			}
		}
		
		public void ShowRectangleAd()
		{
			NativePlugin.ShowGameResultRectangleAd(resultCanvas.gameObject, canvasUIArea);
		}

		public void HideRectangleAd()
		{
			NativePlugin.HideGameResultRectangleAd();
		}
		
		public void ChangeNextScreen()
		{
			Singleton<GameManager>.Instance.ShowBannerAd();

			// Every branch returns home; only a clear that allows a next stage first advances
			// StageManager's selection.
			if ( Singleton<StageManager>.Instance.gameResultState == StageManager.GameResultState.GameOver )
			{
				ReturnToHome();
			}
			else if ( Singleton<StageManager>.Instance.CanChooseNextStage() )
			{
				Singleton<StageManager>.Instance.SelectNextStage();
				ReturnToHome();
			}
			else
			{
				ReturnToHome();
			}
		}
		
		private void ReturnToHome()
		{
			FinishResult();
			
			Singleton<SoundManager>.Instance.StopGameBGM();
			
			// FinishResult has already hidden the result canvas; unused assets are unloaded and a
			// collection is forced before scene 0 loads.
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			SceneManager.LoadScene(0);
		}
		
		private bool ShouldShowReviewDialog(int stageNo)
		{
			bool found = false;
			foreach ( int value in GakeNekoConstants.ReviewDialog.Stages )
			{
				if ( stageNo == value )
				{
					found = true;
					break;
				}
			}
			// A listed stage qualifies only while ReleaseState.IsReleased holds and the player has
			// neither completed a review nor opted out of further prompts.
			return found && ReleaseState.IsReleased() && !PreferenceManager.LoadReviewCompletely() && !PreferenceManager.LoadNoMoreReview();
		}
		
		private void ShowReviewDialog()
		{
			ReviewDialog dialog = Instantiate(reviewDialog);
			dialog.transform.SetParent(resultCanvas.transform, false);
			dialog.transform.localPosition = Vector3.zero;
			dialog.Show(this);
		}

		private void SendStageCompleteEvent()
		{
			// Equality means the event fires only on the clear that brings the cleared count to
			// exactly 50.
			if ( Singleton<StageManager>.Instance.GetClearedStageNum() == 50 )
			{
				Log.D("send CPE event");

				NativePlugin.SendAdbrixEventStageComplete();
			}
		}

		private void ShowGameResultCanvas()
		{
			// The game canvas moves to camera space on the result canvas's camera with sorting
			// order 1; HideGameResultCanvas restores overlay mode.
			gameCanvas.renderMode  = RenderMode.ScreenSpaceCamera;
			gameCanvas.worldCamera = resultCanvas.worldCamera;
			gameCanvas.sortingOrder = 1;

			resultCanvas.gameObject.SetActive(true);
		}

		private void HideGameResultCanvas()
		{
			gameCanvas.renderMode  = RenderMode.ScreenSpaceOverlay;
			gameCanvas.worldCamera = null;

			resultCanvas.gameObject.SetActive(false);
		}
	}
}
