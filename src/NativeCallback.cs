/*
 * Receives results from native code and routes them into the game. A maio video result goes to
 * MovieAdManager, the end of an interstitial moves the result screen on, and a finished review
 * grants a one-time coin reward before notifying a completed game's result screen.
 */
using UnityEngine;

namespace GakeNeko
{
    using Belravio;

	public class NativeCallback : MonoBehaviour 
	{
        public GameController gameController;

        public GameResultController gameResultController;

		private void OnFinishMaio(string isCompleted)
        {
            /* コールバックが"1"で帰ってくるため */
            bool isComp = isCompleted == "1";

            Log.D("OnFinishMaio:"+isComp);
			Singleton<MovieAdManager>.Instance.OnFinishMovieAds(isComp);
        }

        private void OnFinishInterstitialAd()
        {
            Log.D("On Finish interstitial ads");
            gameResultController.ChangeNextScreen();
        }

        private void OnCompleteReview()
        {
            Log.D("on complete review");

            /* 初回レビューコイン付与 */
            if(PreferenceManager.LoadReviewCompletely() == false)
            {
                Singleton<CoinManager>.Instance.AddStageCoins(100);
                Singleton<CoinManager>.Instance.MergeStageCoins();

                Singleton<SoundManager>.Instance.PlayCoinSE();

                PreferenceManager.SaveReviewCompletely(true);
            }

            GameController.GameStatus gameStatus = gameController.gameStatus;
            if(gameStatus == GameController.GameStatus.GameComplete)
            {
                gameResultController.OnFinishedReview();
            }
        }
	}
}
