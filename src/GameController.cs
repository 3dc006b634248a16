/*
 * Drives the game's status (Home, HomeToReady, Ready, Playing, GameComplete, GameOver) and passes
 * each transition on to the player, camera, stage creator, progress bar, UI objects and the shared
 * managers. Touches enter through OnTouchGameArea, which acts on the current status. The Player
 * calls back OnReady after its first-step landing, OnEndJump after each landing, and
 * OnGameComplete or OnGameOver at the end of a run. Pause is held in isPausing and applied through
 * Time.timeScale. Delayed steps are scheduled with Invoke, which OnHome cancels.
 */
using UnityEngine;
using Belravio;
using UnityEngine.UI;

namespace GakeNeko{
  public class GameController : MonoBehaviour {

    public Player player;
    public StageCreator stageCreator;
    public GameCamera gameCamera;
    public GameObject pauseObject;
    public GameObject pauseLayout;
    public GameObject canvas;
    public TutorialDialog tutorialDialog;
    public GameObject stageNoObject;
    public StageProgress stageProgress;
    public GameObject pauseButton;
    public HomeController homeController;
    public GameResultController resultController;

    public GameStatus gameStatus {
      get;
      private set;
    }

    private bool isPausing = false;

    void Start () {

      OnChangeStage(StageManager.Instance.currentStageNo);
      OnHome();
    }

    void SetupPlayerMaterial() {

      int characterType = CharacterManager.Instance.GetGameCharacterType();
      player.ApplyMaterial(characterType);
    }

    public void OnTouchGameArea() {

      // HomeToReady, GameComplete and GameOver have no case, so touches during the first step or
      // on the result screen are ignored here.
      switch (gameStatus) {

      case GameStatus.Home:
        OnBreakHome();
        break;

      case GameStatus.Ready:
        OnCloseTutorialDialog();
        break;

      case GameStatus.Playing:
        player.Turn();
        break;
      }
    }

    public void OnChangeStage(int stageNo) {

      stageCreator.CreateStage(stageNo);
      stageProgress.Setup(stageCreator.GetMaxRow());
      // The stage number is saved as the selected stage every time a stage is built, including on
      // each return home.
      PreferenceManager.SaveSelectedStageNo(stageNo);
    }

    public void OnHome() {
      
      gameStatus = GameStatus.Home;
      // Cancels a game BGM start, fall or goal still waiting on its delay (home from the pause menu).
      CancelInvoke();
      homeController.SetupHome();
      // Restores Time.timeScale to 1 and hides the pause overlay when the player comes home from
      // the pause menu.
      OnChangePause(false);
      OnChangeStage(StageManager.Instance.currentStageNo);
      HideTutorialDialog();
      ShowStageNo(false);
      ShowStageProgress(false);
      ShowPauseButton(false);
      player.OnHome();
      gameCamera.SetupHome();
      CoinManager.Instance.ResetStageCoins();
      FadeManager.Instance.FadeIn();
      SetupPlayerMaterial();
    }

    public void CleanupHome() {
      homeController.FinishHome();
    }

    void PlayGameBGM() {
      
      SoundManager.Instance.PlayGameBGM();
    }

    public void OnBreakHome() {

      gameStatus = GameStatus.HomeToReady;

      SoundManager.Instance.PlayGameStartSE();
      // The game BGM starts half a second after the start sound.
      Invoke("PlayGameBGM", 0.5f);

      CleanupHome();
      player.FirstStep();
      gameCamera.SetupReady();
      ShowStageNo(true);
      ShowStageProgress(true);
      ShowPauseButton(true);

      var action = string.Format("スタート_{0}", StageManager.Instance.currentStageNo);
      NativePlugin.SendAnalyticsClick("トップ", action, "Top");
      NativePlugin.SendAnalyticsScreen("ゲームプレイ");
    }

    public void OnReady() {
      
      gameStatus = GameStatus.Ready;

      // Clears any pause when a run is restarted through OnResetGame.
      OnChangePause(false);

      player.OnReady();

      // Only stage 1 shows the tutorial; the next touch during Ready closes it and starts play.
      if (IsShowTutorial(StageManager.Instance.currentStageNo)) {

        OnShowTutorialDialog();
      }
      else {

        OnStartPlaying();
      }
    }

