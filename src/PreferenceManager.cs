/*
 * Stores each player setting and progress value under a fixed key through CryptPlayerPrefs, with
 * one static save/load pair per value. Nothing is cached here, so every load and save goes
 * directly to CryptPlayerPrefs.
 */
using UnityEngine;
using System;

namespace GakeNeko
{
	public class PreferenceManager
    {

		/// <summary>
		/// These strings are the keys under which values are saved. Changing one means the matching
		/// load no longer finds the value saved earlier.
		/// </summary>
		private const string InterstitialAdIntervalKey = "interstitial_ad_interval";

		private const string InterstitialAdCountKey = "interstitial_ad_count";

        /// <summary>
        /// Holds one int per stage, indexed by stage number minus one, using the values
        /// StageManager defines as locked, opened and cleared.
        /// </summary>
        private const string StageStateKey = "stage_states";

		private const string CampaignUserCode = "campaign_user_code";

		/// <summary>
		/// A per-character int array, saved and loaded whole like the stage states.
		/// </summary>
		private const string CharacterStateKey = "character_states";

        private const string SelectedCharacterNo = "selected_character_no";

        private const string ReviewCompletely = "review_completely";

        private const string AlreadyStartUp = "already_start_up";

        private const string NumOfCoin = "num_of_coin";

        private const string GetBonusDateTime = "get_bonus_date_time";

        private const string EnableRandomCharacter = "enable_random_character";

        private const string NoMoreReview = "no_more_review_dialog";

        private const string SoundON = "sound_on";

        private const string SelectedStageNo = "selected_stage_no";

		/* interstitial ad interval */

		public static void saveInterstitialAdInterval(int interval)
		{
			CryptPlayerPrefs.SetInt(InterstitialAdIntervalKey, interval);
		}

		public static int loadInterstitialAdInterval()
		{
			return CryptPlayerPrefs.GetInt(InterstitialAdIntervalKey);
		}

		public static void saveInterstitialAdCount(int count)
		{
			CryptPlayerPrefs.SetInt(InterstitialAdCountKey, count);
		}

		public static int loadInterstitialAdCount()
		{
			return CryptPlayerPrefs.GetInt(InterstitialAdCountKey);
		}

        /* stage state */

        public static void SaveStageStates(int[] states)
        {
            // The whole array is written at once, so callers pass the full list, not just the
            // changed entries.
            Belravio.CryptPlayerPrefs.SetIntArray(StageStateKey, states);
        }

        public static int[] LoadStageStates()
        {
            // StageManager handles a null result here by starting from an empty list.
            return Belravio.CryptPlayerPrefs.GetIntArray(StageStateKey);
        }

		public static void SaveCampaignUserCode(string code)
		{
			CryptPlayerPrefs.SetString(CampaignUserCode, code);
		}

		public static string LoadCampaignUserCode()
		{
			return CryptPlayerPrefs.GetString(CampaignUserCode);
		}

        /* character state */

		public static void SaveCharacterStates(int[] states)
		{
			Belravio.CryptPlayerPrefs.SetIntArray(CharacterStateKey, states);
		}

        public static int[] LoadCharacterStates()
        {
            return Belravio.CryptPlayerPrefs.GetIntArray(CharacterStateKey);
        }

        public static void SaveSelectedCharacterNo(int no)
        {
            CryptPlayerPrefs.SetInt(SelectedCharacterNo, no);
        }

        public static int LoadSelectedCharacterNo()
        {
            return CryptPlayerPrefs.GetInt(SelectedCharacterNo);
        }

        /* レビュー済みかどうか */

        public static void SaveReviewCompletely(bool isComplete)
        {
            CryptPlayerPrefs.SetBool(ReviewCompletely, isComplete);
        }

        /// <summary>
        /// NativeCallback.OnCompleteReview reads this so that it grants the review reward only
        /// once.
        /// </summary>
        public static bool LoadReviewCompletely()
        {
            return CryptPlayerPrefs.GetBool(ReviewCompletely);
        }

        /* すでに起動したか */

        public static void SaveAlreadyStartUp(bool alreadyDone)
        {
            CryptPlayerPrefs.SetBool(AlreadyStartUp, alreadyDone);
        }

        public static bool IsAlreadyStartUp()
        {
            return CryptPlayerPrefs.GetBool(AlreadyStartUp);
        }

        /// <summary>
        /// The coin total is a single int that each save overwrites.
        /// </summary>
        public static void SaveNumOfCoin(int value)
        {
            CryptPlayerPrefs.SetInt(NumOfCoin, value);
        }

        public static int LoadNumOfCoin()
        {
            return CryptPlayerPrefs.GetInt(NumOfCoin);
        }

        public static void SaveBonusDateTime(DateTime dateTime)
        {
            // ToBinary packs the ticks and the DateTimeKind into one long, which is stored as a
            // decimal string so that FromBinary can restore the kind as well as the time.
            string time = dateTime.ToBinary().ToString();
            CryptPlayerPrefs.SetString(GetBonusDateTime, time);
        }

        public static DateTime LoadBonusDateTime()
        {
            string time = CryptPlayerPrefs.GetString(GetBonusDateTime);
            // This is the result when nothing is stored or the string is empty: zero ticks, the
            // same as DateTime.MinValue, so any real saved time compares as later.
            DateTime ret = new DateTime(0);
            
            if(time != null && time.Length > 0 )
            {
                // A stored string that is not a valid Int64 makes Convert.ToInt64 throw instead of
                // falling back to the default.
                ret = DateTime.FromBinary(System.Convert.ToInt64(time));
            }

            return ret;
        }

        public static void SaveEnableRandomCharacter(bool enable)
        {
            CryptPlayerPrefs.SetBool(EnableRandomCharacter, enable);
        }

        public static bool LoadEnableRandomCharacter()
        {
            return CryptPlayerPrefs.GetBool(EnableRandomCharacter);
        }

        public static void SaveNoMoreReview(bool noMore)
        {
            CryptPlayerPrefs.SetBool(NoMoreReview, noMore);
        }

        public static bool LoadNoMoreReview()
        {
            return CryptPlayerPrefs.GetBool(NoMoreReview);
        }

        public static void SaveSoundOn(bool isOn)
        {
            CryptPlayerPrefs.SetBool(SoundON, isOn);
        }

        public static bool LoadSoundOn()
        {
            return CryptPlayerPrefs.GetBool(SoundON);
        }

        public static void SaveSelectedStageNo(int stageNo)
        {
            CryptPlayerPrefs.SetInt(SelectedStageNo, stageNo);
        }

        /// <summary>
        /// StageManager.Setup treats a 0 from here as nothing saved and starts at stage 1.
        /// </summary>
        public static int LoadSelectedStageNo()
        {
            return CryptPlayerPrefs.GetInt(SelectedStageNo);
        }
    }
}
