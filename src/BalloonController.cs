/*
 * Drives a timed cycle of pop-up balloons on the home canvas: Update adds frame time to a counter
 * and, whenever it reaches the current phase length, alternates between ShowBalloon and
 * HideBalloon. ShowBalloon draws a balloon kind by weighted lottery over the kinds currently
 * allowed, then either clones a native ad controller or builds a button or text balloon, placing
 * it at a height scaled to the canvas. HideBalloon is the one place that resets time, isShow and
 * duration. Pause and Resume stop and restart the cycle by deactivating and reactivating this
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Belravio;

namespace GakeNeko
{
    public class BalloonController : MonoBehaviour
    {
        /*
         * Constants
         */

        // Type of message
        const int TypeCampaign = 0;
        /// <summary>
        /// These values also index TypeWeights and are the cases in MakeBalloonInstance, so the
        /// constants and the weight entries must stay in the same order.
        /// </summary>
        const int TypeNativeAd = 1;
        const int TypeReview = 2;
        const int TypeCharacter = 3;
        const int TypeMyApp = 4;
        const int TypeText = 5;

        const int NumOfTypes = 6;

        /// <summary>
        /// Relative weights in type-constant order; only the entries of types that MakeBalloonTypes
        /// admits enter a draw, so a weight's real chance depends on which other types are present.
        /// </summary>
        readonly int[] TypeWeights = {
            60,     // キャンペーン
            50,     // ネイティブ広告
            40,     // レビュー
            20,     // キャラクター
            20,     // マイアプリ
            20
        };

        // バルーンのインスタンス名
        const string BalloonInstanceName = "Balloon";

        // ネイティブ広告バルーンのY座標
        const float NativeAdBalloonPositionY = 320.0f;
        // ボタンバルーンのY座標
        const float ButtonBalloonPositionY = 150.0f;
        // テキストバルーンのY座標
        const float TextBalloonPositionY = 150.0f;

        /*
         * Members
         */

        // テキストバルーン
        public BalloonText textBalloon;

        // ボタンバルーン
        public BalloonButton buttonBalloon;

        // Canvas
        public Canvas canvas;

        // キャンペーンのボタンの画像
        public Sprite campaignButtonImage;

        // レビューのボタンの画像
        public Sprite reviewButtonImage;

        // キャラクター説明のボタンの画像
        public Sprite characterButtonImage;

        // マイアプリのボタンの画像
        public Sprite appsButtonImage;

        // ネイティブ広告
        public NativeAdController nativeAdController;
        /// <summary>
        /// Set only while a native ad balloon is up and null otherwise; HideBalloon uses it to
        /// decide whether there is an ad to take down.
        /// </summary>
        private NativeAdController nativeAdControllerInstance;

        // 入力コントローラ
        public HomeInputController inputController;

        // 各タイミング
        public float DurationTimeShow;
        /// <summary>
        /// SetDurationTime copies this value or DurationTimeShow into duration, depending on
        /// isShow; both are in seconds, matching the Time.deltaTime sum in Update.
        /// </summary>
        public float DurationTimeHide;

        // 変数
        private float time;             // 経過時間
        private float duration;         // 持続時間
        private bool isShow;            // バルーンが出現しているかどうか

        /*
         * public methods
         */

        // --------------------------------------------------
        // 開始イベント
        // --------------------------------------------------
        void Start()
        {
            this.nativeAdControllerInstance = null;
            this.isShow = false;
            this.SetDurationTime();
        }

        // --------------------------------------------------
        // OnDestroy
        // --------------------------------------------------
        void OnDestroy()
        {
            // Only clears references; no balloon or ad still on the canvas is hidden or destroyed
            // here.
            this.nativeAdControllerInstance = null;
            this.inputController = null;
            this.nativeAdController = null;
            this.canvas = null;

            this.textBalloon = null;
            this.buttonBalloon = null;
            this.campaignButtonImage = null;
            this.reviewButtonImage = null;
            this.characterButtonImage = null;
            this.appsButtonImage = null;
        }

        // --------------------------------------------------
        // 再開
        // --------------------------------------------------
        public void Resume()
        {
            // After Pause, which went through HideBalloon, the cycle is in its hidden phase, so
            // the next balloon appears DurationTimeHide seconds after this.
            this.time = 0.0f;
            this.gameObject.SetActive(true);
        }

        // --------------------------------------------------
        // 休止
        // --------------------------------------------------
        public void Pause()
        {
            // The balloon is removed with forceRemove set before deactivating, since Update stops
            // running while this GameObject is inactive and the cycle stays frozen where it is.
            this.HideBalloon(true);
            this.gameObject.SetActive(false);
        }

        // --------------------------------------------------
        // Show/Hideの持続時間を取得する
        // --------------------------------------------------
        private void SetDurationTime()
        {
            // Call this after every change of isShow, since duration is the threshold Update
            // compares time against.
            if (this.isShow)
            {
                this.duration = this.DurationTimeShow;
            }
            else
            {
                this.duration = this.DurationTimeHide;
            }
        }

        // --------------------------------------------------
        // アップデート毎の処理
        // --------------------------------------------------
        void Update()
        {
            this.time += Time.deltaTime;

            // HideBalloon resets time, isShow and the duration itself, so only the show branch
            // resets them here.
            if (this.time >= this.duration)
            {
                if (this.isShow)
                {
                    // バルーンを消す
                    this.HideBalloon(false);
                }
                else
                {
                    // バルーンを出す
                    this.ShowBalloon();
                    // isShow becomes true even when ShowBalloon returned early for the campaign
                    // dialog; that round then waits out DurationTimeShow with nothing shown before
                    // HideBalloon runs.
                    this.isShow = true;

                    this.time = 0.0f;
                    this.SetDurationTime();
                }
            }
        }

        // --------------------------------------------------
        // バルーン表示
        // --------------------------------------------------
        public void ShowBalloon()
        {
            if (this.inputController.isActiveCampaignDialog())
            {
                return;
            }

            // ランダムにバルーンの種類を決定
            int type = this.GetRandomBalloonType();

            // バルーンを生成
            CanvasScaler canvasScaler = this.canvas.GetComponent<CanvasScaler>();
            RectTransform canvasRectTransform = this.canvas.GetComponent<RectTransform>();
            // Canvas height over the CanvasScaler reference height maps the design-space Y
            // constants to canvas units: a 1920-high canvas with a 1280 reference gives 1.5, so
            // button and text balloons sit at 225 and the native ad at 480.
            float scale = canvasRectTransform.rect.height / canvasScaler.referenceResolution.y;

            if (type == TypeNativeAd)
            {
                // The ad controller is tracked in nativeAdControllerInstance rather than named
                // Balloon, so HideBalloon reaches it through that field instead of through
                // RemoveBalloon.
                this.nativeAdControllerInstance = Instantiate(this.nativeAdController);
                this.nativeAdControllerInstance.transform.SetParent(this.canvas.transform, false);
                this.nativeAdControllerInstance.transform.localScale = new Vector3(1, 1, 1);
                this.nativeAdControllerInstance.transform.localPosition = Vector3.zero;

                float y = scale * NativeAdBalloonPositionY;
                // On a load or render failure the ad calls back into HideBalloon, which removes it
                // and restarts the hidden interval early; for ads, the balloon sound is played by
                // NativeAdController after a successful load.
                this.nativeAdControllerInstance.Show(y, () =>
                {
                    this.HideBalloon(false);
                });
            }
            else
            {
                GameObject balloon = MakeBalloonInstance(type);
                // RemoveBalloon finds the balloon among the canvas children by this exact name.
                balloon.name = BalloonInstanceName;
                balloon.transform.SetParent(this.canvas.transform, false);
                balloon.transform.localScale = new Vector3(1, 1, 1);
                balloon.transform.localPosition = Vector3.zero;

                RectTransform rectTransform = balloon.GetComponent<RectTransform>();
                rectTransform.position = Vector3.zero;

                float y = 0.0f;
                if (type == TypeText)
                {
                    y = scale * TextBalloonPositionY;
                }
                else
                {
                    y = scale * ButtonBalloonPositionY;
                }
                rectTransform.localPosition = new Vector3(0.0f, y, 0.0f);

                SoundManager.Instance.PlaySE(SoundManager.Instance.balloonSE);
            }
        }

        // --------------------------------------------------
        // バルーンを非表示にする
        // --------------------------------------------------
        public void HideBalloon(bool forceRemove = false)
        {
            // Works with nothing on screen: both removal steps are skipped, and only the cycle is
            // reset to its hidden phase.
            if (this.nativeAdControllerInstance != null)
            {
                this.nativeAdControllerInstance.Hide(forceRemove);
                // Cleared right away so a repeated call does not hide the same ad instance again.
                this.nativeAdControllerInstance = null;
            }
            this.RemoveBalloon(forceRemove);
            this.isShow = false;
            this.time = 0.0f;
            this.SetDurationTime();
        }

        // --------------------------------------------------
        // バルーンを取り除く
        // --------------------------------------------------
        void RemoveBalloon(bool forceRemove = false)
        {
            // Find by name returns one direct child, so a single regular balloon is passed to
            // BalloonBase.Out per call.
            Transform t = this.canvas.transform.FindChild(BalloonInstanceName);
            if (t != null)
            {
                BalloonBase balloon = t.GetComponent<BalloonBase>();
                if (balloon != null)
                {
                    balloon.Out(forceRemove);
                }
            }
        }

        // --------------------------------------------------
        // バルーンタイプをランダムに決める
        // --------------------------------------------------
        int GetRandomBalloonType()
        {
            // 各タイプの重みをみて、重み付け抽選をする
            List<int> types = MakeBalloonTypes();
            List<int> typeWeights = MakeTypeWeights(types);

            int sumOfWeights = GetSumOfWeights(typeWeights);

            // Int Random.Range excludes the maximum, so randomWeight runs from 0 to sumOfWeights -
            // 1 and always falls into one of the cumulative buckets below.
            int randomWeight = UnityEngine.Random.Range(0, sumOfWeights);

            int sum = 0;
            int type = TypeText;
            // Example: with no campaign and fewer than two unlocked characters, the types are
            // native ad, my app and text, with weights 50, 20 and 20 summing to 90; draws 0 to 49
            // pick the native ad, 50 to 69 my app, and 70 to 89 text.
            for (int i = 0; i < typeWeights.Count; i++)
            {
                sum += typeWeights[i];
                if (randomWeight < sum)
                {
                    type = types[i];
                    break;
                }
            }
            return type;
        }

        // --------------------------------------------------
        // バルーンタイプを出すものだけにして作る
        // --------------------------------------------------
        List<int> MakeBalloonTypes()
        {
            // Native ad, my app and text are added unconditionally, so the list is never empty and
            // the weight sum is at least 90; campaign and character join only while their checks
            // pass.
            List<int> types = new List<int>();

            // ネイティブ広告
            types.Add(TypeNativeAd);

            // アプリ
            types.Add(TypeMyApp);

            // テキスト
            types.Add(TypeText);

            // キャンペーン
            if (Belravio.Singleton<Belravio.CampaignManager>.Instance.IsDuringCampaign())
            {
                types.Add(TypeCampaign);
            }

            // レビュー
            bool supportReview = false;
            if (ReleaseState.IsReleased() && supportReview && !PreferenceManager.LoadReviewCompletely() && !PreferenceManager.LoadNoMoreReview())
            {
                types.Add(TypeReview);
            }

            // キャラクター説明
            if (Belravio.Singleton<CharacterManager>.Instance.GetNumOfUnlockedCharacter() >= 2)
            {
                types.Add(TypeCharacter);
            }

            return types;
        }

        // --------------------------------------------------
        // バルーンタイプの重みを作る
        // --------------------------------------------------
        List<int> MakeTypeWeights(List<int> types)
        {
            List<int> weights = new List<int>();
            foreach (int type in types)
            {
                // Positions match the types list, which GetRandomBalloonType relies on to map a
                // bucket back to its type.
                weights.Add(TypeWeights[type]);
            }
            return weights;
        }

        // --------------------------------------------------
        // バルーンタイプの重みの合計を計算
        // --------------------------------------------------
        int GetSumOfWeights(List<int> weights)
        {
            int sum = 0;
            foreach (int weight in weights)
            {
                sum += weight;
            }
            return sum;
        }

        // --------------------------------------------------
        // バルーンインスタンスを作る
        // --------------------------------------------------
        GameObject MakeBalloonInstance(int type)
        {
            // Each button kind clones the same buttonBalloon prefab and differs only in its Setup
            // call and sprite; the default branch turns any other value into a text balloon, while
            // the native ad type is handled in ShowBalloon and not passed here.
            GameObject instance = null;
            switch (type)
            {
                case TypeCampaign:
                    {
                        BalloonButton balloon = Instantiate(this.buttonBalloon);
                        balloon.SetupCampaign(this.campaignButtonImage);
                        instance = balloon.gameObject;
                    }
                    break;

                case TypeReview:
                    {
                        BalloonButton balloon = Instantiate(this.buttonBalloon);
                        balloon.SetupReview(this.reviewButtonImage);
                        instance = balloon.gameObject;
                    }
                    break;

                case TypeCharacter:
                    {
                        BalloonButton balloon = Instantiate(this.buttonBalloon);
                        balloon.SetupCharacter(this.characterButtonImage);
                        instance = balloon.gameObject;
                    }
                    break;

                case TypeMyApp:
                    {
                        BalloonButton balloon = Instantiate(this.buttonBalloon);
                        balloon.SetupMyApp(this.appsButtonImage);
                        instance = balloon.gameObject;
                    }
                    break;

                case TypeText:
                default:
                    {
                        BalloonText balloon = Instantiate(this.textBalloon);
                        balloon.Setup();
                        instance = balloon.gameObject;
                    }
                    break;
            }

            return instance;
        }
    }
}
