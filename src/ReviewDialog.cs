/*
 * Review request dialog for the result screen. Each of its three buttons plays the button sound
 * and starts the close animation with OnClose. Then it does its own job: open the review page,
 * save the no-more-review flag, or nothing, and it sends an analytics click. OnClose runs once the
 * close animation finishes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GakeNeko
{
	public class ReviewDialog : DialogBase
    {
        public Button okButton;
        public Button noButton;
        public Button laterButton;

        private GameResultController resultController;

        void Awake()
        {
            okButton.onClick.AddListener(OnTapOkButton);
            noButton.onClick.AddListener(OnTapNoButton);
            laterButton.onClick.AddListener(OnTapLaterButton);
        }

        public void Show(GameResultController controller)
        {
            resultController = controller;
            base.Show(null);
        }

        // ダイアログを閉じる
        public void OnTapOkButton()
        {
            SoundManager.Instance.PlayButtonSE();
            Close(OnClose);
            // The page opens right away, while the close animation is still running.
            NativePlugin.ShowReviewPage();
			NativePlugin.SendAnalyticsClick("レビュー依頼ダイアログ", "レビュー", "Review");
        }

        // ダイアログを閉じる
        public void OnTapNoButton()
        {
            SoundManager.Instance.PlayButtonSE();
            Close(OnClose);
            PreferenceManager.SaveNoMoreReview(true);
            NativePlugin.SendAnalyticsClick("レビュー依頼ダイアログ", "今後、表示しない", "Review");
        }

        // ダイアログを閉じる
        public void OnTapLaterButton()
        {
            SoundManager.Instance.PlayButtonSE();
            Close(OnClose);
            NativePlugin.SendAnalyticsClick("レビュー依頼ダイアログ", "あとにする", "Review");
        }

        private void OnClose()
        {
            // Only a dialog opened through Show(controller) shows the ad and destroys itself;
            // otherwise it just stays hidden.
            if (resultController != null)
            {
                resultController.ShowRectangleAd();
                resultController = null;

                Destroy(gameObject);
            }
        }
    }
}
