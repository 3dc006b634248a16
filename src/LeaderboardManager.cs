using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

namespace GakeNeko
{
    public class LeaderboardManager : Belravio.Singleton<LeaderboardManager>
    {
        protected override void Setup()
        {
        
        }
        private void LogInGameCenter()
        {
            GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
            Social.localUser.Authenticate(OnAuthenticated);
        }
        public static void OnAuthenticated(bool result)
        {
            if(result == true)
            {
                Belravio.Log.D("GameCenter auth success");
            }
            else
            {
                Belravio.Log.D("GameCenter auth failed");
            }
        }
        public void ShowLeaderboard()
        {
            NativePlugin.ShowLeaderboard();
        }
        public void ShowAchievements()
        {
            NativePlugin.ShowAchievements();
        }
        public void SendScore(int score)
        {
            NativePlugin.SendScoreToLeaderboard(score);
        }
        private void SendScoreToGameCenter(int score)
        {
            Social.ReportScore(score, "clear_stages", (bool result) => {
                if(result == true)
                {
                    Belravio.Log.D("send score success");
                }
                else
                {
                    Belravio.Log.D("send score failed");
                }
            });
        }
        public void UnlockAchievement(string[] achievementIds)
        {
            NativePlugin.UnlockAchievement(achievementIds[1]);
        }
        public void SetStepAchievement(string[] achievementIds, int step)
        {
            NativePlugin.SetStepAchievement(achievementIds[1], step);
        }
        public void SetStepAchievement(string[] achievementIds, double step)
        {
            if(step <= 0)
            {
                return;
            }
        }
        public void UnlockAchievementFirstStage()
        {
            var state = Belravio.Singleton<StageManager>.Instance.GetStageState(1);
            if(state == StageManager.StageCleared)
            {
                UnlockAchievement(AchievementConstants.Clear1StageID);
            }
        }
        public void UnlockAchievementNumOfClearedStage()
        {
            var num = Belravio.Singleton<StageManager>.Instance.GetClearedStageNum();
            if(num < 2)
            {
                return;
            }
#if UNITY_ANDROID
            UnlockAchievementNumOfClearedStageAndroid(num);
#elif UNITY_IPHONE
            UnlockAchievementNumOfClearedStageIOS(num);
#endif
            SendScore(num);  
        }
        private void UnlockAchievementNumOfClearedStageAndroid(int numOfClearedStage)
        {
            SetStepAchievement(AchievementConstants.Clear5StageID, numOfClearedStage);
            SetStepAchievement(AchievementConstants.Clear10StageID, numOfClearedStage);
            SetStepAchievement(AchievementConstants.Clear30StageID, numOfClearedStage);
            SetStepAchievement(AchievementConstants.Clear50StageID, numOfClearedStage);
            SetStepAchievement(AchievementConstants.Clear100StageID, numOfClearedStage);
            SetStepAchievement(AchievementConstants.Clear150StageID, numOfClearedStage);
            SetStepAchievement(AchievementConstants.Clear200StageID, numOfClearedStage);
        }
        private void UnlockAchievementNumOfClearedStageIOS(int numOfClearedStage)
        {
            SetStepAchievement(AchievementConstants.Clear5StageID, (double)numOfClearedStage/5*100);
            SetStepAchievement(AchievementConstants.Clear10StageID, (double)numOfClearedStage/10*100);
            SetStepAchievement(AchievementConstants.Clear30StageID, (double)numOfClearedStage/30*100);
            SetStepAchievement(AchievementConstants.Clear50StageID, (double)numOfClearedStage/50*100);
            SetStepAchievement(AchievementConstants.Clear100StageID, (double)numOfClearedStage/100*100);
            SetStepAchievement(AchievementConstants.Clear150StageID, (double)numOfClearedStage/150*100);
            SetStepAchievement(AchievementConstants.Clear200StageID, (double)numOfClearedStage/200*100);
        }
        public void UnlockAchievementNumOfCat()
        {
            var numOfUnlockedCharacter = Belravio.Singleton<CharacterManager>.Instance.GetNumOfUnlockedCharacter();
            SetStepAchievement(AchievementConstants.Get2CatsID, numOfUnlockedCharacter);
            SetStepAchievement(AchievementConstants.Get3CatsID, numOfUnlockedCharacter);
            SetStepAchievement(AchievementConstants.Get4CatsID, numOfUnlockedCharacter);
            SetStepAchievement(AchievementConstants.Get5CatsID, numOfUnlockedCharacter);
            SetStepAchievement(AchievementConstants.Get6CatsID, numOfUnlockedCharacter);
            SetStepAchievement(AchievementConstants.Get7CatsID, numOfUnlockedCharacter);
            SetStepAchievement(AchievementConstants.Get8CatsID, numOfUnlockedCharacter);
        }
    }
}
