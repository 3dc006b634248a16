/*
 * Keeps the home screen's stage controls in step with StageManager. It writes the current stage
 * number to the label and input field, enables the prev and next buttons according to whether
 * StageManager allows a move, and fades a cleared label in or out. Prev and next selection change
 * the stage only when allowed, and then tell GameController.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GakeNeko
{
    // クラス宣言
    public class StageSelector : MonoBehaviour
    {
        /*
         * パブリックメンバ
         */
        public Text stageNoText;            // ステージ番号テキスト
        public InputField stageNoInputField;  // ステージ番号入力フィールド
        public Button prevButton;           // 前ステージボタン
        public Button nextButton;           // 次ステージボタン
        public FadeUI clearedText;          // クリアテキスト
        public GameController gameController;

        // --------------------------------------------------
        // ステージのUI更新
        // --------------------------------------------------
        public void UpdateStageUI()
        {
            // Used when the home screen opens to show the stage StageManager currently holds.
            SetStageNoText(StageManager.Instance.currentStageNo);
            this.UpdateStageSelectButtons();
            this.UpdateClearedText();
        }

        // --------------------------------------------------
        // ステージを戻る方向に選択
        // --------------------------------------------------
        public void SelectPrevStage()
        {
            // ステージを戻れる場合
            if (StageManager.Instance.CanChoosePrevStage())
            {
                StageManager.Instance.SelectPrevStage();
                this.gameController.OnChangeStage(StageManager.Instance.currentStageNo);
            }

            // The UI is refreshed even when no move was allowed, so the display is rewritten on
            // every press.
            SetStageNoText(StageManager.Instance.currentStageNo);
            this.UpdateStageSelectButtons();
            this.UpdateClearedText();
        }

        // --------------------------------------------------
        // ステージを進む方向に選択
        // --------------------------------------------------
        public void SelectNextStage()
        {
            // ステージを進められる場合
            if (StageManager.Instance.CanChooseNextStage())
            {
                StageManager.Instance.SelectNextStage();
                this.gameController.OnChangeStage(StageManager.Instance.currentStageNo);
            }

            SetStageNoText(StageManager.Instance.currentStageNo);
            this.UpdateStageSelectButtons();
            this.UpdateClearedText();
        }

        // --------------------------------------------------
        // ステージ番号テキストを登録
        // --------------------------------------------------
        public void SetStageNoText(int stageNo)
        {
            // D3 pads to at least three digits: stage 7 shows as STAGE 007, while 1234 shows in
            // full; the input field gets the bare number.
            this.stageNoText.text = string.Format("STAGE {0:D3}", stageNo);
            this.stageNoInputField.text = string.Empty + stageNo;
        }

        // --------------------------------------------------
        // ステージ選択ボタンを更新
        // --------------------------------------------------
        public void UpdateStageSelectButtons()
        {
            // Each button is enabled exactly when StageManager allows a move in its direction.
            this.prevButton.interactable = StageManager.Instance.CanChoosePrevStage();
            this.nextButton.interactable = StageManager.Instance.CanChooseNextStage();
        }

        // --------------------------------------------------
        // クリア済みテキストを更新
        // --------------------------------------------------
        private void UpdateClearedText()
        {
            int stageState = StageManager.Instance.GetStageState(StageManager.Instance.currentStageNo);
            // The cleared label fades in for a cleared stage and fades out for every other state.
            if (stageState == (int)StageState.Cleared)
            {
                this.clearedText.FadeIn();
            }
            else
            {
                this.clearedText.FadeOut();
            }
        }
    }
}
