namespace GakeNeko
{
    /// <summary>
    /// ゲーム内の定数（メッセージ、キャンペーン・レビュー対象ステージ）
    /// </summary>
    public static class GakeNekoConstants
    {
        /// <summary>
        /// ホームの吹き出しテキスト
        /// </summary>
        public static class BalloonText
        {
            public static readonly string[] Messages =
            {
                "今日もがんばるにゃ",
                "タップで向きを変えるにゃ",
                "落ちたらこわいにゃ",
                "コインを集めるにゃ",
                "ベルが鳴ったら足元に気をつけるにゃ",
                "ゴールまでがんばるにゃ",
            };
        }

        /// <summary>
        /// ボーナスメッセージ（BonusType Prize, Coin, Movie, Review, Campaign の順）
        /// </summary>
        public static readonly string[] BonusMessages =
        {
            "コインがたまったにゃ！ルーレットを回すにゃ",
            "今日のプレゼントにゃ！コインをもらうにゃ",
            "動画を見てコインをゲットするにゃ",
            "レビューでコインゲットだにゃ",
            "キャンペーンに応募できるにゃ！",
        };

        /// <summary>
        /// ボーナスが無い時のメッセージ
        /// [0] ルーレットまでに足りないコイン数 {0}
        /// [1] 次のプレゼントまでの時間 {0}時間 {1}分 {2}秒
        /// [2] もうあげられるものがない
        /// </summary>
        public static readonly string[] BonusNoneMessages =
        {
            "あと{0}コインでルーレットが回せるにゃ",
            "次のプレゼントまで{0}時間{1}分{2}秒にゃ",
            "もうあげられるものはないにゃ",
        };

        /// <summary>
        /// キャンペーン対象ステージ
        /// </summary>
        public static readonly int[] CampaignStageNo = { 10, 20, 30, 40, 50 };

        /// <summary>
        /// レビューダイアログ
        /// </summary>
        public static class ReviewDialog
        {
            /// <summary>
            /// クリア時にレビューダイアログを出すステージ
            /// </summary>
            public static readonly int[] Stages = { 3, 7, 15 };
        }
    }
}
