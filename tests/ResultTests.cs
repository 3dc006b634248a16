// The result screen's bonuses (daily coins, video), the review dialog, the interstitial on Next,
// share, leaderboard and achievements, through the start program's scene 0 and its commands.
using System;
using System.IO;
using System.Text.RegularExpressions;
using GakeNeko;
using Xunit;
using Status = GakeNeko.GameController.GameStatus;

namespace GakeNeko.Tests
{
    /// <summary>
    /// The helpers here drive results into a chosen state. Each fact starts from a new TestGame.
    /// </summary>
    public class ResultTests
    {
        /// <summary>
        /// Native plugin calls are printed with this prefix. Assertions append the method name and
        /// its arguments.
        /// </summary>
        const string Device = "device: com.gamestart.gakenouenoneko.plugin.NativePlugin.";
        /// <summary>
        /// The bonus time is saved moments before, so the countdown to the next present reads just
        /// under 24 hours. The pattern accepts minutes 50 to 59 and any seconds.
        /// </summary>
        static readonly Regex Countdown = new Regex("text BonusText: 次のプレゼントまで23時間5[0-9]分[0-9]+秒にゃ");

        // A game whose daily bonus was just taken, with 100 coins (below the roulette's 250).
        static TestGame BonusTakenWith100Coins()
        {
            // Values saved before Restart are loaded by the new Game just as at app start. Restart
            // reuses the same save folder and www root and reseeds Random with 1.
            var g = new TestGame();
            PreferenceManager.SaveBonusDateTime(DateTime.Now);
            PreferenceManager.SaveNumOfCoin(100);
            return g.Restart();
        }

        // Falls, steering the result's one random draw (the "none" message) to the given value.
        static void FallDrawing(TestGame g, int draw)
        {
            g.StartStage();
            // This waits until SetupGameOver is scheduled by Invoke but has not yet run, so the
            // draw inside it is still ahead.
            TestGame.WaitFor(() => TestGame.Controller.IsInvoking("SetupGameOver"), 60);
            // Seeds are tried upward from 1 until the first Range(0, 2) equals the wanted draw.
            // For example, if seed 1 gives 1 and 0 is wanted, seed 2 is tried next.
            int seed = 0;
            do { UnityEngine.Random.InitState(++seed); } while (UnityEngine.Random.Range(0, 2) != draw);
            // The search loop used up that first value, so the winning seed is set again to rewind
            // it for SetupGameOver's draw.
            UnityEngine.Random.InitState(seed);
            TestGame.WaitFor(() => TestGame.Controller.gameStatus == Status.GameOver);
        }

        // Next on the result, closing the interstitial if one is shown, until home.
        static void Next(TestGame g)
        {
            // The click and a 1.5 s wait are read together, because an interstitial can appear
            // after either. When it does, the finish callback must be sent before home is reached.
            if ((g.Do("click ResultNextButton") + g.Do("wait 1.5")).Contains("showInterstitialAd"))
            {
                g.Do("send NativeCallback OnFinishInterstitialAd");
            }
            TestGame.WaitFor(() => TestGame.Controller.gameStatus == Status.Home);
            // The extra half second lets the home screen settle before the next play.
            g.Do("wait 0.5");
        }

        [Fact]
        public void DailyBonusGivesHundredCoinsOncePer24Hours()
        {
            var g = new TestGame();
            // 250 starting coins minus 150, merged into the saved count, leaves 100. That is below
            // the roulette's 250, so the result offers the daily coins.
            CoinManager.Instance.AddStageCoins(-150);
            CoinManager.Instance.MergeStageCoins();
            g.PlayToFall();
            Assert.Contains("text BonusText: 今日のプレゼントにゃ！コインをもらうにゃ\nbutton BonusButton [on]", g.Do("wait 0"));
            int coins = TestGame.Coins;
            string screen = g.Do("click BonusButton");
            Assert.Contains("text BonusText: また遊ぼうにゃ\nbutton BonusButton [off]", screen);
            // The 100 bonus coins reach both the live count and the save at once. The bonus time
            // is saved as now.
            Assert.Equal(coins + 100, TestGame.Coins);
            Assert.Equal(coins + 100, PreferenceManager.LoadNumOfCoin());
            Assert.InRange((DateTime.Now - PreferenceManager.LoadBonusDateTime()).TotalMinutes, 0, 1);
            // A second click is refused because the button was switched off.
            Assert.Contains("button BonusButton is disabled", g.Do("click BonusButton"));

            // Within 24 h, even after a restart, no coin bonus; once 24 h have passed, it is back.
            g = g.Restart();
            g.PlayToFall();
            // Within the 24 hours, neither the button nor the present text appears, even after 1.5
            // s.
            screen = g.Do("wait 1.5");
            Assert.DoesNotContain("BonusButton", screen);
            Assert.DoesNotContain("今日のプレゼント", screen);
            // Dating the last bonus 24 h 1 min back puts it just past the window, so the offer
            // returns.
            PreferenceManager.SaveBonusDateTime(DateTime.Now.AddHours(-24).AddMinutes(-1));
            g = g.Restart();
            g.PlayToFall();
            Assert.Contains("text BonusText: 今日のプレゼントにゃ！コインをもらうにゃ", g.Do("wait 0"));
        }

