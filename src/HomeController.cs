/*
 * Switches the home screen on and off. SetupHome reports the screen to analytics, unlocks
 * achievements, starts music, shows the canvas, restarts the balloon cycle and refreshes the stage
 * UI. FinishHome hides the canvas, stops the balloon cycle and destroys leftover balloons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GakeNeko
{
    public class HomeController : MonoBehaviour
    {
        public Canvas homeCanvas;
        public BalloonController balloonController;
        public StageSelector stageSelector;

        // ホーム画面をセットアップ
        public void SetupHome()
        {
            NativePlugin.SendAnalyticsScreen("トップ");

            Belravio.Singleton<LeaderboardManager>.Instance.UnlockAchievementFirstStage();
            Belravio.Singleton<LeaderboardManager>.Instance.UnlockAchievementNumOfClearedStage();
            Belravio.Singleton<LeaderboardManager>.Instance.UnlockAchievementNumOfCat();
            
            Belravio.Singleton<SoundManager>.Instance.PlayMainBGM();
            Belravio.Singleton<SoundManager>.Instance.LoadGameBGM();
            this.homeCanvas.gameObject.SetActive(true);
            this.balloonController.Resume();

            this.stageSelector.UpdateStageUI();
        }

        // ゲームホーム画面終了
        public void FinishHome()
        {
            this.homeCanvas.gameObject.SetActive(false);
            this.balloonController.Pause();

            this.RemoveBalloons();
        }

        // --------------------------------------------------
        // バルーンを削除
        // --------------------------------------------------
        private void RemoveBalloons()
        {
            // FindGameObjectsWithTag returns only active objects, so this destroys whichever
            // Balloon-tagged objects are still active after Pause has force-hidden the current
            // balloon.
            GameObject[] balloons = GameObject.FindGameObjectsWithTag("Balloon");

            foreach (GameObject balloon in balloons)
            {
                Destroy(balloon);
            }
        }
    }
}