    public void OnStartPlaying() {

      gameStatus = GameStatus.Playing;
      player.OnPlay();
      gameCamera.SetupGame();
    }
      
    /// <summary>
    /// Toggles pause and returns the new state, which the input controller uses to choose between
    /// pausing and resuming the BGM.
    /// </summary>
    public bool OnChangePause() {

      return OnChangePause(!isPausing);
    }

    public bool OnChangePause(bool pause) {

      isPausing = pause;
      // A time scale of 0 freezes movement scaled by Time.deltaTime and holds back pending Invoke
      // calls until unpaused.
      Time.timeScale = isPausing ? 0 : 1;

      pauseObject.SetActive(isPausing);

      // プラグイン
      if (isPausing) {
        NativePlugin.ShowGamePauseNativeAd(canvas, pauseLayout);
      }
      else {
        NativePlugin.HideGamePauseNativeAd();
      }

      return isPausing;
    }

    // クリア
    public void OnGameComplete() {

      stageProgress.OnGoal();
      // The result is set up 1.25 seconds later. gameStatus stays Playing until then, so touches
      // still reach player.Turn in the meantime.
      Invoke("SetupGameComplete", 1.25f);
    }

    void SetupGameComplete() {

      gameStatus = GameStatus.GameComplete;
      StageManager.Instance.gameResultState = StageManager.GameResultState.GameComplete;
      StageManager.Instance.ClearStage();

      ShowStageNo(false);
      ShowPauseButton(false);
      CoinManager.Instance.MergeStageCoins();
      resultController.SetupResult();
    }

    // ゲームオーバー
    public void OnGameOver() {

      // The fall sound plays at once, while the game-over state and result screen follow one
      // second later.
      Invoke("SetupGameOver", 1.0f);
      PlayFallSound();
    }

    void PlayFallSound() {
      SoundManager.Instance.PlaySE(SoundManager.Instance.fallSE);
    }

    void SetupGameOver() {

      gameStatus = GameStatus.GameOver;
      StageManager.Instance.gameResultState = StageManager.GameResultState.GameOver;

      ShowStageNo(false);
      ShowPauseButton(false);

      // Stage coins are merged into the total on game over as well as on clear.
      CoinManager.Instance.MergeStageCoins();
      resultController.SetupResult();

      SoundManager.Instance.StopGameBGM();
    }


    public void OnResetGame() {

      // Puts the camera back into game mode before OnReady returns the player to the start
      // position.
      gameCamera.SetupGame();
      OnReady();
    }

    public void OnEndJump(int currentRow) {

      // currentRow is the player's total rows after this landing, and it drives both the block
      // update and the progress bar.
      stageCreator.UpdateBlocks(currentRow);
      stageProgress.UpdateStep(currentRow);
    }

    // チュートリアル
    public void OnShowTutorialDialog() {

      tutorialDialog.Show();
    }

    public void OnCloseTutorialDialog() {

      tutorialDialog.Close();
      OnStartPlaying();
    }

    private void HideTutorialDialog() {
      tutorialDialog.CutOut();
    }

    private bool IsShowTutorial(int stageNo) {

      // Stage 1 is the only stage with a tutorial.
      return stageNo == 1;
    }

    private void ShowStageNo(bool isShow) {
      
      stageNoObject.SetActive(isShow);

      if (isShow) {
        
        var text = stageNoObject.GetComponentInChildren<Text>();
        // D3 pads the number, e.g. stage 5 shows "STAGE 005".
        text.text = string.Format("STAGE {0:D3}", StageManager.Instance.currentStageNo);
      }
    }

    private void ShowStageProgress(bool isShow) {

      stageProgress.gameObject.SetActive(isShow);
    }

    private void ShowPauseButton(bool isShow) {

      pauseButton.SetActive(isShow);
    }

    public void StopCameraMovement(bool isCompleted) {

      gameCamera.StopMovement(isCompleted);
    }

    public void ShakeCamera() {

      gameCamera.OnShake();
    }

    /// <summary>
    /// Runs Home, then HomeToReady in OnBreakHome, Ready in OnReady, Playing in OnStartPlaying,
    /// then GameComplete or GameOver; OnHome returns to Home from any state.
    /// </summary>
    public enum GameStatus {
      Home,
      HomeToReady,
      Ready,
      Playing,

      GameComplete,
      GameOver,
    }
  }
}
