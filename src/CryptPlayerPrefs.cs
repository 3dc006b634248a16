/*
 * Saves strings, ints, bools and int arrays in PlayerPrefs in encrypted form, using the Belravio
 * AesCryptography string-key overloads with this class's own key and IV. Setters turn the value
 * into bytes and pass them to SaveEncryptBytes, which stores the encrypted, Base64-encoded value
 * under an encrypted, Base64-encoded key. Getters look up the same encrypted key through
 * GetEncryptString. They return a fixed default (empty, 0, false or an empty array) when it is
 * missing, and otherwise decode through MakeDecryptBytes and convert back.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace GakeNeko
{
    /// <summary>
    /// プロジェクト固有の暗号鍵などの実装を行うクラス
    /// </summary>
    public static class CryptPlayerPrefs
    {
        // 32文字(32byte)
        private const string CryptKey = "XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX";
        // 16文字(16byte)
        private const string CryptIV = "XXXXXXXXXXXXXXXX";

        /// <summary>
        /// 暗号化してBase64文字列として作り出す(string版)
        /// </summary>
        /// <remarks>
        /// 文字列をByte配列に直して、Byte配列版を呼び出す
        /// </remarks>
        /// <param name="value">入力文字列</param>
        /// <returns>入力文字列をAesで暗号化してBase64化したもの</returns>
        private static string MakeEncryptString(string value)
        {
            return MakeEncryptString(Encoding.UTF8.GetBytes(value));
        }

        /// <summary>
        /// 暗号化してBase64文字列として作り出す(byte[]版)
        /// </summary>
        /// <param name="value">入力Byte配列</param>
        /// <returns>入力Byte配列をAesで暗号化してBase64化したもの</returns>
        private static string MakeEncryptString(byte[] value)
        {
            // Key and IV are constant, so the same input always yields the same Base64 output.
            // SaveEncryptBytes and GetEncryptString rely on this to map a key name to one
            // PlayerPrefs key.
            byte[] encData = Belravio.AesCryptography.Encrypt(value, CryptKey, CryptIV);
            return Convert.ToBase64String(encData);
        }

        /// <summary>
        /// 暗号化されたBase64文字列を復号する
        /// </summary>
        /// <param name="value">暗号化されたBase64文字列</param>
        /// <returns>そのまま復号したByte配列</returns>
        private static byte[] MakeDecryptBytes(string value)
        {
            byte[] base64Data = Convert.FromBase64String(value);
            return Belravio.AesCryptography.Decrypt(base64Data, CryptKey, CryptIV);
        }

        /// <summary>
        /// 暗号化してPlayerPrefsに書き込む(byte[]版)
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="bytes">value本体</param>
        private static void SaveEncryptBytes(string key, byte[] bytes)
        {
            // Both the key name and the value go through MakeEncryptString, so the key name is not
            // stored as plain text.
            PlayerPrefs.SetString(MakeEncryptString(key), MakeEncryptString(bytes));
        }

        /// <summary>
        /// PlayerPrefsから暗号化されたBase64文字列を取得する(string版)
        /// </summary>
        /// <param name="key">key</param>
        /// <returns>PlayerPrefsから取得された暗号化されたBase64文字列</returns>
        private static string GetEncryptString(string key)
        {
            // PlayerPrefs.GetString without a default returns an empty string for a missing key,
            // and the getters test for that.
            return PlayerPrefs.GetString(MakeEncryptString(key));
        }

        /// <summary>
        /// PlayerPrefs.SetString暗号化版
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="value">value本体</param>
        public static void SetString(string key, string value)
        {
            // Strings are stored as their UTF-8 bytes.
            byte[] textBytes = Encoding.UTF8.GetBytes(value);
            SaveEncryptBytes(key, textBytes);
        }

        /// <summary>
        /// PlayerPrefs.GetString暗号化版
        /// </summary>
        /// <param name="key">key</param>
        /// <returns>value本体</returns>
        public static string GetString(string key)
        {
            string encryptString = GetEncryptString(key);

            // 保存していなかった場合は何もしない
            if (encryptString == string.Empty)
            {
                return string.Empty;
            }

            // 暗号化されたBase64文字列を復号して文字列を生成
            byte[] textBytes = MakeDecryptBytes(encryptString);

            return Encoding.UTF8.GetString(textBytes);
        }

        /// <summary>
        /// PlayerPrefs.SetInt暗号化版
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="value">value本体</param>
        public static void SetInt(string key, int value)
        {
            // The int becomes 4 bytes in the machine's byte order and encrypts to one 16-byte
            // block.
            byte[] intBytes = BitConverter.GetBytes(value);
            SaveEncryptBytes(key, intBytes);
        }

        /// <summary>
        /// PlayerPrefs.GetInt暗号化版
        /// </summary>
        /// <param name="key">key</param>
        /// <returns>value本体</returns>
        public static int GetInt(string key)
        {
            string encryptString = GetEncryptString(key);

            // 保存していなかった場合は何もしない
            if (encryptString == string.Empty)
            {
                return 0;
            }

            // 暗号化されたBase64文字列を復号してintに変換
            byte[] intBytes = MakeDecryptBytes(encryptString);

            // Only the first 4 decrypted bytes are read, and the rest of the 16-byte buffer is
            // zero padding.
            return BitConverter.ToInt32(intBytes, 0);
        }

        /// <summary>
        /// PlayerPrefs.SetBool暗号化版
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="value">value本体</param>
        public static void SetBool(string key, bool value)
        {
            // BitConverter writes a bool as a single byte, 1 or 0.
            byte[] boolBytes = BitConverter.GetBytes(value);
            SaveEncryptBytes(key, boolBytes);
        }

        /// <summary>
        /// PlayerPrefs.GetBool暗号化版
        /// </summary>
        /// <param name="key">key</param>
        /// <returns>value本体</returns>
        public static bool GetBool(string key)
        {
            string encryptString = GetEncryptString(key);

            // 保存していなかった場合は何もしない
            if (encryptString == string.Empty)
            {
                return false;
            }

            // 暗号化されたBase64文字列を復号してboolに変換
            byte[] boolBytes = MakeDecryptBytes(encryptString);

            // ToBoolean reads byte 0 and treats any nonzero value as true.
            return BitConverter.ToBoolean(boolBytes, 0);
        }

        /// <summary>
        /// PlayerPrefs.SetIntArray暗号化版
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="values">value本体</param>
        public static void SetIntArray(string key, int[] values)
        {
            byte[] arrayBytes = new byte[values.Length * sizeof(int)];
            // BlockCopy takes its length in bytes, hence Length times sizeof(int), so 3 ints copy
            // 12 bytes.
            Buffer.BlockCopy(values, 0, arrayBytes, 0, arrayBytes.Length);
            SaveEncryptBytes(key, arrayBytes);
        }

        /// <summary>
        /// PlayerPrefs.GetIntArray暗号化版
        /// </summary>
        /// <param name="key">key</param>
        /// <returns>value本体</returns>
        public static int[] GetIntArray(string key)
        {
            string encryptString = GetEncryptString(key);

            // 保存していなかった場合は何もしない
            if (encryptString == string.Empty)
            {
                // A missing key gives an empty array, not null.
                return new int[0];
            }

            // 暗号化されたBase64文字列を復号してintの配列に変換
            byte[] arrayBytes = MakeDecryptBytes(encryptString);

            // 復号したByte配列をintに直したものを配列に格納
            int arrayLen = arrayBytes.Length / sizeof(int);
            // The element count is the decrypted byte length divided by 4, rounded down.
            int[] array = new int[arrayLen];
            for (int index = 0; index < arrayLen; index++)
            {
                // Each element is read at its own 4-byte offset, so element 2 starts at byte 8.
                int value = BitConverter.ToInt32(arrayBytes, index * sizeof(int));

                array[index] = value;
            }

            return array;
        }
    }
}
