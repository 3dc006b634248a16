/*
 * Holds fifteen achievement IDs: eight for stage-clear counts and seven for cat counts from 2 to
 * 8. Each is a two-element string array with one entry per platform, indexed as the summary gives.
 * Nothing here chooses the index, so each caller must pass the platform slot itself.
 */
namespace GakeNeko
{
    /// <summary>
    /// アチーブメントID（[0] iOS, [1] Android）
    /// </summary>
    public static class AchievementConstants
    {
        /// <summary>
        /// Stage thresholds run 1, 5, 10, 30, 50, 100, 150 and 200.
        /// </summary>
        public static readonly string[] Clear1StageID = { "clear_1_stage", "CgkI_clear_1" };
        public static readonly string[] Clear5StageID = { "clear_5_stages", "CgkI_clear_5" };
        public static readonly string[] Clear10StageID = { "clear_10_stages", "CgkI_clear_10" };
        public static readonly string[] Clear30StageID = { "clear_30_stages", "CgkI_clear_30" };
        public static readonly string[] Clear50StageID = { "clear_50_stages", "CgkI_clear_50" };
        public static readonly string[] Clear100StageID = { "clear_100_stages", "CgkI_clear_100" };
        public static readonly string[] Clear150StageID = { "clear_150_stages", "CgkI_clear_150" };
        public static readonly string[] Clear200StageID = { "clear_200_stages", "CgkI_clear_200" };
        public static readonly string[] Get2CatsID = { "get_2_cats", "CgkI_get_2_cats" };
        public static readonly string[] Get3CatsID = { "get_3_cats", "CgkI_get_3_cats" };
        public static readonly string[] Get4CatsID = { "get_4_cats", "CgkI_get_4_cats" };
        public static readonly string[] Get5CatsID = { "get_5_cats", "CgkI_get_5_cats" };
        public static readonly string[] Get6CatsID = { "get_6_cats", "CgkI_get_6_cats" };
        public static readonly string[] Get7CatsID = { "get_7_cats", "CgkI_get_7_cats" };
        public static readonly string[] Get8CatsID = { "get_8_cats", "CgkI_get_8_cats" };
    }
}
