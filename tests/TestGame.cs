// The tests' side of the start program: a fresh save folder, the start's Game with its scenes and commands,
// and a player that taps along a stage's path (found from the stage master) to its goal.
using System;
using System.Collections.Generic;
using System.IO;
using GakeNekoStart;
using LitJson;
using UnityEngine;
using Xunit;

namespace GakeNeko.Tests
{
    public class TestGame
    {
        public readonly Game Game;
        public readonly string Save;

        public TestGame(string save = null, string www = null)
        {
            Save = save ?? Directory.CreateTempSubdirectory("gakeneko-save").FullName;
            Application.persistentDataPath = Save;
            WWW.Root = www ?? Path.Combine(Path.GetDirectoryName(Application.dataPath), "stubs", "www");
            UnityEngine.Random.InitState(1);
            Game = new Game();
        }

        // The game started again on the same saved data, as after closing the app.
        public TestGame Restart() => new TestGame(Save, WWW.Root);

        public string Do(string command) => Game.Do(command);

        public static T Find<T>(string name) where T : Component => GameObject.Find(name)?.GetComponent<T>();

        public static GameController Controller => GameObject.FindWithTag("GameController").GetComponent<GameController>();

        public static Player Player => Controller.player;

        public static int Coins => CoinManager.Instance.GetNowCoin();

        // Runs frames until the condition holds, at most the given seconds of play.
        public static void WaitFor(Func<bool> condition, float seconds = 30)
        {
            for (int frame = 0; frame < seconds * 60; frame++)
            {
                if (condition())
                {
                    return;
                }
                Engine.Step();
            }
            Assert.True(condition(), "waited " + seconds + " s");
        }

        // Starts the selected stage from home: after the first hop it is playing (stage 1 closes its tutorial).
        public void StartStage()
        {
            Do("click StartButton");
            WaitFor(() => Controller.gameStatus == GameController.GameStatus.Ready || Controller.gameStatus == GameController.GameStatus.Playing);
            if (Controller.gameStatus == GameController.GameStatus.Ready)
            {
                WaitFor(() => Controller.tutorialDialog.state == DialogBase.State.Wait);
                Do("tap");
            }
        }

        // Plays the selected stage to its goal, turning where its path turns, until the result shows.
        public void PlayToGoal()
        {
            var route = Route(StageManager.Instance.currentStageNo);
            StartStage();
            int row = -1;
            WaitFor(() =>
            {
                if (Player.currentRow != row)
                {
                    row = Player.currentRow;
                    bool goingRight = Player.frontDir.z > 0.5f;
                    if (route.TryGetValue(row, out bool right) && right != goingRight)
                    {
                        // A tap as Do("tap") makes it, but leaving what was printed for the caller.
                        Engine.Touch();
                        Engine.Step();
                    }
                }
                return Controller.gameStatus == GameController.GameStatus.GameComplete;
            }, 120);
        }

        // Starts the selected stage and never turns, so the cat leaves the path and the game ends.
        public void PlayToFall()
        {
            StartStage();
            WaitFor(() => Controller.gameStatus == GameController.GameStatus.GameOver, 60);
        }

        // Landing row -> whether the jump from it goes right, for a path from row 0 slot 2 to the goal.
        public static Dictionary<int, bool> Route(int stageNo)
        {
            string file = Path.Combine(Application.dataPath, "Resources", string.Format("stage_{0:D3}.json", stageNo));
            var rows = JsonMapper.ToObject<StageData>(File.ReadAllText(file)).rows;
            var route = new Dictionary<int, bool>();
            Assert.True(Search(rows, 0, 2, route), "no path in stage " + stageNo);
            return route;
        }

        private static bool Search(List<List<int>> rows, int row, int slot, Dictionary<int, bool> route)
        {
            int block = rows[row][slot];
            if (block == BlockType.GoalBlock)
            {
                return true;
            }
            int size = block == BlockType.DoubleJumpBlock ? 2 : block == BlockType.TripleJumpBlock ? 3 : 1;
            // The first jump after the start always goes right.
            foreach (bool right in row == 0 ? new[] { true } : new[] { true, false })
            {
                int r = row;
                int s = slot;
                for (int i = 0; i < size; i++)
                {
                    s += (r & 1) == 0 ? (right ? 0 : -1) : (right ? 1 : 0);
                    r++;
                }
                if (r >= rows.Count || s < 0 || s > ((r & 1) == 0 ? 4 : 3))
                {
                    continue;
                }
                int landing = rows[r][s];
                if (landing != BlockType.None && landing != BlockType.FallBlock && Search(rows, r, s, route))
                {
                    route[row] = right;
                    return true;
                }
            }
            return false;
        }
    }
}