        [Fact]
        public void NoBonusShowsRouletteGapCountdownOrNothingLeft()
        {
            var g = BonusTakenWith100Coins();
            // A locked cat and too few coins: the coins still needed for the roulette, or (other draw) the countdown.
            FallDrawing(g, 0);
            // The gap is computed from the live count, so 100 coins give 250 − 100 = 150 still
            // needed.
            Assert.Contains("text BonusText: あと" + (250 - TestGame.Coins) + "コインでルーレットが回せるにゃ", g.Do("wait 0"));
            Next(g);
            FallDrawing(g, 1);
            // With the other draw, the countdown to the next present is shown instead.
            Assert.Matches(Countdown, g.Do("wait 1.5"));

            // Every cat unlocked and 999 coins: nothing left to give.
            while (!CharacterManager.Instance.IsUnlockAll()) CharacterManager.Instance.UnlockCharacter(CharacterManager.Instance.ChooseRandomLockedCharacter());
            Next(g);
            // With every cat unlocked, the roulette has no prize left. Raising the coins also
            // rules out the case where too few coins are the reason.
            CoinManager.Instance.AddStageCoins(999);
            CoinManager.Instance.MergeStageCoins();
            g.PlayToFall();
            string screen = g.Do("wait 0");
            Assert.Contains("text BonusText: もうあげられるものはないにゃ", screen);
            Assert.DoesNotContain("BonusButton", screen);
        }

        [Fact]
        public void VideoBonusOnEveryFifthResultGivesHundred()
        {
            var g = BonusTakenWith100Coins();
            // Results one to four show no video offer. The fifth result in a row offers it.
            for (int i = 1; i < 5; i++)
            {
                g.PlayToFall();
                Assert.DoesNotContain("動画を見て", g.Do("wait 0"));
                Next(g);
            }
            g.PlayToFall();
            Assert.Contains("text BonusText: 動画を見てコインをゲットするにゃ\nbutton BonusButton [on]", g.Do("wait 0"));
            int coins = TestGame.Coins;
            string screen = g.Do("click BonusButton");
            // A tap shows the Unity Ads default placement. It pays 100 at once and removes the
            // button, with a thank-you text.
            Assert.Contains("unity ads: Show(default)", screen);
            Assert.Contains("text BonusText: ありがとにゃん", screen);
            Assert.DoesNotContain("BonusButton", screen);
            Assert.Equal(coins + 100, PreferenceManager.LoadNumOfCoin());
            // The native Maio video sent back on a result: skipped or failed ("0") earns nothing, completed is paid.
            g.Do("send NativeCallback OnFinishMaio 0");
            // A Maio finish with "0" pays nothing.
            Assert.Equal(coins + 100, TestGame.Coins);
            g.Do("send NativeCallback OnFinishMaio 1");
            // A Maio finish with "1" pays another 100 on top of the video bonus.
            Assert.Equal(coins + 200, TestGame.Coins);
        }

        [Fact]
        public void ReviewDialogOnListedStageAndReviewCompletion()
        {
            var g = new TestGame();
            g.Do("type StageNoInput 3");
            g.PlayToGoal();
            // On stage 3 the review dialog appears between 0.4 s and 0.6 s after the result.
            Assert.DoesNotContain("ReviewDialog", g.Do("wait 0.4"));
            Assert.Contains("dialog ReviewDialog(Clone)", g.Do("wait 0.2"));
            // OK asks the plugin for the native review page, and the dialog is gone a second
            // later.
            string screen = g.Do("wait 1") + g.Do("click ReviewOkButton") + g.Do("wait 1");
            Assert.Contains(Device + "showReviewPage()", screen);
            Assert.DoesNotContain("ReviewDialog", g.Do("wait 0"));

            int coins = TestGame.Coins;
            // The first review completion shows a thank-you and pays 100. The second callback pays
            // nothing, so the total stays at +100.
            Assert.Contains("text BonusText: にゃんぷーうれしいにゃん", g.Do("send NativeCallback OnCompleteReview"));
            g.Do("send NativeCallback OnCompleteReview");
            Assert.Equal(coins + 100, TestGame.Coins);
            Assert.Equal(coins + 100, PreferenceManager.LoadNumOfCoin());
        }

