// Home balloons, the campaign and the dev tools: through the start program's scene 0 and commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Belravio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Status = GakeNeko.GameController.GameStatus;

namespace GakeNeko.Tests
{
    /// <summary>
    /// Campaign dates are offsets from today, so the served campaign is running or ended whenever
    /// the tests run.
    /// </summary>
    public class HomeExtrasTests
    {
        const string CampaignBonus = "text BonusText: キャンペーンに応募できるにゃ！";

        /// <summary>
        /// A day offset from today in the yyyy/MM/dd form. The invariant culture keeps the slashes
        /// whatever the machine's locale. The form is shared by the served JSON and the dialog text
        /// the tests expect.
        /// </summary>
        static string Day(int days) => DateTime.Today.AddDays(days).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);

        // A WWW root serving a campaign from today+start to today+end (lot the day after).
        static string CampaignWww(int start, int end)
        {
            string root = Directory.CreateTempSubdirectory("gakeneko-www").FullName;
            Directory.CreateDirectory(Path.Combine(root, "gakeneko"));
            File.WriteAllText(Path.Combine(root, "gakeneko", "campaign_android.json"),
                "{\"start\":\"" + Day(start) + "\",\"end\":\"" + Day(end) + "\",\"lot\":\"" + Day(end + 1) +
                "\",\"text\":\"期間：%%start%%〜%%end%%\\n抽選日：%%lot%%\"}");
            return root;
        }

        // Runs the home in half seconds until the screen shows it (the type is random), then one frame
        // more, so a balloon made in the last frame has run its Start before its button is pressed.
        static string WaitScreen(TestGame g, Func<string, bool> shown, float seconds = 400)
        {
            // With the default 400 s this is at most 800 half-second waits before failing.
            for (float t = 0; t < seconds; t += 0.5f)
            {
                string screen = g.Do("wait 0.5");
                if (shown(screen))
                {
                    Engine.Step();
                    return screen;
                }
            }
            throw new Xunit.Sdk.XunitException("not shown in " + seconds + " s");
        }

        // Balloons in the scene, shown or not (the home canvas is hidden during play).
        static int Balloons => Engine.Objects.Count(o => o != null && o.tag == "Balloon");

        [Fact]
        public void BalloonsComeInTurnAndGoWhenTheGameStarts()
        {
            var g = new TestGame(www: CampaignWww(-1, 1));
            // The timeline traced: none at 2.9 s; one at 3.1 s (hidden 3 s); none at 8.6 s (shown
            // from 3 to 8 s); one at 11.3 s (the next at 8 + 3 = 11 s).
            g.Do("wait 2.9");
            Assert.Equal(0, Balloons);   // hidden 3 s first
            g.Do("wait 0.2");
            Assert.Equal(1, Balloons);
            g.Do("wait 5.5");
            Assert.Equal(0, Balloons);   // shown 5 s, then out
            g.Do("wait 2.7");
            Assert.Equal(1, Balloons);   // the next one after 3 s

            // Waits for a message shown with no Balloon button on screen, then checks that the
            // message is one of the listed balloon texts.
            WaitScreen(g, s => s.Contains("text BalloonMessage:") && !s.Contains("button Balloon"));
            Assert.Contains(TestGame.Find<BalloonText>("Balloon").text.text, GakeNekoConstants.BalloonText.Messages);
            // Ten seconds of play is longer than the 3 s gap between balloons, so a balloon would
            // have appeared if play did not stop them.
            string play = g.Do("click StartButton") + g.Do("wait 10");
            Assert.Equal(0, Balloons);
            Assert.DoesNotContain("Balloon", play);
        }

