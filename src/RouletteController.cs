/*
 * Runs the roulette. Start shows the coin count, enables the open button only when CanOpen holds,
 * picks one of three messages, and fades the UI in half a second later. Update slides every box
 * left while isSpinning is true, wrapping each one round to the right. A valid tap charges
 * PrizeCoin, stops the scroll and tells the box nearest x = 0 to stop. PresentBox then calls
 * OnStoppedBox, which opens that box, makes the others fall and unlocks a random locked character.
 * One second later ShowCharacter reveals the cat. Because isSpinning gates both the scroll and the
 * tap, only one box can be opened per visit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace GakeNeko
{
    /// <summary>
    /// ルーレット画面（シーン2）。箱が横に流れ、250コインで1つを止めて開けると、まだいないネコが1匹ゲットできる。
    /// </summary>
    public class RouletteController : MonoBehaviour
    {
        // ルーレット1回のコイン
        public const int PrizeCoin = 250;
        // 箱の間隔（シーンでもこの間隔で並べる）
        public const float BoxInterval = 2.5f;
        // 箱の流れる速さ（1秒あたり）
        private const float BoxSpeed = 10.0f;

        // public members
        public PresentBox[] boxes;          // 箱（BoxInterval間隔で横に並べる）
        public OpenButton openButton;       // 開けるボタン
        public NumOfCoin numOfCoin;         // コイン数
        public GameObject catMesh;          // ゲットしたネコのメッシュ（非表示で置いておく）
        public Text resultText;             // メッセージ
        public Button backButton;           // 戻るボタン

        // private members
        private bool isSpinning;
        /// <summary>
        /// Set in OnStoppedBox and read by ShowCharacter, because Invoke cannot pass arguments.
        /// </summary>
        private int prizeCharacter;

        // --------------------------------------------------
        // スクリプト開始
        // --------------------------------------------------
        void Start()
        {
            // The boxes scroll even when the player cannot afford an open.
            this.isSpinning = true;

            int coin = CoinManager.Instance.GetNowCoin();
            bool allUnlock = CharacterManager.Instance.IsUnlockAll();
            // Concatenating with an empty string turns the int into text, for example 300 becomes
            // "300".
            this.numOfCoin.text.text = string.Empty + coin;
            this.openButton.SetEnabled(this.CanOpen());

            // All cats unlocked is checked before the coin count. For example, 100 coins with cats
            // left formats message [0] with 150.
            if (allUnlock)
            {
                this.resultText.text = GakeNekoConstants.BonusNoneMessages[2];
            }
            else if (coin < PrizeCoin)
            {
                this.resultText.text = string.Format(GakeNekoConstants.BonusNoneMessages[0], PrizeCoin - coin);
            }
            else
            {
                this.resultText.text = "ボタンで箱をとめるにゃ";
            }

            SoundManager.Instance.PlayMainBGM();
            FadeManager.Instance.FadeIn();
            // 画面のフェードインの後でコイン数とボタンを出す
            this.Invoke("FadeInUI", 0.5f);
        }

        // --------------------------------------------------
        // 箱を流す
        // --------------------------------------------------
        void Update()
        {
            if (!this.isSpinning)
            {
                return;
            }

            // With 5 boxes, width is 2.5 × 5 = 12.5. A box passing -6.25 jumps 12.5 to about 6.25,
            // just behind the last box. This keeps the gaps at 2.5 only if the boxes were laid out
            // BoxInterval apart.
            float width = BoxInterval * this.boxes.Length;
            foreach (var box in this.boxes)
            {
                Vector3 pos = box.transform.position;
                // At 10 units per second, one box interval passes in 0.25 seconds.
                pos.x -= BoxSpeed * Time.deltaTime;
                // 左端から出たら右端に戻す
                if (pos.x < -width / 2.0f)
                {
                    pos.x += width;
                }
                box.transform.position = pos;
            }
        }

        // --------------------------------------------------
        // コインが足りていて、まだいないネコがいれば開けられる
        // --------------------------------------------------
        private bool CanOpen()
        {
            // Both conditions are rechecked at tap time, not just at Start.
            return (CoinManager.Instance.GetNowCoin() >= PrizeCoin) && !CharacterManager.Instance.IsUnlockAll();
        }

        void FadeInUI()
        {
            this.numOfCoin.FadeIn();
            this.openButton.FadeIn();
        }

        // --------------------------------------------------
        // 開けるボタンをタップした時の処理
        // --------------------------------------------------
        public void OnTapOpenButton()
        {
            // After the first valid open, isSpinning is false, so any later tap returns here.
            if (!this.isSpinning || !this.CanOpen())
            {
                return;
            }
            this.isSpinning = false;

            SoundManager.Instance.PlaySE(SoundManager.Instance.rouletteButtonSE);
            this.openButton.SetEnabled(false);
            this.openButton.FadeOut();
            this.backButton.interactable = false;

            // The coin text is read back only after the merge, so it shows what CoinManager
            // reports at that point.
            CoinManager.Instance.AddStageCoins(-PrizeCoin);
            CoinManager.Instance.MergeStageCoins();
            this.numOfCoin.text.text = string.Empty + CoinManager.Instance.GetNowCoin();
            this.resultText.text = string.Empty;

            // 真ん中に一番近い箱を真ん中で止める
            PresentBox target = this.boxes[0];
            foreach (var box in this.boxes)
            {
                // The comparison is strict, so a tie keeps the earlier box. For example, boxes at
                // -1.2 and 1.3 give the one at -1.2.
                if (Mathf.Abs(box.transform.position.x) < Mathf.Abs(target.transform.position.x))
                {
                    target = box;
                }
            }
            // From here the box finishes its own stop; the call that comes back is OnStoppedBox.
            target.SetupStop(0.0f);
        }

        // --------------------------------------------------
        // 箱が止まった時の処理（PresentBoxから呼ばれる）
        // --------------------------------------------------
        public void OnStoppedBox(PresentBox stoppedBox)
        {
            SoundManager.Instance.PlaySE(SoundManager.Instance.rouletteOpen1SE);
            stoppedBox.Open();
            foreach (var box in this.boxes)
            {
                if (box != stoppedBox)
                {
                    box.Fall();
                }
            }

            // The unlock happens a second before the reveal. The back button stays disabled until
            // ShowCharacter, so the scene cannot be left in between.
            this.prizeCharacter = CharacterManager.Instance.ChooseRandomLockedCharacter();
            CharacterManager.Instance.UnlockCharacter(this.prizeCharacter);

            // 箱が開いてからネコを出す
            this.Invoke("ShowCharacter", 1.0f);
        }

        void ShowCharacter()
        {
            SoundManager.Instance.PlaySE(SoundManager.Instance.rouletteOpen2SE);
            // The prize's material goes on while the mesh is still hidden, so it never appears
            // with the wrong look.
            CharacterManager.Instance.ApplyMaterial(this.prizeCharacter, this.catMesh);
            this.catMesh.SetActive(true);
            this.resultText.text = string.Format("ネコ {0} をゲットしたにゃ！", this.prizeCharacter);
            // This is the only place back is re-enabled after OnTapOpenButton disabled it.
            this.backButton.interactable = true;
        }

        // --------------------------------------------------
        // 戻るボタンをタップした時の処理
        // --------------------------------------------------
        public void OnTapBackButton()
        {
            SoundManager.Instance.PlayButtonSE();
            this.backButton.interactable = false;
            FadeManager.Instance.FadeOut(() =>
            {
                SceneManager.LoadScene(0);
            });
        }
    }
}
