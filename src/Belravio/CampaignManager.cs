using System;
using System.Collections;
using LitJson;
using UnityEngine;

namespace Belravio
{
    public class CampaignManager : Singleton<CampaignManager>
    {
        private const string prefKeyStart = "belravio_campaign_start";
        private const string prefKeyEnd = "belravio_campaign_end";
        private const string prefKeyLot = "belravio_campaign_lot";
        private const string prefKeyText = "belravio_campaign_text";

        /// <summary>
        /// Loaded data counts as stale after 3 hours, and the next LoadCampaign fetches again.
        /// </summary>
        private const double resetLoadedFlagHour = 3.0;

        /// <summary>iOSのキャンペーン情報URL</summary>
        public string iOSJsonURL;
        /// <summary>Androidのキャンペーン情報URL</summary>
        public string AndroidJsonURL;

        /// <summary>キャンペーン情報をロードし終わったフラグ</summary>
        private bool isLoaded;

        /// <summary>前回のロード時刻</summary>
        private DateTime timeLastLoaded;

        private Action completeLoadDelegate;

        /// <summary>
        /// キャンペーン情報を読み込む
        /// </summary>
        public void LoadCampaign(Action completeLoadDelegate = null, bool force = false)
        {
            // 一定時間経過したらロード済みフラグを解除する
            if (isLoaded)
            {
                // The reset only happens when LoadCampaign is called. Nothing clears the flag on a
                // timer.
                if (timeLastLoaded.AddHours (resetLoadedFlagHour).CompareTo (DateTime.Now) < 0)
                {
                    isLoaded = false;
                    Log.D ("キャンペーンロード完了フラグリセット");
                }
            }

            if (!force)
            {
                // 既に情報をロード済みだったらコールバックだけ呼ぶ
                if (isLoaded)
                {
                    if (completeLoadDelegate != null)
                    {
                        completeLoadDelegate ();
                    }
                    return;
                }
            }

            // A second load started before the first finishes replaces the stored callback, so
            // both coroutines call the newer one.
            this.completeLoadDelegate = completeLoadDelegate;
            StartCoroutine (LoadCampaignJSON ());
        }

        /// <summary>
        /// 現在キャンペーン中かどうか
        /// </summary>
        /// <returns><c>true</c> キャンペーン中の時 <c>false</c> キャンペーンでない時</returns>
        public bool IsDuringCampaign()
        {
            string start = PlayerPrefs.GetString(prefKeyStart);
            string end = PlayerPrefs.GetString(prefKeyEnd);

            if (String.IsNullOrEmpty(start) || string.IsNullOrEmpty(end))
            {
                return false;
            }

            // Compares dates only. Start and end are both inclusive because they are stored as
            // yyyy/MM/dd with no time.
            DateTime now = DateTime.Today;
            // DateTime.Parse uses the current culture, and the same culture must read back the
            // yyyy/MM/dd text written by ParseCampaignJSON.
            DateTime startDate = DateTime.Parse (start);
            DateTime endDate = DateTime.Parse (end);
            if (now.CompareTo (startDate) >= 0 && now.CompareTo (endDate) <= 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// キャンペーンの文章を返す
        /// </summary>
        public string GetCampaignText()
        {
            string value = PlayerPrefs.GetString(prefKeyText);
            return value;
        }

        private IEnumerator LoadCampaignJSON()
        {
            // A timestamp query string on every request bypasses HTTP caches.
            string timestamp = DateTime.Now.ToString ("yyyyMMddHHmmssff");

            // iOSJsonURL on iOS, AndroidJsonURL on every other platform.
            string jsonURL = AndroidJsonURL;
#if UNITY_IPHONE
            jsonURL = iOSJsonURL;
#endif
            string url = String.Format ("{0}?{1}", jsonURL, timestamp);

            Log.D ("キャンペーンURL:" + url);

            WWW www = new WWW (url);

            yield return StartCoroutine (CheckResponseTimeout (www, 5.0f));

            if (www.error != null)
            {
                Log.W ("Request error: " + www.error);
            }
            else
            {
                if (www.isDone)
                {
                    ParseCampaignJSON (www.text);
                }
            }

            // The callback runs on success, error and timeout alike, so callers cannot tell
            // whether new data arrived.
            if (completeLoadDelegate != null)
            {
                completeLoadDelegate ();
            }
        }

        private IEnumerator CheckResponseTimeout(WWW www, float timeout)
        {
            // Time.time is scaled game time, so a paused timeScale stops the timeout from running
            // out.
            float requestTime = Time.time;

            while (!www.isDone)
            {
                if (Time.time - requestTime < timeout)
                {
                    yield return null;
                }
                else
                {
                    Log.W ("Request Timeout");
                    break;
                }
            }

            yield return null;
        }

        private void ParseCampaignJSON(string json)
        {
            // LitJson throws on malformed JSON or on a missing or non-string field, and the
            // exception skips the callback in LoadCampaignJSON.
            JsonData jdata = JsonMapper.ToObject (json);

            string start = (string)jdata ["start"];
            string end = (string)jdata ["end"];
            string lot = (string)jdata ["lot"];
            string text = (string)jdata ["text"];

            // 日時の体裁を整える
            DateTime dt;
            if (DateTime.TryParse (start, out dt))
            {
                start = dt.ToString ("yyyy/MM/dd");
            }
            else
            {
                // If any date is unparsable, nothing is saved, isLoaded stays false, and earlier
                // saved values are kept.
                return;
            }

            if (DateTime.TryParse (end, out dt))
            {
                end = dt.ToString ("yyyy/MM/dd");
            }
            else
            {
                return;
            }

            if (DateTime.TryParse (lot, out dt))
            {
                lot = dt.ToString ("yyyy/MM/dd");
            }
            else
            {
                return;
            }

            // 文章中の%%***%%を置換
            text = text.Replace ("%%start%%", start)
            .Replace ("%%end%%", end)
            .Replace ("%%lot%%", lot);

            // 保存
            PlayerPrefs.SetString (prefKeyStart, start);
            // Values are written one by one. Since all dates are checked before this point, a
            // normal run writes the full set together.
            PlayerPrefs.SetString (prefKeyEnd, end);
            PlayerPrefs.SetString (prefKeyLot, lot);
            PlayerPrefs.SetString (prefKeyText, text);

            Log.D (String.Format ("キャンペーン情報 開始日: {0}, 終了日: {1}, 抽選日: {2}", start, end, lot));

            // Only a full successful parse marks the data loaded and starts the 3-hour window.
            isLoaded = true;
            timeLastLoaded = DateTime.Now;
        }
    }
}
