/*
 * Fetches stage JSON over HTTP into persistent storage and reads stage data back. It prefers that
 * downloaded copy over the encrypted asset bundled with the game. DownloadStageData runs a
 * coroutine that saves the response text and then asks GameController to rebuild the stage.
 * LoadStageData reads the local file if it exists, otherwise the asset, and maps the JSON to
 * StageData with LitJson.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.IO;
using Belravio;
using System;
using System.Text;

namespace GakeNeko{
  public class DevStageLoader : MonoBehaviour {

    private const string DevStageDataURL
      = "https://stages.example/dev-stage/";

    public GameController gameController;

    // ダウンロードする
    public void DownloadStageData(int stageNo) {

      // A coroutine is needed because the WWW request is awaited across frames, so this method
      // returns before the download finishes.
      StartCoroutine(LoadStageDataWithWWW(stageNo));
    }

    IEnumerator LoadStageDataWithWWW(int stageNo) {

      string stageFileName = GetStageFileName(stageNo);
      string url = DevStageDataURL + stageFileName;

      Log.D("start download:" + url);

      using (WWW www = new WWW(url)) {
        
        yield return www;

        Log.D("finish www");

        // A null or empty error string means success; on failure nothing is written and the
        // current stage is left as built.
        if (string.IsNullOrEmpty(www.error)) {

          Alert.Show("ステージデータ", "ロード完了", "OK");

          string savePath = GetLocalStageDataFilePath(stageFileName);
          // The response text is stored unchanged, and LoadLocalStageData later reads it as Base64
          // of AES-encrypted bytes.
          File.WriteAllText(savePath, www.text);
          Log.D("load stage data completely. save file as:" + savePath);

          // 再設定しておく
          gameController.OnChangeStage(stageNo);
        }

        else {

          Alert.Show("ステージデータ", "ロード失敗", "OK");
          Log.D("load stage data error:" + www.error);
        }
      }
    }

    public StageData LoadStageData(int stageNo) {
      
      string filePath = GetLocalStageDataFilePath(GetStageFileName(stageNo));

      string jsonString = "{}";

      // A downloaded file for this stage number takes priority over the bundled asset, e.g. stage
      // 7 first looks for the saved stage_007.json under persistentDataPath.
      if (File.Exists(filePath)) {
        jsonString = LoadLocalStageData(filePath);
      }

      else {

        jsonString = LoadAssetStageData(stageNo);
      }

      return JsonMapper.ToObject<StageData>(jsonString);
    }

    // 暗号化データを読み込む
    public StageData LoadEncryptStageData(int stageNo) {

      string jsonString = LoadAssetStageData(stageNo);
      return JsonMapper.ToObject<StageData>(jsonString);
    }

    private string LoadAssetStageData(int stageNo) {

      // The asset name has no .json extension and is zero-padded to three digits, e.g. 7 gives
      // Encrypt/stage_007.
      var stageFileName = string.Format("stage_{0:D3}", stageNo);
      return CryptTextAsset.DecryptTextAsset("Encrypt/" + stageFileName);
    }

    private string LoadLocalStageData(string filePath) {

      string text = File.ReadAllText(filePath);

      var buffer = Convert.FromBase64String(text);
      buffer = AesCryptography.Decrypt(buffer, "YOUR_STAGE_KEY", "YOUR_STAGE_IV");
      // Trailing NUL characters left after decryption are trimmed so the JSON mapper only sees the
      // text.
      var str = Encoding.UTF8.GetString(buffer).TrimEnd('\0');

      return str;
    }

    private string GetStageFileName(int stageNo) {

      // D3 pads to at least three digits: 7 becomes stage_007.json, while 1234 stays
      // stage_1234.json.
      return string.Format("stage_{0:D3}.json", stageNo);
    }

    private string GetLocalStageDataFilePath(string stageFileName) {
      return Application.persistentDataPath + "/dev-stage" + stageFileName;
    }
  }
}
