/*
 * Receives the home screen's button and input-field events and forwards them. Stage stepping goes
 * to StageSelector and typed stage numbers go to StageManager and GameController, while the start
 * and character buttons hand over to GameController or load another scene. The campaign button
 * opens the campaign dialog, and most handlers play the button sound and send an analytics click
 * event. BalloonController queries this class to learn whether the campaign dialog is open, and
 * the sound toggle updates the button sprite, the volume and the saved preference together.
 */
using GakeNeko;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Belravio;

namespace GakeNeko
{
    public class HomeInputController : MonoBehaviour
    {
        // public members
        public StageSelector stageSelector;
        public CampaignDialog campaignDialog;
        public BalloonController balloonController;
        public Sprite[] soundButtonImages;
        public Button soundButton;
        public GameController gameController;
        public StageText stageText;

        // private members
        private bool isSoundOn = false;

        // --------------------------------------------------
        // スクリプト開始
        // --------------------------------------------------
        void Start()
        {
            // The input field shows the current stage and gets its end-of-edit listener, and the
            // saved sound state is applied to the button sprite and volume.
            this.SetupStageNoInputField();
            this.SetupSoundVolume(SoundManager.Instance.isSoundOn);
        }

        // --------------------------------------------------
        // ステージ戻るボタンを押された時の処理
        // --------------------------------------------------
        public void OnTapPrevButton()
        {
            // Prev and next presses go through StageSelector, which refreshes the number text,
            // buttons and cleared label whether or not the stage changed.
            SoundManager.Instance.PlayButtonSE();
            this.stageSelector.SelectPrevStage();

            NativePlugin.SendAnalyticsClick("トップ", "前ステージ", "Top");
        }

        // --------------------------------------------------
        // ステージ進むボタンを押された時の処理
        // --------------------------------------------------
        public void OnTapNextButton()
        {
            SoundManager.Instance.PlayButtonSE();
            this.stageSelector.SelectNextStage();

            NativePlugin.SendAnalyticsClick("トップ", "次ステージ", "Top");
        }

        // --------------------------------------------------
        // スタートボタンを押された時の処理
        // --------------------------------------------------
        public void OnTapStartButton()
        {
            // Starting play is delegated entirely to GameController.
            this.gameController.OnBreakHome();
        }

        // --------------------------------------------------
        // サウンドボタンを押した時の処理
        // --------------------------------------------------
        public void OnTapSoundButton()
        {
            // The toggle reads SoundManager.isSoundOn and flips it; the button sound plays only
            // after SetupSoundVolume has applied the new setting.
            bool isOn = !SoundManager.Instance.isSoundOn;
            this.SetupSoundVolume(isOn);

            NativePlugin.SendAnalyticsClick("トップ", "音量", "Top");
            SoundManager.Instance.PlayButtonSE();
        }

        // --------------------------------------------------
        // シェアボタンタップ
        // --------------------------------------------------
        public void OnTapShareButton()
        {
            SoundManager.Instance.PlayButtonSE();

            var text = "暇つぶしに良い！(๑╹ω╹๑ )「激ムズ！崖の上のねこ」にハマってる！ #崖の上のねこ https://share.example/video";
            NativePlugin.SNSShare(text, "https://share.example/");

            NativePlugin.SendAnalyticsClick("トップ", "シェア", "Top");
        }

        // --------------------------------------------------
        // ランキングボタンをタップ
        // --------------------------------------------------
        public void OnTapLeaderboardButton()
        {
            SoundManager.Instance.PlayButtonSE();
            LeaderboardManager.Instance.ShowLeaderboard();

            NativePlugin.SendAnalyticsClick("トップ", "ランキング", "Top");
        }

        // --------------------------------------------------
        // アチーブメントボタンをタップ
        // --------------------------------------------------
        public void OnTapAchievementButton()
        {
            SoundManager.Instance.PlayButtonSE();
            LeaderboardManager.Instance.ShowAchievements();

            NativePlugin.SendAnalyticsClick("トップ", "アチーブメント", "Top");
        }

