/*
 * Turns a balloon into one of four home-screen action buttons. Each Setup method sets the sprite,
 * the label and the tap handler. Each tap handler plays the button sound and starts the balloon's
 * exit animation. It then routes the action either to the HomeInputController found by tag or to
 * NativePlugin, and logs an analytics click.
 */
using UnityEngine;
using UnityEngine.UI;
using Belravio;
using GakeNeko;

namespace GakeNeko
{
	public class BalloonButton : BalloonBase
	{
		private const string TagHomeInputController = "HomeInputController";

		public Button button;
		public Text text;

		/// <summary>
		/// Clearing the listeners here drops the lambdas added by the Setup methods, which capture
		/// this component.
		/// </summary>
		private void OnDestroy()
		{
			if ( button != null )
			{
				button.onClick.RemoveAllListeners();
				button = null;
			}
			text = null;
		}
		
		public void SetupCampaign(Sprite buttonImage)
		{
			button.image.sprite = buttonImage;
			// Listeners are removed first, so calling several Setup methods on one balloon leaves
			// only the latest handler attached.
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() => {
				OnTapCampaignButton();
			});
			text.text = "ギフト券ゲットにゃ";
		}

		public void SetupReview(Sprite buttonImage)
		{
			button.image.sprite = buttonImage;
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() => {
				OnTapReviewButton();
			});
			text.text = "レビューでコインゲットだにゃ";
		}

		public void SetupCharacter(Sprite buttonImage)
		{
			button.image.sprite = buttonImage;
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() => {
				OnTapCharacterButton();
			});
			text.text = "ほかのネコでも遊べるにゃ";
		}

		public void SetupMyApp(Sprite buttonImage)
		{
			button.image.sprite = buttonImage;
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() => {
				OnTapMyAppButton();
			});
			text.text = "いろいろやらされてるにゃ";
		}
		
		public void OnTapCampaignButton()
		{
			Singleton<SoundManager>.Instance.PlayButtonSE();
			Out(false);
			// The exit animation still runs when no object carries the tag; in that case nothing
			// is forwarded and no analytics click is sent.
			GameObject obj = GameObject.FindWithTag(TagHomeInputController);
			if ( obj != null )
			{
				HomeInputController controller = obj.GetComponent<HomeInputController>();
				controller.OnTapCampaignButton();
				NativePlugin.SendAnalyticsClick("トップ", "吹き出し_キャンペーン", "Top");
			}
		}

		public void OnTapCharacterButton()
		{
			Singleton<SoundManager>.Instance.PlayButtonSE();
			Out(false);
			GameObject obj = GameObject.FindWithTag(TagHomeInputController);
			if ( obj != null )
			{
				HomeInputController controller = obj.GetComponent<HomeInputController>();
				controller.OnTapSelectCharacterButton();
				NativePlugin.SendAnalyticsClick("トップ", "吹き出し_キャラクター選択", "Top");
			}
		}
		
		public void OnTapReviewButton()
		{
			Singleton<SoundManager>.Instance.PlayButtonSE();
			Out(false);
			NativePlugin.ShowReviewPage();
			NativePlugin.SendAnalyticsClick("トップ", "吹き出し_レビュー", "Top");
		}
		
		public void OnTapMyAppButton()
		{
			Singleton<SoundManager>.Instance.PlayButtonSE();
			Out(false);
			NativePlugin.ShowAppPage();
			NativePlugin.SendAnalyticsClick("トップ", "吹き出し_アプリ一覧", "Top");
		}
	}
}