        [Fact]
        public void EachBalloonButtonDoesItsAction()
        {
            var g = new TestGame(www: CampaignWww(-1, 1));
            CharacterManager.Instance.UnlockCharacter(CharacterManager.CharacterTypeBrown);

            WaitScreen(g, s => s.Contains("text BalloonMessage: いろいろやらされてるにゃ"));
            Assert.Contains("> device: com.gamestart.gakenouenoneko.plugin.NativePlugin.showAppsPage()", g.Do("click Balloon"));

            // The stub native ad loads and shows at once, so its view is made a moment after
            // LoadAd.
            WaitScreen(g, s => s.Contains("> nend native ad: LoadAd"));
            g.Do("wait 0.1");
            Assert.NotNull(GameObject.Find("NativeAdView(Clone)"));   // shown once loaded

            // The campaign dialog gets the campaign's text; no entry at home.
            WaitScreen(g, s => s.Contains("text BalloonMessage: ギフト券ゲットにゃ"));
            g.Do("click Balloon");
            string dialog = g.Do("wait 1");
            Assert.Contains("dialog CampaignDialog (Wait)", dialog);
            Assert.Contains("text CampaignText: 期間：" + Day(-1) + "〜" + Day(1) + " | 抽選日：" + Day(2), dialog);
            // Entry is offered only from a cleared stage's result (next test), not from home.
            Assert.DoesNotContain("EntryButton", dialog);
            g.Do("click CloseButton");

            WaitScreen(g, s => s.Contains("text BalloonMessage: ほかのネコでも遊べるにゃ"));
            g.Do("click Balloon");
            // That balloon leads to scene 1, whose RandomButton appears after the fade. The wait
            // is up to 5 s.
            TestGame.WaitFor(() => GameObject.Find("RandomButton") != null, 5);   // scene 1 after the fade
        }

        [Fact]
        public void WithoutCampaignOrSecondCatNoSuchBalloonNorCampaignBonus()
        {
            // An empty WWW root serves no campaign file. Twelve 8 s waits give 96 s of home,
            // enough for many balloons, yet neither the campaign balloon nor the other-cats
            // balloon appears.
            var g = new TestGame(www: Directory.CreateTempSubdirectory("gakeneko-www").FullName);
            var seen = new StringBuilder();
            for (int i = 0; i < 12; i++)
            {
                seen.Append(g.Do("wait 8"));
            }
            Assert.Contains("BalloonMessage", seen.ToString());
            Assert.DoesNotContain("ギフト券ゲットにゃ", seen.ToString());
            Assert.DoesNotContain("ほかのネコでも遊べるにゃ", seen.ToString());

            StageManager.Instance.SelectStage(10);
            TestGame.Controller.OnChangeStage(10);
            g.PlayToGoal();
            // Clearing stage 10 with no campaign shows no campaign bonus on the result.
            Assert.DoesNotContain(CampaignBonus, g.Do("wait 0.1"));

            // A campaign from three days ago to yesterday has loaded after half a second but is
            // not running.
            new TestGame(www: CampaignWww(-3, -1)).Do("wait 0.5");
            Assert.False(CampaignManager.Instance.IsDuringCampaign());   // ended yesterday
        }

        [Fact]
        public void CampaignStageClearOffersEntryAndOnlyADonePostEnters()
        {
            // Start and end both today still count as during the campaign.
            var g = new TestGame(www: CampaignWww(0, 0));
            g.Do("wait 0.5");
            Assert.True(CampaignManager.Instance.IsDuringCampaign());
            StageManager.Instance.SelectStage(10);
            TestGame.Controller.OnChangeStage(10);
            g.PlayToGoal();
            Assert.Contains(CampaignBonus, g.Do("wait 0.1"));

            // The order matters. Code "1" closes the dialog but keeps the bonus text and leaves
            // BonusButton on, so the loop can open it again. Code "0" changes the text and turns
            // the button off.
            foreach (string code in new[] { "1", "0" })
            {
                g.Do("click BonusButton");
                string dialog = g.Do("wait 1");
                Assert.Contains("text CampaignText: 期間：" + Day(0), dialog);
                Assert.Contains("button EntryButton [on]", dialog);
                // The dialog sits under the result canvas, not the home canvas.
                Assert.Same(GameObject.FindWithTag("ResultCanvas").transform, GameObject.Find("CampaignDialog(Clone)").transform.parent);

                string post = g.Do("click EntryButton");
                Assert.Contains("> device: jp.co.belravio.sns.SNSPlugin.postTwitter(", post);
                Assert.Contains("ステージ10をクリア", post);
                // Stands in for the native SNS callback, passing the post's result code.
                g.Do("send BelravioSNSCallBack CompletePost " + code);
                string result = g.Do("wait 1");
                Assert.DoesNotContain("dialog CampaignDialog", result);   // closed either way
                Assert.Contains(code == "0" ? "text BonusText: 当たるといいにゃ・・" : CampaignBonus, result);
                Assert.Equal(code == "1", result.Contains("button BonusButton [on]"));
            }
        }

