/*
 * Campaign dialog that shows the current campaign text. On entry it posts a fixed message with the
 * current stage number and a per-user code through the SNS helper. The code is made once from five
 * random letters or digits plus a device suffix, then kept in preferences, so later entries reuse
 * it. Whatever the post result is, the dialog then closes and runs the action given to Show.
 */
using UnityEngine;
using System;
using System.Linq;
using Belravio;

namespace GakeNeko
{
    public class CampaignDialog : DialogBase {

        private const string EntryCodeCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        private const int EntryCodeLength = 5;
        public UnityEngine.UI.Text campaignText;
        public GameObject entryButton;
        private PostAction closedAction;

        public void Show(bool activeEntryButton, PostAction action = null) 
        {
            closedAction = action;

            string campaign = CampaignManager.Instance.GetCampaignText();
            // With no campaign text, the label and the entry button keep their previous state.
            if (campaign != null) {
                campaignText.text = campaign;
                entryButton.SetActive(activeEntryButton);
            }

            Show();
        }

        public void OnTapCloseButton() 
        {
            SoundManager.Instance.PlayButtonSE();
            // DialogBase keeps its own reference to the action, so clearing this field afterwards
            // does not cancel it.
            Close(closedAction);
            closedAction = null;
        }

        public void OnTapEntryButton() {
            SoundManager.Instance.PlayButtonSE();
          
            // The stage manager's current stage is taken as the cleared stage.
            var currentLevel = StageManager.Instance.currentStageNo;
            // キャンペーンにエントリーする
            EntryCampaign(currentLevel);
        }

        private void EntryCampaign(int clearedStageNo)
        {
            string campaignUserId = LoadCampaignCode();

            string body = string.Format("ギフト券GETキャンペーンに応募！(✧ω✧)「激ムズ！崖の上のねこ」ステージ{0}をクリア！ [{1}] #崖の上のねこキャンペーン", clearedStageNo, campaignUserId);
            // URL誘導
            body += " #崖の上のねこ https://video.example/campaign/1";

            Belravio.SNS.PostTwitter(body, "https://app.example/download", (result) => {
                // Only a completed post marks the result screen, and only if an object tagged
                // ResultController exists.
                if(result == SNSResult.Done) {
                    // リザルト画面だったら、キャンペーン済みステートにする。
                    var resultObj = GameObject.FindWithTag("ResultController");
                    if (resultObj != null) {
                        var resultController = resultObj.GetComponent<GameResultController>();
                        resultController.OnFinishedCampaign();
                    }

                }

                // ダイアログを閉じる
                OnTapCloseButton();
            });
        }

        private string CreateRandomString(string characters, int length)
        {
            // Repeat yields one copy of the character set per position, and each copy gives one
            // character at a random index from 0 to Length−1.
            return new string(Enumerable.Repeat(characters, length)
                                        .Select(x => x[UnityEngine.Random.Range(0, characters.Length)]).ToArray());
        }

        private string CreateCampaignCode()
        {
            var code = CreateRandomString(EntryCodeCharacters, EntryCodeLength);

            string device = "Android";

            // Five characters, '_' and the device name make a 13-character code.
            return code + '_' + device;
        }

        private string LoadCampaignCode()
        {
            string code = PreferenceManager.LoadCampaignUserCode();
            // A null or empty stored code is replaced and saved, so the same code persists across
            // entries.
            if ((code == null) || (code.Length == 0)) {
                code = CreateCampaignCode();
                PreferenceManager.SaveCampaignUserCode(code);
            }
            return code;
        }
    }
}