        [Fact]
        public void LaterAsksAgainNoNeverAgain()
        {
            var g = new TestGame();
            // Later closes the dialog without opening the review page, and the next stage 3 goal
            // asks again. No closes it the same way.
            foreach (string button in new[] { "ReviewLaterButton", "ReviewNoButton" })
            {
                g.Do("type StageNoInput 3");
                g.PlayToGoal();
                g.Do("wait 1.5");
                string screen = g.Do("click " + button);
                Assert.Contains("dialog ReviewDialog(Clone) (Out)", screen);
                Assert.DoesNotContain("showReviewPage", screen);
                Assert.DoesNotContain("ReviewDialog", g.Do("wait 1"));
                Next(g);
            }
            // After a restart on the same save, the stage 3 goal shows no dialog, so the No answer
            // is kept in the save.
            g = g.Restart();
            g.Do("type StageNoInput 3");
            g.PlayToGoal();
            Assert.DoesNotContain("ReviewDialog", g.Do("wait 1.5"));
        }

        [Fact]
        public void InterstitialOnEveryThirdNextThenHomeWhenItCloses()
        {
            var g = new TestGame();
            for (int i = 1; i <= 4; i++)
            {
                g.PlayToFall();
                string screen = g.Do("click ResultNextButton") + g.Do("wait 1.5");
                // Only the third Next shows the interstitial. Until its finish callback arrives,
                // the status stays GameOver and home is not reached.
                if (i == 3)
                {
                    Assert.Contains(Device + "showInterstitialAd()", screen);
                    Assert.Equal(Status.GameOver, TestGame.Controller.gameStatus);
                    g.Do("send NativeCallback OnFinishInterstitialAd");
                    g.Do("wait 0.5");
                }
                else
                {
                    Assert.DoesNotContain("showInterstitialAd", screen);
                }
                Assert.Equal(Status.Home, TestGame.Controller.gameStatus);
            }
        }

        [Fact]
        public void IntervalIsFiveWithoutTheAdConfigFile()
        {
            // The www root is an empty temporary folder, so no ad config file can be read, and the
            // saved interval falls back to 5.
            new TestGame(www: Directory.CreateTempSubdirectory("gakeneko-www").FullName).Do("wait 1");
            Assert.Equal(5, PreferenceManager.loadInterstitialAdInterval());
        }

        [Fact]
        public void ShareFromHomeAndResult()
        {
            var g = new TestGame();
            // Sharing from home sends a fixed message.
            Assert.Contains(Device + "shareSNS(暇つぶしに良い！", g.Do("click ShareButton"));
            g.PlayToGoal();
            // After stage 1 is cleared, the share text names that stage and ends with the download
            // link. The [^\n]* parts keep the match within one printed line.
            Assert.Matches(Device + @"shareSNS\([^\n]*ステージ1をクリア！[^\n]*, https://app.example/download\)", g.Do("click ResultShareButton"));
            Next(g);
            g.PlayToFall();
            // Next moved on to stage 2, so the share after falling there warns about that stage.
            Assert.Contains("ステージ2はムズいから要注意", g.Do("click ResultShareButton"));
        }

        [Fact]
        public void LeaderboardAchievementsAndClearedStages()
        {
            var g = new TestGame();
            Assert.Contains(Device + "showLeaderboard()", g.Do("click LeaderboardButton"));
            Assert.Contains(Device + "showAchievements()", g.Do("click AchievementButton"));
            g.PlayToGoal();
            string screen = g.Do("wait 0");
            // The first clear unlocks the achievement ID at index 1 of Clear1StageID, and no
            // leaderboard score is sent.
            Assert.Contains(Device + "unlockAchievement(" + AchievementConstants.Clear1StageID[1] + ")", screen);
            Assert.DoesNotContain("sendScoreToLeaderboard", screen);
            Next(g);
            g.PlayToGoal();
            screen = g.Do("wait 1");
            // The second clear sets step 2 on the Clear5Stage achievement and sends 2 cleared
            // stages to the leaderboard. Stage 2 brings no review dialog.
            Assert.Contains(Device + "setAchievementStep(" + AchievementConstants.Clear5StageID[1] + ", 2)", screen);
            Assert.Contains(Device + "sendScoreToLeaderboard(2)", screen);
            Assert.DoesNotContain("ReviewDialog", screen);
        }
    }
}
