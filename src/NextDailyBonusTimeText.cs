/*
 * Shows a message on a UI Text. In time mode, it replaces the message once a second with a
 * countdown to the next daily bonus, computed from the last saved bonus time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GakeNeko
{
    public class NextDailyBonusTimeText : MonoBehaviour
    {
        private Text text;
        private bool isTimeMode = false;
        private DateTime nextTime;
        private float time; // 処理の遅れを防ぐ

        private void Awake()
        {
            isTimeMode = false;
            time = 0f;

            text = GetComponent<Text>();
        }

        public void Setup(string message, bool timeMode=false)
        {
            isTimeMode = timeMode;
            if(isTimeMode){
                DateTime latestTime = PreferenceManager.LoadBonusDateTime();
                nextTime = BonusManager.MakeNextBonusDateTime(latestTime);
                // Setting time to 1 makes the next Update pass its check, so the countdown appears
                // at once.
                time = 1f;
            }

            this.text.text = message;
        }

        // Update is called once per frame
        void Update()
        {
            // 時刻表示の時は1秒毎に残り時刻を更新する
            if(isTimeMode){
                time += Time.deltaTime;
                if (time > 1f)
                {
                    ShowNextTime();
                    time = 0f;
                }
            }
        }
        private void ShowNextTime()
        {
            TimeSpan span = nextTime - DateTime.Now;
            int seconds = 0;
            int minutes = 0;
            int hours = 0;
            if (span.TotalSeconds > 0)
            {
                seconds = span.Seconds;
                minutes = span.Minutes;
                // Hours drops whole days, so 25 hours left shows as 1 hour. A time already passed
                // shows zeros.
                hours = span.Hours;
            }

            text.text = string.Format(GakeNekoConstants.BonusNoneMessages[1], hours, minutes, seconds);
        }
    }
}
