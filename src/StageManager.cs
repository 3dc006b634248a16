/*
 * Tracks which stages are locked, opened or cleared and which stage is selected, and saves the
 * stage list through PreferenceManager. Setup restores the selected stage, pads the saved list up
 * to maxStageNo and then opens stages 1 to 3. Clearing a stage opens up to three stages after it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GakeNeko
{
	using Belravio;

    public class StageManager : Singleton<StageManager>
    {
        public enum GameResultState
        {
            None,
            GameOver,
            GameComplete
        }

		public const int StageLocked = 0;

		public const int StageOpened = 1;

		public const int StageCleared = 2;

        public int currentStageNo { get; private set; }

        public int maxStageNo;

        public GameResultState gameResultState;

		private List<int> stageStates;

        override protected void Setup()
        {
            /* すでに保存されているステージを読み込む 0はセーブされていないので1に */
            currentStageNo = PreferenceManager.LoadSelectedStageNo();
            if(currentStageNo == 0)
            {
                currentStageNo = 1;
            }

            gameResultState = GameResultState.None;

            // This must run before SetupFirstTime, which reads and writes list entries that exist
            // only after the list is padded.
            SetupStageState();

            SetupFirstTime();
        }

		/* 初回プレイならステージ1から3まで開放している */

		private void SetupFirstTime()
		{
			for(int i = 1; i <= 3; i++)
			{
				if(GetStageState(i) == StageLocked)
				{
					SetStageState(i, StageOpened);
				}
			}
		}

        /// <summary>
        /// True from stage 2 upward.
        /// </summary>
        public bool CanChoosePrevStage()
		{
			return (currentStageNo - 1) > 0;
		}

        public bool CanChooseNextStage()
        {
			int nextStageNo = currentStageNo + 1;

			/* 最大ステージ以上はない */
			if(nextStageNo > maxStageNo)
			{
				return false;
			}

			/* ステージが解放されていない */
			if(GetStageState(nextStageNo) == StageLocked)
			{
				return false;
			}

			return true;
        }

        /// <summary>
        /// Neither step checks bounds; CanChoosePrevStage and CanChooseNextStage report whether a
        /// step is allowed.
        /// </summary>
        public void SelectPrevStage()
        {
            currentStageNo --;
        }

        public void SelectNextStage()
        {
            currentStageNo ++;
        }

        public void SelectStage(int stageNo)
        {
            // Clamps the number into 1..maxStageNo: 0 becomes 1, and 12 with maxStageNo 10 becomes
            // 10.
            if(stageNo <= 0)
            {
                stageNo = 1;
            }
            else if(stageNo > maxStageNo)
            {
                stageNo = maxStageNo;
            }
            currentStageNo = stageNo;
        }

		/* ステージ情報をセット */

		private void SetupStageState()
		{
			int[] states = PreferenceManager.LoadStageStates();
			stageStates = new List<int>();

			if(states != null)
			{
				stageStates.AddRange(states);
			}

			// For example, 5 saved states with maxStageNo 8 get three Locked entries added and are
			// saved back. A saved list that is already long enough is kept as it is.
			if(stageStates.Count < maxStageNo)
			{
				for(int i = stageStates.Count; i < maxStageNo; i++)
				{
					stageStates.Add(StageLocked);
				}
				PreferenceManager.SaveStageStates(stageStates.ToArray());
			}
		}

		/* ステージの解放状態を取得 */

		public int GetStageState(int stageNo)
		{
			// Stage numbers are 1-based, and a number past the end of the list reads as locked
			// instead of throwing.
			if(stageNo > stageStates.Count)
			{
				return StageLocked;
			}
			return stageStates[stageNo - 1];
		}

		/* ステージの解放状態を保存 */

		public void SetStageState(int stageNo, int state)
		{
			stageStates[stageNo - 1] = state;
			PreferenceManager.SaveStageStates(stageStates.ToArray());
		}

        /* 選択しているステージのステージ情報を設定し、次のステージのステージ情報を更新 */
		public void ClearStage()
		{
			SetStageState(currentStageNo, StageCleared);

			// For example, clearing stage 4 with maxStageNo 6 opens stages 5 and 6 if they are
			// locked and skips 7. Stages that are already opened or cleared keep their state.
			for(int i = 1; i <= 3; i++)
			{
				int checkStageNo = currentStageNo + i;

				if(checkStageNo <= maxStageNo)
				{
					int state = stageStates[checkStageNo - 1];
					if(state == StageLocked)
					{
						stageStates[checkStageNo - 1] = StageOpened;
					}
				}
			}

            PreferenceManager.SaveStageStates(stageStates.ToArray());
		}

        /* クリアしたステージの数 */
		public int GetClearedStageNum()
		{
			int count = 0;
			foreach(int i in stageStates)
			{
				if(i == StageCleared)
				{
					count ++;
				}
			}
			return count;
		}
    }
}
