/*
 * Chooses and wires up the single bonus offer shown on a result screen after a stage ends. The two
 * public entry points bump per-session counters, pick a bonus type by fixed priority (campaign,
 * prize roulette, daily coin, movie ad, else none), then hand it to SetupUI, which runs a
 * type-specific setup and applies the shared button styling. The counters, the last daily-coin
 * claim time and the result controller are kept between calls, so the movie offer and the daily
 * coin depend on earlier screens and earlier claims. Button handlers are replaced on each setup
 * because the same button is reused.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

namespace GakeNeko
{
    public class BonusManager : Belravio.Singleton<BonusManager>
    {
        public CampaignDialog campaignDialog;
        /// <summary>
        /// Counts result screens this session, game over and game complete alike; the movie offer
        /// keys off it and PlayMovie resets it to zero.
        /// </summary>
        private int numOfResultScene;
        /// <summary>
        /// Counts only game-complete screens; CanReview tests it with modulo 8.
        /// </summary>
        private int numOfGameCompleteScene;
        /// <summary>
        /// Time of the last claimed daily coin, loaded in Setup and overwritten and saved in
        /// GetCoin.
        /// </summary>
        private DateTime lastBonusDateTime;
        private DateTime nextBonusDateTime;
        /// <summary>
        /// Set only by the game-complete path and nulled by the game-over path, so the campaign
        /// dialog can hide and restore the result screen's rectangle ad.
        /// </summary>
        GameResultController gameResultController;
        /// <summary>
        /// The numeric values index both GakeNekoConstants.BonusMessages and the bonusButtonImages
        /// array, so those arrays must keep this order.
        /// </summary>
        private enum BonusType
        {
            Prize = 0,
            Coin,
            Movie,
            Review,
            Campaign,
            None
        }
        protected override void Setup()
        {
            numOfResultScene = 0;
            numOfGameCompleteScene = 0;
            lastBonusDateTime = PreferenceManager.LoadBonusDateTime();
        }
        public void SetupGameOverBonusUI(NextDailyBonusTimeText bonusMessage, BonusButton bonusButton, Sprite[] bonusButtonImages)
        {
            // Cleared so a controller from an earlier game-complete screen is not reused here.
            gameResultController = null;
            // Incremented before deciding, so the fifth game-over or game-complete screen of the
            // session is the first with a count divisible by 5.
            numOfResultScene += 1;
            BonusType type = DecideGameOverBonusType();
            SetupUI(type, bonusMessage, bonusButton, bonusButtonImages);
        }
        public void SetupGameCompleteBonusUI(GameResultController controller, int stageNo, NextDailyBonusTimeText bonusMessage, BonusButton bonusButton, Sprite[] bonusButtonImages)
        {
            gameResultController = controller;
            numOfResultScene += 1;
            numOfGameCompleteScene += 1;
            BonusType type = DecideGameCompleteBonusType(stageNo);
            SetupUI(type, bonusMessage, bonusButton, bonusButtonImages);
        }

        /// <summary>
        /// Same priority as the game-complete path but without the campaign check: roulette prize,
        /// then daily coin, then movie ad, else None.
        /// </summary>
        private BonusType DecideGameOverBonusType()
        {
            if(CanGetPrize())
            {
                return BonusType.Prize;
            }
            if(CanGetCoin())
            {
                return BonusType.Coin;
            }
            if(CanPlayMovie())
            {
                return BonusType.Movie;
            }
            return BonusType.None;
        }
        private void SetupUI(BonusType type, NextDailyBonusTimeText bonusText, BonusButton bonusButton, Sprite[] bonusButtonImages)
        {
            // Each case sets the message, shows the button and installs its click handler.
            switch(type)
            {
                case BonusType.Campaign:
                    SetupCampaignUI(bonusText, bonusButton);
                    break;
                case BonusType.Coin:
                    SetupCoinUI(bonusText, bonusButton);
                    break;
                case BonusType.Movie:
                    SetupPlayMovieUI(bonusText, bonusButton);
                    break;
                case BonusType.None:
                    SetupNoneUI(bonusText, bonusButton);
                    break;
                case BonusType.Prize:
                    SetupPrizeUI(bonusText, bonusButton);
                    break;
                case BonusType.Review:
                    SetupReviewUI(bonusText, bonusButton);
                    break;
            }
            // None hides the button in SetupNoneUI, so styling is skipped; bonusButtonImages is
            // indexed only for types that are shown.
            if(type != BonusType.None)
            {
                var button = bonusButton.GetComponent<Button>();
                button.image.sprite = bonusButtonImages[(int)type];
                // Re-enabled here because GetCoin turns interactable off after a claim and the
                // button object carries over to later screens.
                button.interactable = true;
                button.gameObject.SetActive(true);
            }
        }
        private BonusType DecideGameCompleteBonusType(int stageNo)
        {
            // Campaign comes first so a campaign stage during a running campaign always shows the
            // entry button, whatever the coin or time state.
            if(CanEnterCampaign(stageNo))
            {
                return BonusType.Campaign;
            }
            if(CanGetPrize())
            {
                return BonusType.Prize;
            }
            if(CanGetCoin())
            {
                return BonusType.Coin;
            }
            if(CanPlayMovie())
            {
                return BonusType.Movie;
            }
            return BonusType.None;
        }

        /// <summary>
        /// Chooses a fallback message when no bonus is available and hides the button.
        /// </summary>
        private void SetupNoneUI(NextDailyBonusTimeText bonusText, BonusButton bonusButton)
        {
            bool allUnlock = Belravio.Singleton<CharacterManager>.Instance.IsUnlockAll();
            // Exact comparison with the coin cap, which MergeStageCoins clamps to.
            bool maxCoin = (Belravio.Singleton<CoinManager>.Instance.GetNowCoin() == GameConstants.MaxCoin);
            bool enoughCoin = (Belravio.Singleton<CoinManager>.Instance.GetNowCoin() >= RouletteController.PrizeCoin);
            if(allUnlock)
            {
                if (maxCoin)                // すべてアンロック, 最大コイン, 報酬はもうない
                {
                    SetAlreadyDoneMessage(bonusText);
                }
                else                        // すべてアンロック, 未最大コイン, デイリーボーナスを提示
                {
                    SetNextDailyCoinMessage(bonusText);
                }
            }
            else if (enoughCoin)            // 未アンロック, コイン十分, 報酬済みかデイリーボーナス
            {
                // Range(0, 2) on ints yields 0 or 1, so each message shows about half the time.
                int rand = UnityEngine.Random.Range(0, 2);
                if (rand == 0)
                {
                    SetAlreadyDoneMessage(bonusText);
                }
                else
                {
                    SetNextDailyCoinMessage(bonusText);
                }
            }
            else                            // 未アンロック, コイン不足, ガチャまでのコインかデイリーボーナス
            {
                int rand = UnityEngine.Random.Range(0, 2);
                if (rand == 0)
                {
                    SetNextPrizeMessage(bonusText);
                }
                else
                {
                    SetNextDailyCoinMessage(bonusText);
                }
            }
            var button = bonusButton.GetComponent<Button>();
            button.gameObject.SetActive(false);
        }

        private void SetNextPrizeMessage(NextDailyBonusTimeText bonusText)
        {
            // Only reached when coins are below PrizeCoin, so diff is positive; for example a
            // 300-coin prize with 120 coins held gives 180.
            int diff = RouletteController.PrizeCoin - Belravio.Singleton<CoinManager>.Instance.GetNowCoin();
            string message = string.Format(GakeNekoConstants.BonusNoneMessages[0], diff);
            bonusText.Setup(message, false);
        }
        private void SetNextDailyCoinMessage(NextDailyBonusTimeText bonusText)
        {
            // No text of its own; the true flag leaves the display to NextDailyBonusTimeText.
            bonusText.Setup(string.Empty, true);
        }
        private void SetAlreadyDoneMessage(NextDailyBonusTimeText bonusText)
        {
            bonusText.Setup(GakeNekoConstants.BonusNoneMessages[2], false);
        }
        private bool CanEnterCampaign(int stageNo)
        {
            // Both conditions must hold: a campaign is running and stageNo is one of
            // GakeNekoConstants.CampaignStageNo.
            if(Belravio.Singleton<Belravio.CampaignManager>.Instance.IsDuringCampaign())
            {
                foreach(var i in GakeNekoConstants.CampaignStageNo)
                {
                    if(stageNo == i)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        private void SetupCampaignUI(NextDailyBonusTimeText bonusText, BonusButton bonusButton)
        {
            bonusText.Setup(GakeNekoConstants.BonusMessages[(int)BonusType.Campaign], false);
            var button = bonusButton.GetComponent<Button>();
            button.gameObject.SetActive(true);
            // Clears handlers from earlier result screens so one click does not fire several
            // actions.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(ShowCampaignDialog);
        }
        private void ShowCampaignDialog()
        {
            Belravio.Singleton<SoundManager>.Instance.PlayButtonSE();
            // Null on game-over screens, where no rectangle ad is managed here.
            if(gameResultController != null)
            {
                gameResultController.HideRectangleAd();
            }
            // The dialog is created only when a tagged result canvas exists.
            GameObject canvas = GameObject.FindWithTag("ResultCanvas");
            if(canvas != null)
            {
                var dialog = Instantiate(campaignDialog);
                dialog.transform.position = Vector3.zero;
                // worldPositionStays false keeps the dialog's local layout under the canvas
                // instead of preserving its world placement.
                dialog.transform.SetParent(canvas.transform, false);
                // The close callback shows the rectangle ad again, undoing the hide above.
                dialog.Show(true, () => {
                    gameResultController.ShowRectangleAd();
                });
                NativePlugin.SendAnalyticsClick("ゲーム結果", "キャンペーン応募", "Result");
            }
        }
        private bool CanReview()
        {
            if(PreferenceManager.LoadReviewCompletely())
            {
                return false;
            }
            if(!Belravio.ReleaseState.IsReleased())
            {
                return false;
            }
            // True on game-complete counts 8, 16, 24 and so on, and only once the review is not
            // recorded as completed and the build reports itself as released.
            return (numOfGameCompleteScene % 8) == 0;
        }
        private void SetupReviewUI(NextDailyBonusTimeText bonusText, BonusButton bonusButton)
        {
            bonusText.Setup(GakeNekoConstants.BonusMessages[(int)BonusType.Review], false);
            var button = bonusButton.GetComponent<Button>();
            button.gameObject.SetActive(true);
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => {
                ShowReview(button);
            });
        }
        private void ShowReview(Button button)
        {
            Belravio.Singleton<SoundManager>.Instance.PlayButtonSE();
            NativePlugin.ShowReviewPage();
            // Hidden after opening the review page so it cannot be opened again from this screen.
            button.gameObject.SetActive(false);
            NativePlugin.SendAnalyticsClick("ゲーム結果", "レビュー", "Result");
        }
        private bool CanPlayMovie()
        {
            // Offered on every fifth result screen, only when the ad manager reports a movie
            // ready.
            if(((numOfResultScene % 5) == 0) && Belravio.Singleton<MovieAdManager>.Instance.CanShowMovie())
            {
                return true;
            }
            return false;
        }
        private void SetupPlayMovieUI(NextDailyBonusTimeText bonusText, BonusButton bonusButton)
        {
            bonusText.Setup(GakeNekoConstants.BonusMessages[(int)BonusType.Movie], false);
            var button = bonusButton.GetComponent<Button>();
            button.gameObject.SetActive(true);
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(PlayMovie);
        }
        private void PlayMovie()
        {
            Belravio.Singleton<SoundManager>.Instance.PlayButtonSE();
            Belravio.Singleton<SoundManager>.Instance.StopGameBGM();
            // Restarts the count so the next movie offer comes five result screens later.
            numOfResultScene = 0;
            Belravio.Singleton<MovieAdManager>.Instance.Show();
            NativePlugin.SendAnalyticsClick("ゲーム結果", "動画広告", "Result");
        }

        public static DateTime MakeNextBonusDateTime(DateTime last)
        {
            // The daily coin reopens exactly 24 hours after the last claim, not at midnight.
            return last.AddDays(1.0);
        }
        private void UpdateNextBonusDateTime()
        {
            this.nextBonusDateTime = MakeNextBonusDateTime(this.lastBonusDateTime);
            Belravio.Log.D("last bonus time:" + this.lastBonusDateTime);
            Belravio.Log.D("next bonus time:" + this.nextBonusDateTime);
        }
        private bool CanGetCoin()
        {
            // Recomputed on every check so a claim in GetCoin takes effect on the next result
            // screen.
            UpdateNextBonusDateTime();
            // Example: a claim at 10:00 makes the coin available again from 10:00 the next day.
            return (DateTime.Now >= this.nextBonusDateTime);
        }
        private void SetupCoinUI(NextDailyBonusTimeText bonusText, BonusButton bonusButton)
        {
            bonusText.Setup(GakeNekoConstants.BonusMessages[(int)BonusType.Coin], false);
            var button = bonusButton.GetComponent<Button>();
            button.gameObject.SetActive(true);
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => {
                GetCoin(bonusText, bonusButton);
            });            
        }
        private void GetCoin(NextDailyBonusTimeText text, BonusButton button)
        {
            Belravio.Singleton<SoundManager>.Instance.PlayCoinSE();
            // The claim time is saved before coins are added, so the 24-hour wait starts from this
            // click.
            this.lastBonusDateTime = DateTime.Now;
            PreferenceManager.SaveBonusDateTime(this.lastBonusDateTime);
            // Added as stage coins and merged at once, so the 100 coins pass through the cap clamp
            // and are saved together.
            Belravio.Singleton<CoinManager>.Instance.AddStageCoins(100);
            Belravio.Singleton<CoinManager>.Instance.MergeStageCoins();
            button.ShowBonusEffect();
            var buttonComponent = button.GetComponent<Button>();
            // Leaves the button visible but unclickable to prevent a second claim on this screen.
            buttonComponent.interactable = false;
            text.Setup("また遊ぼうにゃ", false);
            NativePlugin.SendAnalyticsClick("ゲーム結果", "デイリープレゼント", "Result");
        }
        private bool CanGetPrize()
        {
            // Requires enough coins for a spin and at least one locked character to win.
            return (Belravio.Singleton<CoinManager>.Instance.GetNowCoin() >= RouletteController.PrizeCoin) && !Belravio.Singleton<CharacterManager>.Instance.IsUnlockAll();
        }
        private void SetupPrizeUI(NextDailyBonusTimeText bonusText, BonusButton bonusButton)
        {
            bonusText.Setup(GakeNekoConstants.BonusMessages[(int)BonusType.Prize], false);
            var button = bonusButton.GetComponent<Button>();
            button.gameObject.SetActive(true);
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(ShowRouletteScene);
        }
        private void ShowRouletteScene()
        {
            Belravio.Singleton<SoundManager>.Instance.PlayButtonSE();
            // Removes the native result ad before the scene changes.
            NativePlugin.HideGameResultRectangleAd();
            // Scene index 2 loads only after the fade-out finishes; the analytics call below runs
            // at once.
            Belravio.Singleton<FadeManager>.Instance.FadeOut(() => {
                SceneManager.LoadScene(2);
            });
            NativePlugin.SendAnalyticsClick("ゲーム結果", "ルーレット", "Result");
        }
    }
}