        // --------------------------------------------------
        // キャラクター選択ボタンをタップ
        // --------------------------------------------------
        public void OnTapSelectCharacterButton()
        {
            SoundManager.Instance.PlayButtonSE();
            this.balloonController.HideBalloon();  // このフレーム中にキャンペーン出さないように先に消す
            // Home cleanup and the load of scene index 1 wait until the fade-out finishes, and run
            // in that order.
            FadeManager.Instance.FadeOut(() =>
            {
                this.gameController.CleanupHome();
                SceneManager.LoadScene(1);
            });

            NativePlugin.SendAnalyticsClick("トップ", "キャラクター選択", "Top");
        }

        // --------------------------------------------------
        // ステージデータをダウンロードするボタンをタップ
        // --------------------------------------------------
        public void OnTapDownloadDevStageDataButton()
        {
            GameManager.Instance.OnDownloadStageData();
        }

        // --------------------------------------------------
        // キャンペーンボタンを押した時の処理
        // --------------------------------------------------
        public void OnTapCampaignButton()
        {
            SoundManager.Instance.PlayButtonSE();

            this.balloonController.HideBalloon();  // このフレーム中にまた出さないように先に消す
            this.campaignDialog.Show(false);
        }

        // --------------------------------------------------
        // キャンペーンダイアログが出ているかどうか
        // --------------------------------------------------
        public bool isActiveCampaignDialog()
        {
            // isActiveAndEnabled is true only while the dialog component is enabled and its
            // GameObject is active in the hierarchy; BalloonController checks this before showing
            // a balloon.
            return this.campaignDialog.isActiveAndEnabled;
        }

        // --------------------------------------------------
        // ステージの入力フィールドのセットアップ
        // --------------------------------------------------
        private void SetupStageNoInputField()
        {
            this.stageSelector.stageNoInputField.text = string.Empty + StageManager.Instance.currentStageNo;
            // The listener ignores the string it is given and rereads the field itself.
            this.stageSelector.stageNoInputField.onEndEdit.AddListener((string str) =>
            {
                this.OnEndEditStageNoValue(this.stageSelector.stageNoInputField);
            });
        }

        // --------------------------------------------------
        // ステージの入力フィールドの入力終了時の処理
        // --------------------------------------------------
        void OnEndEditStageNoValue(InputField inputField)
        {
            // An emptied field falls back to the current stage number, so an empty entry reselects
            // the current stage.
            if (inputField.text.Length == 0)
            {
                inputField.text = string.Empty + StageManager.Instance.currentStageNo;
            }

            // 入力フィールドは数字のみに制限しているので、整数化可能な値になっているはず
            int stageNo = int.Parse(inputField.text);

            StageManager.Instance.SelectStage(stageNo);
            // The game controller is given currentStageNo as StageManager holds it after
            // SelectStage, not the typed number directly.
            this.gameController.OnChangeStage(StageManager.Instance.currentStageNo);
        }

        // --------------------------------------------------
        // 音の設定
        // --------------------------------------------------
        void SetupSoundVolume(bool isOn)
        {
            // SoundStatus values index soundButtonImages, so the array needs a sprite at both the
            // On and Off positions; the choice is also saved through PreferenceManager.
            int index = isOn ? (int)SoundStatus.On : (int)SoundStatus.Off;
            this.soundButton.image.sprite = this.soundButtonImages[index];
            SoundManager.Instance.SetSoundVolume(isOn);

            PreferenceManager.SaveSoundOn(isOn);
        }

        // ★デバッグ用。セーブデータ消してから実行してね★
        public void OnTapForceComplete49Stages()
        {
            // 最終ステージで一周するように1~49ステージを開通させてから、ステージ50でクリア済み状態のところを再生することで、
            // 49ステージまで開通、ステージ50クリア済みの状態を作り出す。
            for(int i = 1; i < 50; i++)
            {
                // The loop bound is exclusive, so only stages 1 through 49 are marked cleared
                // here.
                StageManager.Instance.SetStageState(i, (int)StageState.Cleared);
            }
            StageManager.Instance.SetStageState(50, (int)StageState.Canplay);
            StageManager.Instance.SelectStage(50);
            this.gameController.OnChangeStage(StageManager.Instance.currentStageNo);
            // The number text, the prev and next buttons and stageText are refreshed directly,
            // since this path does not go through StageSelector.UpdateStageUI.
            stageSelector.SetStageNoText(50);
            stageSelector.UpdateStageSelectButtons();

            stageText.UpdateText();
        }
    }
}
