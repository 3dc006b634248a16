// The rules the jobs rest on: Singleton managers across scene loads, FadeManager's and Fade's post action, DialogBase.
using System.Linq;
using Belravio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace GakeNeko.Tests
{
    /// <summary>
    /// Each fact starts from a new TestGame and then drives the managers and components directly.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void SingletonKeepsItsStateOverLoadScene_TheReloadedCopyDestroysItselfWithoutSetup()
        {
            var g = new TestGame();
            g.Do("wait 0");
            var stages = StageManager.Instance;
            stages.SelectStage(3);                           // in memory only: the save still says 1
            PreferenceManager.SaveAlreadyStartUp(false);     // a second GameManager.Setup would start up again

            // Reloading scene 0 builds another StageManager and GameManager. Only the first
            // instances stay, so state held only in memory survives, and the copies never run
            // their setup.
            SceneManager.LoadScene(0);
            string screen = g.Do("wait 0.1");
            Assert.Same(stages, StageManager.Instance);
            // Assert.Single with a predicate needs exactly one matching object among all engine
            // objects.
            Assert.Single(Engine.Objects, o => o.GetComponent<StageManager>() != null);
            Assert.Single(Engine.Objects, o => o.GetComponent<GameManager>() != null);
            // The home shows stage 3 from memory, not 1 from the save. No second startup text is
            // printed either.
            Assert.Contains("text StageNoText: STAGE 003", screen);
            Assert.DoesNotContain("first time start up", screen);
        }

        [Fact]
        public void FadeManagerAndFadeRunTheirPostActionOnceAfterASecond_ItMayStartTheNextFade()
        {
            var g = new TestGame();
            int runs = 0;
            // The post action runs once, between 0.9 s and 1.1 s after the fade starts, and never
            // again.
            FadeManager.Instance.FadeOut(() => runs++);
            g.Do("wait 0.9");
            Assert.Equal(0, runs);
            g.Do("wait 0.2");
            Assert.Equal(1, runs);
            g.Do("wait 2");
            Assert.Equal(1, runs);

            // A post action may start the next fade. Its own action then runs about a second
            // later, so the count reaches 2 only after the second second.
            FadeManager.Instance.FadeOut(() => FadeManager.Instance.FadeIn(() => runs++));
            g.Do("wait 1.1");
            Assert.Equal(1, runs);
            g.Do("wait 1.1");
            Assert.Equal(2, runs);

            // A Fade is built by hand with its own Image. One engine step lets it start before
            // StartFade is called.
            var fade = new GameObject("Fade").AddComponent<Fade>();
            fade.fadeImage = fade.gameObject.AddComponent<Image>();
            Engine.Step();
            fade.StartFade(Fade.FadeState.Out, () => fade.StartFade(Fade.FadeState.In, () => runs++));
            g.Do("wait 2.2");
            // The out fade then the in fade take about two seconds. They end with the image fully
            // transparent and the inner action run once.
            Assert.Equal((3, 0f), (runs, fade.fadeImage.color.a));
        }

        [Fact]
        public void DialogOpensWaitsAndClosesWithItsActionOnce()
        {
            var g = new TestGame();
            var dialog = TestGame.Controller.tutorialDialog;
            int opened = 0, closed = 0;
            dialog.Show(() => opened++);
            // Show first puts the dialog In. By 0.6 s it is in Wait, and the open action has run
            // exactly once.
            Assert.Contains("dialog TutorialDialog (In)", g.Do("wait 0"));
            Assert.Contains("dialog TutorialDialog (Wait)", g.Do("wait 0.6"));
            Assert.Equal(1, opened);

            dialog.Close(() => closed++);
            // Close switches the state to Out at once. Within 0.6 s the dialog is no longer
            // printed and its object is inactive.
            Assert.Equal(DialogBase.State.Out, dialog.state);
            Assert.DoesNotContain("TutorialDialog", g.Do("wait 0.6"));
            Assert.False(dialog.gameObject.activeSelf);
            g.Do("wait 1");
            Assert.Equal((1, 1), (opened, closed));

            // An open action may close the dialog with its own action, which may open it again with another.
            dialog.Show(() => dialog.Close(() => dialog.Show(() => opened++)));
            // The chained actions settle within two seconds: the last Show leaves the dialog
            // waiting, and its action has run.
            g.Do("wait 2");
            Assert.Equal(2, opened);
            Assert.Equal(DialogBase.State.Wait, dialog.state);
        }
    }
}
