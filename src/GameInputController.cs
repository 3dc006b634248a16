/*
 * Forwards screen touches and UI button clicks to GameController. It also keeps a text field in
 * step with the player's jump speed so that speed can be edited at run time. The field shows the
 * default speed on start and the current speed after each landing. An edited value becomes the
 * default used by the player's next reset.
 */
using UnityEngine;
using Belravio;
using UnityEngine.UI;

namespace GakeNeko{
  public class GameInputController : MonoBehaviour {

    public GameController gameController;
    public InputField playerSpeedInputField;

    int selectedMaterialIndex;

    void Start () {

      SetupPlayerSpeedInputField();
    }

    void Update () {

      // This polling and the OnTouchGameArea button handler both reach the same controller method.
      if (InputUtil.IsTouchScreen()){
        gameController.OnTouchGameArea();
      }
    }

    public void OnTouchGameArea() {
      gameController.OnTouchGameArea();
    }

    public void OnClickHome() {

      // Unpauses first so that Time.timeScale is back to 1 before the fade and the home reset.
      gameController.OnChangePause(false);
      FadeManager.Instance.CutOut();
      gameController.OnHome();
    }


    public void OnClickPause() {

      var isPause = gameController.OnChangePause();

      // The button sound and BGM pause apply only when the toggle ends in the paused state.
      if (isPause) {

        SoundManager.Instance.PlayButtonSE();
        SoundManager.Instance.PauseBGM();

      } else {

        SoundManager.Instance.ResumeBGM();
      }
    }

    public void OnClickTutorialClose() {

      gameController.OnCloseTutorialDialog();
    }

    void SetupPlayerSpeedInputField() {

      playerSpeedInputField.text = "" + gameController.player.defaultPlayerJumpSpeed;
      playerSpeedInputField.onEndEdit.AddListener(
        delegate { OnEndEditPlayerSpeedValue(playerSpeedInputField); }
      );
    }

    public void UpdatePlayerSpeedInputField() {

      playerSpeedInputField.text =  "" + gameController.player.GetJumpSpeed();
    }

    void OnEndEditPlayerSpeedValue(InputField inputField) {

      // An empty entry is replaced with the default speed, so the field always shows a number and
      // the parse below has one.
      if (inputField.text.Length == 0) {
        inputField.text = "" + GameConstants.DefaultJumpSpeed;
      }

      float speed = float.Parse(inputField.text);
      // The new speed takes effect at the next jumpAction.Reset, in OnHome or OnReady.
      gameController.player.defaultPlayerJumpSpeed = speed;
    }
  }
}
