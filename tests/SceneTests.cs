// Character select (scene 1) and roulette (scene 2), through the start program's scenes and commands.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace GakeNeko.Tests
{
    /// <summary>
    /// Each fact starts a new TestGame and moves between scenes through the start program's
    /// commands or SceneManager.LoadScene.
    /// </summary>
    public class SceneTests
    {
        // The first material of a cat mesh: its name (CatNormal / CatLocked) and texture name.
        static string Look(GameObject mesh)
        {
            // The shared material (the first one) is read. A material with no texture is shown as
            // "-".
            var material = mesh.GetComponent<SkinnedMeshRenderer>().sharedMaterial;
            return material.name + "/" + (material.mainTexture == null ? "-" : material.mainTexture.name);
        }

        static string PlayerLook => Look(TestGame.Player.transform.FindChild("mesh").gameObject);

        [Fact]
        public void CharacterSelect_ChoosesAnUnlockedCat_AndTheGameWearsIt()
        {
            var game = new TestGame();
            // Cat 0 is unlocked from the start, and this adds cat 3.
            CharacterManager.Instance.UnlockCharacter(3);
            game.Do("click CharacterButton");
            string screen = game.Do("wait 2");
            Assert.Contains("text TitleText: ネコをえらぶにゃ", screen);
            Assert.Contains("text SelectedText: ネコ 0 で遊ぶにゃ", screen);
            // The button for locked cat 8 is still enabled, so taps on locked cats reach the
            // handler. For cat 1 it answers with a message and changes nothing.
            Assert.Contains("button Cat8 [on]", screen);
            // Unlocked cats wear the normal material with their texture, locked ones the locked material.
            Assert.Equal("CatNormal/cat_00", Look(GameObject.Find("CatMesh0")));
            Assert.Equal("CatNormal/cat_03", Look(GameObject.Find("CatMesh3")));
            Assert.Equal("CatLocked/-", Look(GameObject.Find("CatMesh1")));

            // A locked cat can't be chosen.
            Assert.Contains("text SelectedText: まだいないネコにゃ", game.Do("click Cat1"));
            // A tap on a locked cat leaves the saved choice at 0.
            Assert.Equal(0, PreferenceManager.LoadSelectedCharacterNo());

            Assert.Contains("text SelectedText: ランダムで遊ぶにゃ", game.Do("click RandomButton"));
            Assert.True(PreferenceManager.LoadEnableRandomCharacter());

            // Choosing a cat turns random off again.
            Assert.Contains("text SelectedText: ネコ 3 で遊ぶにゃ", game.Do("click Cat3"));
            Assert.Equal(3, PreferenceManager.LoadSelectedCharacterNo());
            Assert.False(PreferenceManager.LoadEnableRandomCharacter());

            // Back goes home, where the home cat already wears cat 3's texture. The cat in the
            // started game wears it too.
            game.Do("click BackButton");
            Assert.Contains("text StageNoText: STAGE 001", game.Do("wait 2"));
            Assert.Equal("CatNormal/cat_03", PlayerLook);
            game.StartStage();
            Assert.Equal("CatNormal/cat_03", PlayerLook);

            // The choice is kept: after a restart the game's cat is still cat 3.
            game.Restart();
            Assert.Equal("CatNormal/cat_03", PlayerLook);
        }

        [Fact]
        public void RandomCharacter_PlaysOnlyUnlockedCats_EachOfThem()
        {
            new TestGame();
            CharacterManager.Instance.UnlockCharacter(3);
            PreferenceManager.SaveEnableRandomCharacter(true);
            // From any starting cat the walk (wrapping past the last) ends on an unlocked one.
            var types = Enumerable.Range(0, 200).Select(_ => CharacterManager.Instance.GetGameCharacterType()).Distinct().OrderBy(t => t);
            // 200 draws with random on produce only the two unlocked cats, and each of them at
            // least once.
            Assert.Equal(new[] { 0, 3 }, types);
        }

        [Fact]
        public void Roulette_PrizeBonus_PaysAndUnlocksARandomLockedCat()
        {
            var game = new TestGame();
            game.PlayToFall();
            // A new game has 250 coins, so the result offers the roulette.
            Assert.Contains("button BonusButton [on]", game.Do("wait 1"));
            game.Do("click BonusButton");
            string screen = game.Do("wait 2");
            Assert.Contains("text CoinText: 250", screen);
            Assert.Contains("button OpenButton [on]", screen);
            Assert.Contains("text ResultText: ボタンで箱をとめるにゃ", screen);
            var boxes = Object.FindObjectOfType<RouletteController>().boxes;
            // The roulette scene shows the 250 coins, an enabled Open button, a prompt to stop a
            // box, and five boxes.
            Assert.Equal(5, boxes.Length);

            // Open charges all 250 coins at once, in memory and in the save. Back stays disabled
            // while the boxes move.
            screen = game.Do("click OpenButton");
            Assert.Contains("text CoinText: 0", screen);
            Assert.Contains("button BackButton [off]", screen);
            Assert.Equal(0, TestGame.Coins);
            Assert.Equal(0, PreferenceManager.LoadNumOfCoin());

            screen = game.Do("wait 3");
            // The box nearest the middle stops there and opens; the others fall.
            var opened = boxes.Single(b => b != null && b.GetComponent<Animator>().IsTriggerSet("Play"));
            Assert.InRange(opened.transform.position.x, -0.1f, 0.1f);
            Assert.All(boxes.Where(b => b != null && b != opened), b => Assert.True(b.transform.position.y < -1f));

            // Exactly one of cats 1 to 8 became unlocked, and Single fails otherwise. The texture
            // name is built as cat_0 plus that one digit.
            int cat = Enumerable.Range(1, 8).Single(CharacterManager.Instance.IsUnlocked);
            Assert.Contains("text ResultText: ネコ " + cat + " をゲットしたにゃ！", screen);
            Assert.Contains("button BackButton [on]", screen);
            Assert.Equal("CatNormal/cat_0" + cat, Look(GameObject.Find("CatMesh")));

            game.Do("click BackButton");
            Assert.Contains("text StageNoText: STAGE 001", game.Do("wait 2"));
            // Back returns home on stage 1 with two cats unlocked: cat 0 and the prize.
            Assert.Equal(2, CharacterManager.Instance.GetNumOfUnlockedCharacter());
        }

        [Fact]
        public void Roulette_OpenButtonOff_WithTooFewCoins_OrNoLockedCat()
        {
            var game = new TestGame();
            // 250 − 100 leaves 150 coins. The Open button is off, and the text gives the 100 still
            // needed.
            CoinManager.Instance.AddStageCoins(-100);
            CoinManager.Instance.MergeStageCoins();
            SceneManager.LoadScene(2);
            string screen = game.Do("wait 2");
            Assert.Contains("text CoinText: 150", screen);
            Assert.Contains("button OpenButton [off]", screen);
            Assert.Contains("text ResultText: あと100コインでルーレットが回せるにゃ", screen);
            // Even a tap that reaches the controller pays nothing.
            Object.FindObjectOfType<RouletteController>().OnTapOpenButton();
            Assert.Equal(150, TestGame.Coins);

            // 150 + 500 = 650 coins is enough to spin, but with every cat unlocked the button
            // stays off. The count stays at 650 even after a direct call.
            CoinManager.Instance.AddStageCoins(500);
            CoinManager.Instance.MergeStageCoins();
            for (int type = 0; type < CharacterManager.NumOfCharacterType; type++)
            {
                CharacterManager.Instance.UnlockCharacter(type);
            }
            SceneManager.LoadScene(2);
            screen = game.Do("wait 2");
            Assert.Contains("button OpenButton [off]", screen);
            Assert.Contains("text ResultText: もうあげられるものはないにゃ", screen);
            Object.FindObjectOfType<RouletteController>().OnTapOpenButton();
            Assert.Equal(650, TestGame.Coins);
        }

        [Fact]
        public void Roulette_AllCatsUnlocked_HasNothingLeftAfterRestart()
        {
            var game = new TestGame();
            for (int type = 0; type < CharacterManager.NumOfCharacterType; type++)
            {
                CharacterManager.Instance.UnlockCharacter(type);
            }
            // The saved cat states come back at the length saved, with no extra locked cats.
            game = game.Restart();
            // After the restart the coins are still 250, yet Open stays off with the nothing-left
            // text, because all cats load as unlocked.
            SceneManager.LoadScene(2);
            string screen = game.Do("wait 2");
            Assert.Contains("text CoinText: 250", screen);
            Assert.Contains("button OpenButton [off]", screen);
            Assert.Contains("text ResultText: もうあげられるものはないにゃ", screen);
        }
    }
}
