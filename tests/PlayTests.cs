// Play, game over, goal and the block and coin rules, played through the start program.
using System.Linq;
using UnityEngine;
using Xunit;
using Status = GakeNeko.GameController.GameStatus;

namespace GakeNeko.Tests
{
    /// <summary>
    /// Each test starts from a new TestGame. That gives it a new temporary save folder and seeds
    /// UnityEngine.Random with 1, so draws repeat from run to run.
    /// </summary>
    public class PlayTests
    {
        /// <summary>
        /// This is the facing of a jump that goes right (+z). TestGame.PlayToGoal reads this same
        /// axis (frontDir.z &gt; 0.5) to decide whether a tap is needed.
        /// </summary>
        private static readonly Vector3 Right = new Vector3(0f, 0f, 1f);
        /// <summary>
        /// This is the facing of a jump that goes left (+x). A tap switches the cat from one facing
        /// to the other.
        /// </summary>
        private static readonly Vector3 Left = new Vector3(1f, 0f, 0f);

        /// <summary>
        /// The object is looked up by name on each use, so it resolves against whatever scene is
        /// loaded now. TestGame.Find returns null when no object has that name.
        /// </summary>
        private static StageCreator Creator => TestGame.Find<StageCreator>("StageCreator");

        /// <summary>
        /// Progress through the stage is read as the fill of the progress bar image, from 0 to 1.
        /// </summary>
        private static float Progress => TestGame.Controller.stageProgress.progressBarImage.fillAmount;

        // Rows whose objects are shown now.
        private static int[] ShownRows() =>
            Creator.rootTransform.Cast<Transform>().Select(t => t.GetComponent<RowBlock>())
                .Where(r => r != null && r.gameObject.activeSelf).Select(r => r.rowNo).OrderBy(n => n).ToArray();

        [Fact]
        public void Stage1_TapStartsTutorialClosesAndTapsTurnTheCat()
        {
            var game = new TestGame();
            // The first tap on home plays the start sound and leaves the game in HomeToReady.
            // Stage 1 then shows its tutorial, which needs some seconds of play to reach Wait, and
            // the status becomes Ready.
            Assert.Contains("sound SE: gameStartSE", game.Do("tap"));
            Assert.Equal(Status.HomeToReady, TestGame.Controller.gameStatus);

            Assert.Contains("dialog TutorialDialog (Wait)", game.Do("wait 3"));
            Assert.Equal(Status.Ready, TestGame.Controller.gameStatus);
            // A tap while Ready starts play instead of turning the cat.
            game.Do("tap");
            Assert.Equal(Status.Playing, TestGame.Controller.gameStatus);

            // Stage 1's path turns left from row 3.
            TestGame.WaitFor(() => TestGame.Player.currentRow == 3, 5);
            // No tap has turned the cat yet, so it still faces +z. The tap at row 3 makes the jump
            // that lands on row 4 go left.
            Assert.Equal(Right, TestGame.Player.frontDir);
            Assert.True(Creator.rootTransform.Find("HomeGround").gameObject.activeSelf);
            Assert.Contains("sound SE: turnSE", game.Do("tap"));
            // WaitFor runs at most 5 × 60 = 300 frames and fails with "waited 5 s" if row 4 is
            // never reached.
            TestGame.WaitFor(() => TestGame.Player.currentRow == 4, 5);
            Assert.Equal(Left, TestGame.Player.frontDir);

            // Past row 5 the home ground is hidden; the bar has grown but is not full.
            TestGame.WaitFor(() => TestGame.Player.currentRow == 6, 5);
            Assert.False(Creator.rootTransform.Find("HomeGround").gameObject.activeSelf);
            Assert.InRange(Progress, 0.05f, 0.5f);
            Assert.Equal(Status.Playing, TestGame.Controller.gameStatus);
        }

        [Fact]
        public void Stage6_BlocksCoinsProgressAndRowsToTheGoal()
        {
            var game = new TestGame();
            game.Do("type StageNoInput 6");
            // Right after stage 6 is chosen, its first twelve rows (0 to 11) are built and shown.
            Assert.Equal(Enumerable.Range(0, 12), ShownRows());

            // PlayToGoal reads stage 6's path from its JSON and taps only where the jump direction
            // must change. It returns at GameComplete, or fails after 120 s.
            game.PlayToGoal();
            // Taps made by PlayToGoal leave their printed lines unread, so this empty wait returns
            // the whole play's output.
            string screen = game.Do("wait 0");
            // Stage 6's path crosses speed-up, speed-down, double-jump and triple-jump blocks, and
            // each of them plays its own sound.
            foreach (var se in new[] { "speedUpSE", "speedDownSE", "doubleJumpSE", "tripleJumpSE", "goalSE" })
            {
                Assert.Contains("sound SE: " + se, screen);
            }
            // Pickups are counted by their sound lines. A new save starts with 250 coins, so three
            // pickup lines mean 253 coins are expected.
            int picked = screen.Split('\n').Count(l => l.Contains("sound SE: getCoinSE"));
            Assert.True(picked > 0, "no coin picked up on stage 6");
            Assert.Equal(250 + picked, TestGame.Coins);
            // The bar must be full at the goal, with some room for float rounding.
            Assert.True(Progress > 0.99f, "progress " + Progress);
            // The last rows were shown on the way; those more than five behind the goal row are hidden.
            Assert.Equal(Enumerable.Range(22, 6), ShownRows());
        }