        [Fact]
        public void DownloadedDevStageIsPlayedAndAMissingOneAlertsFailure()
        {
            var g = new TestGame();
            // Stage 2 is selected, and its download fails. The alert is shown, no file is saved,
            // and stage 2 keeps its bundled 22 rows.
            g.Do("click NextButton");
            Assert.Contains("showAlert(ステージデータ, ロード失敗, OK)", g.Do("click DownloadStageButton") + g.Do("wait 0.5"));
            Assert.False(File.Exists(Path.Combine(g.Save, "dev-stagestage_002.json")));
            Assert.Equal(22, TestGame.Controller.stageCreator.GetMaxRow());   // still the bundled stage 2

            g.Do("click PrevButton");
            string screen = g.Do("click DownloadStageButton") + g.Do("wait 0.5");
            Assert.Contains("> device: jp.co.belravio.alert.AlertPlugin.showAlert(ステージデータ, ロード完了, OK)", screen);
            Assert.True(File.Exists(Path.Combine(g.Save, "dev-stagestage_001.json")));
            // A successful download is saved in the save folder and used at once. Its 5 rows
            // replace the asset's.
            Assert.Equal(5, TestGame.Controller.stageCreator.GetMaxRow());   // the downloaded copy, not the asset
            g.StartStage();
            // Waits up to 30 s of play for the status to leave Playing.
            TestGame.WaitFor(() => TestGame.Controller.gameStatus != Status.Playing, 30);
            Assert.Equal(Status.GameComplete, TestGame.Controller.gameStatus);   // straight, no turn
        }

        [Fact]
        public void Force49OpensStage50WithTheOthersCleared()
        {
            var g = new TestGame();
            g.Do("click Force49Button");
            // The values are checked after a restart, so they come from saved progress. Stage 50
            // is selected, and 49 of 50 are cleared.
            string screen = g.Restart().Do("wait 0.1");
            Assert.Contains("text StageNoText: STAGE 050", screen);
            Assert.Contains("text ClearedStagesText: 049/050", screen);
            Assert.Equal((int)StageState.Cleared, StageManager.Instance.GetStageState(49));
            Assert.Equal((int)StageState.Canplay, StageManager.Instance.GetStageState(50));
        }

        [Fact]
        public void JumpSpeedFieldTakesEffectAtTheNextResetAndTheLoggerFollowsTheCat()
        {
            var g = new TestGame();
            var log = TestGame.Find<Text>("ParameterLog");
            // The new default takes effect at once, but the logger still shows 2.6 because the
            // jump already under way keeps its speed.
            g.Do("type SpeedInput 4");
            Assert.Equal(4f, TestGame.Player.defaultPlayerJumpSpeed);
            Assert.Contains("JumpSpeed:2.6\n", log.text);   // the current jump keeps its speed

            // Starting the stage resets the cat, so the logger now shows the new speed of 4.
            g.StartStage();
            string first = log.text;
            Assert.Contains("JumpSpeed:4\n", first);
            // After 0.3 s the log has changed and begins with the position, so it tracks the
            // moving cat.
            g.Do("wait 0.3");
            Assert.StartsWith("Position:", log.text);
            Assert.NotEqual(first, log.text);

            // An empty field gives back the default of 2.6.
            g.Do("type SpeedInput");
            Assert.Equal(2.6f, TestGame.Player.defaultPlayerJumpSpeed);
        }
    }
}
