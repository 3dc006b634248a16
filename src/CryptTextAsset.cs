/*
 * Encrypts text files in the project's Resources folder into .bytes assets, and decrypts such
 * assets at run time. Both directions go through AesCryptography with this class's own key and IV.
 * EncryptTextAsset reads and writes files by path under Application.dataPath, while
 * DecryptTextAsset loads through Resources.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace GakeNeko
{
    /// <summary>
    /// プロジェクト固有の暗号鍵などの実装を行うクラス
    /// </summary>
    public static class CryptTextAsset
    {
        // 32文字(32byte)
        private const string CryptKey = "XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX";
        // 16文字(16byte)
        private const string CryptIV = "XXXXXXXXXXXXXXXX";

        /// <summary>
        /// 暗号化したTextAssetを取得する
        /// </summary>
        /// <param name="textAssetName">暗号化したTextAsset</param>
        /// <returns>復号された文字列</returns>
        public static string DecryptTextAsset( string textAssetName)
        {
            // Resources.Load takes a path relative to a Resources folder, without extension. An
            // asset that is not found makes the cast yield null.
            TextAsset textAsset = Resources.Load(textAssetName) as TextAsset;
            byte[] bytes = Belravio.AesCryptography.Decrypt(textAsset.bytes, CryptKey, CryptIV);
            // TrimEnd drops the zero bytes that Decrypt leaves after the plaintext.
            return Encoding.UTF8.GetString(bytes).TrimEnd('\0');
        }

        /// <summary>
        /// 暗号化したTextAssetをアセットに出力する(同名のため手動入力が必要)
        /// </summary>
        /// <param name="textAssetName">暗号化するTextAsset</param>
        public static void EncryptTextAsset(string textAssetName)
        {
            // 元ファイル
            string masterPath = Application.dataPath + "/Resources/" + textAssetName;

            // Load
            string text = string.Empty;
            using (var sr = new StreamReader(masterPath))
            {
                text = sr.ReadToEnd();
            }

            // 存在したら暗号化する
            if (text != string.Empty)
            {
                byte[] bytes = Belravio.AesCryptography.Encrypt(Encoding.UTF8.GetBytes(text), CryptKey, CryptIV);

                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(textAssetName);
                // The .bytes extension makes Unity import the output as a TextAsset of raw bytes,
                // which DecryptTextAsset reads through textAsset.bytes. For example, Data.json
                // becomes Encrypt/Data.bytes.
                string outputPath = Application.dataPath + "/Resources/Encrypt/" + fileNameWithoutExtension + ".bytes";

                File.WriteAllBytes(outputPath, bytes);
            }
        }
    }
}
