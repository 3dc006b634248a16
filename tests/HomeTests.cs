// First launch, the home screen, stage select, sound, pause — through the start's commands.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GakeNeko.Tests
{
    public class HomeTests
    {
        // The alpha the screen shows for a text (no "(alpha …)" means fully shown).
        static float Alpha(string screen, string name)
        {
            // First throws if the text is missing from the screen. The offset 7 skips "(alpha ",
            // so "text X: hi (alpha 0.5)" gives "0.5)", trimmed to 0.5.
            string line = screen.Split('\n').First(l => l.StartsWith("text " + name + ":"));
            int at = line.LastIndexOf("(alpha ");
            return at < 0 ? 1f : float.Parse(line.Substring(at + 7).TrimEnd(')'), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The state codes for stages 1 to count. States(4) at first launch is {1, 1, 1, 0}: three
        /// stages open and stage 4 not.
        /// </summary>
        static int[] States(int count) => Enumerable.Range(1, count).Select(StageManager.Instance.GetStageState).ToArray();

        [Fact]
        public void FirstLaunchGivesCoinsSoundAndThreeStages_ProgressSurvivesRestart()
        {
            var g = new TestGame();
            // A zero wait runs the first frame, where the first start-up is logged.
            Assert.Contains("> log: first time start up", g.Do("wait 0"));
            Assert.Equal(250, TestGame.Coins);
            Assert.True(SoundManager.Instance.isSoundOn);
            // With sound on, the button SE plays at volume 1.
            Assert.Contains("> sound SE: commonButtonSE (volume 1)", g.Do("click NextButton"));
            Assert.Equal(new[] { 1, 1, 1, 0 }, States(4));

            g.PlayToGoal();
            int coins = TestGame.Coins;
            var again = g.Restart();
            string screen = again.Do("wait 0");
            Assert.DoesNotContain("first time start up", screen);
            Assert.Contains("text StageNoText: STAGE 002", screen);
            Assert.Equal(2, StageManager.Instance.currentStageNo);
            // Clearing stage 1 changes its code and opens stages 4 and 5. The restart keeps this
            // progress, selects stage 2 and keeps the coins.
            Assert.Equal(new[] { 1, 2, 1, 1, 1, 0 }, States(6));
            Assert.Equal(coins, TestGame.Coins);
        }

        [Fact]
        public void HomeShowsStageAndClearedCount_LabelFades_TapToStartBlinks_AchievementsEachVisit()
        {
            var g = new TestGame();
            string screen = g.Do("wait 0");
            Assert.Contains("text StageNoText: STAGE 001", screen);
            Assert.Contains("text ClearedStagesText: 000/050", screen);
            Assert.Contains("setAchievementStep(", screen);

            // Tap to start: up to full, down to nothing, up again.
            var alphas = new List<float>();
            // 240 frames, one at a time. Top is the first frame at exactly full alpha. Bottom is
            // the first frame at exactly zero after it. Some later nonzero alpha shows the text
            // coming back.
            for (int frame = 0; frame < 240; frame++)
            {
                Engine.Step();
                alphas.Add(TestGame.Find<Text>("TapToStartText").color.a);
            }
            int top = alphas.IndexOf(1f);
            int bottom = top < 0 ? -1 : alphas.FindIndex(top, a => a == 0f);
            Assert.True(top >= 0 && bottom > top, "fades in and out");
            Assert.Contains(alphas.Skip(bottom), a => a > 0f);

            g.PlayToGoal();
            g.Do("click ResultNextButton");
            screen = g.Do("wait 2");
            Assert.Contains("text StageNoText: STAGE 002", screen);
            Assert.Contains("text ClearedStagesText: 001/050", screen);
            Assert.Contains("setAchievementStep(", screen);
            // The selected stage 2 is not cleared, so the label is hidden. Going back to the
            // cleared stage 1 fades it in within a second, and going forward fades it out.
            Assert.Equal(0f, Alpha(screen, "ClearedText"));

            float fading = Alpha(g.Do("click PrevButton"), "ClearedText");
            Assert.InRange(fading, 0.01f, 0.99f);
            Assert.Equal(1f, Alpha(g.Do("wait 1"), "ClearedText"));
            fading = Alpha(g.Do("click NextButton"), "ClearedText");
            Assert.InRange(fading, 0.01f, 0.99f);
            Assert.Equal(0f, Alpha(g.Do("wait 1"), "ClearedText"));
        }

        [Fact]
        public void PrevNextBoundedByOpenStages_FieldClampsAndEmptyKeepsStage()
        {
            var g = new TestGame();
            // Stage 1 is the first, so there is no previous stage.
            Assert.Contains("button PrevButton [off]", g.Do("wait 0"));
            string screen = g.Do("click NextButton");
            Assert.Contains("text StageNoText: STAGE 002", screen);
            Assert.Contains("button PrevButton [on]", screen);
            screen = g.Do("click NextButton");
            Assert.Contains("text StageNoText: STAGE 003", screen);
            // Only three stages are open, so Next is off at stage 3.
            Assert.Contains("button NextButton [off]", screen);
            g.Do("click PrevButton");

            // Empty: keeps stage 2.
            screen = g.Do("type StageNoInput");
            Assert.Contains("input StageNoInput: 2", screen);
            Assert.Equal(2, StageManager.Instance.currentStageNo);

            // Out of range: clamped, and that stage is built and saved as the selected one.
            g.Do("type StageNoInput 99");
            // 99 is clamped to the last stage even though stage 50 is not open. The value is also
            // saved as the selected stage, as 0 is clamped to 1 below.
            Assert.Equal(50, StageManager.Instance.currentStageNo);
            Assert.Equal(50, PreferenceManager.LoadSelectedStageNo());
            g.Do("type StageNoInput 0");
            Assert.Equal(1, StageManager.Instance.currentStageNo);
            Assert.Equal(1, PreferenceManager.LoadSelectedStageNo());
        }

        [Fact]
        public void SoundButtonMutesBothVolumes_KeptOverRestart_AndTurnsBackOn()
        {
            var g = new TestGame();
            // Muting takes effect before the click sound plays, so the SE plays at volume 0 and
            // the BGM is silenced too.
            Assert.Contains("> sound SE: commonButtonSE (volume 0)", g.Do("click SoundButton"));
            Assert.Equal(0f, SoundManager.Instance.bgmSource.volume);

            g = g.Restart();
            Assert.False(SoundManager.Instance.isSoundOn);
            // After the restart the mute still applies, so SEs play at volume 0 until sound is
            // turned back on.
            Assert.Contains("(volume 0)", g.Do("click NextButton"));
            Assert.Contains("> sound SE: commonButtonSE (volume 1)", g.Do("click SoundButton"));
            Assert.Equal(1f, SoundManager.Instance.bgmSource.volume);
            Assert.True(SoundManager.Instance.isSoundOn);
        }

        [Fact]
        public void PauseStopsTheCat_ResumeMovesIt_HomeFromPause()
        {
            var g = new TestGame();
            g.StartStage();
            g.Do("wait 0.2");

            // Pausing sets the time scale to 0, so the cat's position is unchanged after a second
            // of waiting.
            Assert.Contains("button ResumeButton [on]", g.Do("click PauseButton"));
            Assert.Equal(0f, Time.timeScale);
            Assert.True(TestGame.Controller.pauseObject.activeSelf);
            Vector3 at = TestGame.Player.transform.position;
            g.Do("wait 1");
            Assert.Equal(at, TestGame.Player.transform.position);

            g.Do("click ResumeButton");
            g.Do("wait 0.2");
            Assert.Equal(1f, Time.timeScale);
            Assert.NotEqual(at, TestGame.Player.transform.position);

            g.Do("click PauseButton");
            string screen = g.Do("click HomeButton");
            Assert.Contains("text StageNoText: STAGE 001", screen);
            Assert.Contains("button StartButton [on]", screen);
            Assert.DoesNotContain("ResumeButton", screen);
            Assert.Equal(GameController.GameStatus.Home, TestGame.Controller.gameStatus);
            // Going home from pause sets the time scale back to 1.
            Assert.Equal(1f, Time.timeScale);

            // Home from a pause within the start's BGM delay: the home BGM stays.
            g.Do("click StartButton");
            g.Do("click PauseButton");
            g.Do("click HomeButton");
            Assert.DoesNotContain("sound BGM: gameBGM", g.Do("wait 1"));

            // Home from a pause within a fall's delay: no result comes up over home.
            g.StartStage();
            // Waits up to 60 s until a fall has scheduled SetupGameOver, then goes home before it
            // runs. After 2 s no result text shows, and the status stays Home.
            TestGame.WaitFor(() => TestGame.Controller.IsInvoking("SetupGameOver"), 60);
            g.Do("click PauseButton");
            g.Do("click HomeButton");
            Assert.DoesNotContain("ResultText", g.Do("wait 2"));
            Assert.Equal(GameController.GameStatus.Home, TestGame.Controller.gameStatus);
        }
    }
}
