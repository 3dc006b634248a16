/*
 * Keeps the saved coin total apart from coins earned in the current stage, which are added only
 * when merged. Merging clamps the total to 0..GameConstants.MaxCoin, saves it and clears the stage
 * count.
 */
using UnityEngine;

namespace GakeNeko
{
    public class CoinManager : Belravio.Singleton<CoinManager>
    {
        private int numOfCoins;
        private int numOfStageCoins;
        protected override void Setup()
        {
            // Zeroed here and loaded from preferences in Start.
            numOfCoins = 0;
            ResetStageCoins();
        }
        private void Start()
        {
            numOfCoins = PreferenceManager.LoadNumOfCoin();
        }
        private void AddCoins(int num)
        {
            numOfCoins += num;
        }
        public int GetNowCoin()
        {
            // Includes unmerged stage coins, so this value is not clamped to the cap.
            return numOfCoins + numOfStageCoins;
        }
        public void ResetStageCoins()
        {
            numOfStageCoins = 0;
        }
        public void AddStageCoins(int num)
        {
            numOfStageCoins += num;
        } 
        public void MergeStageCoins()
        {
            numOfCoins += numOfStageCoins;
            // Example: a cap of 9999 with 9950 saved and 100 merged stores 9999.
            numOfCoins = Mathf.Clamp(numOfCoins, 0, GameConstants.MaxCoin);
            PreferenceManager.SaveNumOfCoin(numOfCoins);
            ResetStageCoins();
        }
    }
}