        [Fact]
        public void FallToGameOver_NextReturnsHomeOnTheSameStage()
        {
            var game = new TestGame();
            // PlayToFall never taps, so the cat goes straight past the first turn and off the
            // path.
            game.PlayToFall();
            string result = game.Do("wait 0");
            Assert.Contains("text ResultText: ざんねん…また挑戦するにゃ", result);
            Assert.Contains("sound SE: gameOver2SE", result);

            // Next goes home on the same stage. Nothing is cleared, and stage 1 keeps its opened
            // state.
            game.Do("click ResultNextButton");
            string home = game.Do("wait 2");
            Assert.Contains("text StageNoText: STAGE 001", home);
            Assert.Contains("text ClearedStagesText: 000/050", home);
            Assert.Equal(StageManager.StageOpened, StageManager.Instance.GetStageState(1));
        }

        [Fact]
        public void Goal_ClearsOpensNextThreeCapsCoinsAndGoesHomeOnTheNextStage()
        {
            var game = new TestGame();
            game.Do("type StageNoInput 3");
            // 800 stage coins are added on top of the starting 250 and any picked up. The merged
            // total is stored at the 999 cap.
            CoinManager.Instance.AddStageCoins(800);
            game.PlayToGoal();
            Assert.Contains("text ResultText: クリアだにゃ！", game.Do("wait 0"));
            Assert.Equal(999, PreferenceManager.LoadNumOfCoin());
            // These are the states of stages 3 to 7. Stage 3 is cleared, stages 4 to 6 are now in
            // state 1, and stage 7 is still locked, so clearing opens exactly the next three.
            var states = Enumerable.Range(3, 5).Select(StageManager.Instance.GetStageState);
            Assert.Equal(new[] { StageManager.StageCleared, 1, 1, 1, StageManager.StageLocked }, states);

            game.Do("click ResultNextButton");
            string home = game.Do("wait 2");
            // Home moves on to stage 4, and the capped coin count carries over unchanged.
            Assert.Contains("text StageNoText: STAGE 004", home);
            Assert.Contains("text ClearedStagesText: 001/050", home);
            Assert.Equal(999, TestGame.Coins);
        }

        [Fact]
        public void CoinAddsOne_BellDropsFallBlockAndEndsTheGame()
        {
            var game = new TestGame();
            game.Do("type StageNoInput 6");
            game.StartStage();

            // A coin where the cat lands next.
            var coin = Object.Instantiate(Creator.coinCreator.coinInstance);
            coin.transform.position = TestGame.Player.GetJumpEndPosition() + new Vector3(0f, 0.25f, 0f);
            int coins = TestGame.Coins;
            TestGame.WaitFor(() => TestGame.Coins != coins, 2);
            Assert.Contains("sound SE: getCoinSE", game.Do("wait 0.1"));
            // Unity's overloaded == reports a destroyed object as null. The coin must still exist
            // 0.1 s after pickup and be gone by 0.2 s, which brackets its 0.15 s animation.
            Assert.True(coin != null, "coin gone before its 0.15 s animation");
            game.Do("wait 0.1");
            Assert.True(coin == null, "coin not destroyed");
            Assert.Equal(coins + 1, TestGame.Coins);

            // Turn at row 4 only: the path turns again at row 8, so the cat lands on the fall trap in row 9.
            TestGame.WaitFor(() => TestGame.Player.currentRow == 4, 5);
            // This is the only tap. Without a second turn at row 8, the cat lands on the fall
            // trap.
            game.Do("tap");
            TestGame.WaitFor(() => Engine.Printed.Any(l => l.Contains("sound SE: bellSE")), 10);
            // Landing on the trap hides the cat, while currentRow stays on the trap's row.
            Assert.False(TestGame.Player.gameObject.activeSelf);
            Assert.Equal(9, TestGame.Player.currentRow);

            Assert.Contains("sound SE: fallSE", game.Do("wait 1.1"));
            // This picks the one active FallBlock whose Rigidbody has been handed to physics
            // (non-kinematic). Single fails if there is none or more than one.
            var block = Engine.Objects.Select(o => o.GetComponent<FallBlock>())
                .Single(b => b != null && b.gameObject.activeInHierarchy && !b.GetComponent<Rigidbody>().isKinematic);
            float y = block.transform.position.y;
            Assert.True(y < -9.5f, "block at " + y);

            // About 4.6 s after the bell the game is over, and the block is still falling below
            // its earlier height.
            game.Do("wait 3.5");
            Assert.Equal(Status.GameOver, TestGame.Controller.gameStatus);
            Assert.True(block != null && block.transform.position.y < y, "block not falling");
            // The wait reaches about 5.2 s after the bell, and by then the block must be
            // destroyed.
            game.Do("wait 0.6");
            Assert.True(block == null, "fall block not destroyed 5 s after the bell");
        }
    }
}
