/*
 * Stores values in Unity PlayerPrefs in encrypted form. Each value is turned into bytes, encrypted
 * with AesCryptography under a fixed key and IV, and saved as Base64, and the PlayerPrefs key name
 * is encrypted and Base64-encoded the same way. Getters reverse these steps and return a default
 * when the encrypted key has no entry. Decryption yields a buffer with trailing zero bytes, so
 * readers take a 4-byte prefix, trim NUL characters, or use a count stored in front of array data.
 * Bools go through the int methods and bool arrays through the int array methods.
 */
using System;
using UnityEngine;

namespace Belravio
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

        public static void SetString(string key, string value)
        {
            byte[] rawData = System.Text.Encoding.UTF8.GetBytes(value);
            byte[] encData = AesCryptography.Encrypt(rawData, CryptKey, CryptIV);

            string base64 = Convert.ToBase64String(encData);
            PlayerPrefs.SetString(GetEncryptBase64Key(key), base64);
        }

        public static string GetString(string key, string defaultValue="")
        {
            string base64 = PlayerPrefs.GetString(GetEncryptBase64Key(key), defaultValue);
            // PlayerPrefs hands back defaultValue for a missing key, and that value is returned as
            // is instead of being decoded as Base64.
            if (base64 == defaultValue) {
                return defaultValue;
            }

            byte[] base64Data = Convert.FromBase64String(base64);
            byte[] decData = AesCryptography.Decrypt(base64Data, CryptKey, CryptIV);

            // TrimEnd removes the zero bytes left after the plaintext by Decrypt, so a stored
            // string that itself ends in NUL characters loses them too.
            return System.Text.Encoding.UTF8.GetString(decData).TrimEnd ('\0');
        }

        public static void SetInt(string key, int value)
        {
            // BitConverter uses the machine's byte order, and GetInt reads the bytes back in that
            // same order.
            byte[] rawData = BitConverter.GetBytes(value);
            byte[] encData = AesCryptography.Encrypt(rawData, CryptKey, CryptIV);

            string base64 = Convert.ToBase64String(encData);
            PlayerPrefs.SetString(GetEncryptBase64Key(key), base64);
        }

        public static int GetInt(string key, int defaultValue=0)
        {
            string base64 = PlayerPrefs.GetString(GetEncryptBase64Key(key));
            // No default is passed to PlayerPrefs.GetString here, so a missing key comes back as
            // an empty string.
            if (base64 == String.Empty) {
                return defaultValue;
            }

            byte[] base64Data = Convert.FromBase64String(base64);
            byte[] decData = AesCryptography.Decrypt(base64Data, CryptKey, CryptIV);

            // Only the first 4 of the 16 decrypted bytes are read, and the rest are zero padding.
            return BitConverter.ToInt32(decData, 0);
        }

        public static void SetFloat(string key, float value)
        {
            byte[] rawData = BitConverter.GetBytes(value);
            byte[] encData = AesCryptography.Encrypt(rawData, CryptKey, CryptIV);

            string base64 = Convert.ToBase64String(encData);
            PlayerPrefs.SetString(GetEncryptBase64Key(key), base64);
        }

        public static float GetFloat(string key, float defaultValue=0.0f)
        {
            string base64 = PlayerPrefs.GetString(GetEncryptBase64Key(key));
            if (base64 == String.Empty) {
                return defaultValue;
            }

            byte[] base64Data = Convert.FromBase64String(base64);
            byte[] decData = AesCryptography.Decrypt(base64Data, CryptKey, CryptIV);

            return BitConverter.ToSingle(decData, 0);
        }

        public static void SetBool(string key, bool value)
        {
            int intValue = value == true ? 1 : 0;
            SetInt(key, intValue);
        }

        public static bool GetBool(string key, bool defaultValue=false)
        {
            int intValue = GetInt(key, defaultValue ? 1 : 0);
            // Only a stored 1 counts as true, and SetBool writes 1 for true.
            return intValue == 1;
        }

        public static void SetIntArray(string key, int[] value)
        {
            // Element 0 holds the count and the values follow it, so the reader can drop the zero
            // ints that decryption leaves at the end.
            int[] combineArray = new int[value.Length+1];
            Array.Copy(value, 0, combineArray, 1, value.Length);
            combineArray[0] = value.Length;

            // BlockCopy counts bytes: {7, 9} becomes {2, 7, 9}, which is 12 bytes and encrypts to
            // 16.
            byte[] arrayBytes = new byte[combineArray.Length * sizeof(int)];
            Buffer.BlockCopy(combineArray, 0, arrayBytes, 0, arrayBytes.Length);

            byte[] encData = AesCryptography.Encrypt(arrayBytes, CryptKey, CryptIV);

            string base64 = Convert.ToBase64String(encData);
            PlayerPrefs.SetString(GetEncryptBase64Key(key), base64);
        }

        public static int[] GetIntArray(string key, int defaultSize=0, int defaultValue=0)
        {
            string base64 = PlayerPrefs.GetString(GetEncryptBase64Key(key));
            if (base64 == String.Empty) {
                // With nothing stored, a new array of defaultSize is filled with defaultValue. A
                // defaultSize of 0 gives an empty array.
                int[] emptyArray = new int[defaultSize];
                for (int i = 0; i < emptyArray.Length; ++i) {
                    emptyArray [i] = defaultValue;
                }
                return emptyArray;
            }

            byte[] base64Data = Convert.FromBase64String(base64);
            byte[] decData = AesCryptography.Decrypt(base64Data, CryptKey, CryptIV);

            // The decrypted buffer is split into ints in 4-byte steps. For {7, 9}, the 16 bytes
            // give {2, 7, 9, 0}, and the count in element 0 then selects 7 and 9.
            int[] combineArray = new int[decData.Length / sizeof(int)];
            int addIndex = 0;
            for (int index = 0; index < combineArray.Length; ++index)
            {
                byte[] byteArray = new byte[sizeof(int)];
                for(int i = 0; i < sizeof(int); ++i){
                    byteArray[i] = decData[addIndex + i];
                }
                addIndex += sizeof(int);

                int value = BitConverter.ToInt32(byteArray, 0);
                combineArray[index] = value;
            }

            int arrayLength = combineArray [0];
            int[] arrayValues = new int[arrayLength];
            Array.Copy (combineArray, 1, arrayValues, 0, arrayValues.Length);

            return arrayValues;
        }

        public static void SetFloatArray(string key, float[] value)
        {
            float[] combineArray = new float[value.Length+1];
            Array.Copy(value, 0, combineArray, 1, value.Length);
            // The count is stored as a float, which holds whole numbers exactly up to 16777216.
            combineArray[0] = value.Length;

            byte[] arrayBytes = new byte[combineArray.Length * sizeof(float)];
            Buffer.BlockCopy(combineArray, 0, arrayBytes, 0, arrayBytes.Length);

            byte[] encData = AesCryptography.Encrypt(arrayBytes, CryptKey, CryptIV);

            string base64 = Convert.ToBase64String(encData);
            PlayerPrefs.SetString(GetEncryptBase64Key(key), base64);
        }

        public static float[] GetFloatArray(string key, int defaultSize=0, float defaultValue=0.0f)
        {
            string base64 = PlayerPrefs.GetString(GetEncryptBase64Key(key));
            if (base64 == String.Empty) {
                float[] emptyArray = new float[defaultSize];
                for (int i = 0; i < emptyArray.Length; ++i) {
                    emptyArray [i] = defaultValue;
                }
                return emptyArray;
            }

            byte[] base64Data = Convert.FromBase64String(base64);
            byte[] decData = AesCryptography.Decrypt(base64Data, CryptKey, CryptIV);

            float[] combineArray = new float[decData.Length / sizeof(int)];
            int addIndex = 0;
            for (int index = 0; index < combineArray.Length; ++index)
            {
                byte[] byteArray = new byte[sizeof(float)];
                for(int i = 0; i < sizeof(float); ++i){
                    byteArray[i] = decData[addIndex + i];
                }
                addIndex += sizeof(int);

                float value = BitConverter.ToSingle(byteArray, 0);
                combineArray[index] = value;
            }

            int arrayLength = (int)combineArray [0];
            float[] arrayValues = new float[arrayLength];
            Array.Copy (combineArray, 1, arrayValues, 0, arrayValues.Length);

            return arrayValues;
        }

        public static void SetBoolArray(string key, bool[] value)
        {
            int[] intValue = new int[value.Length];
            for(int i = 0; i < intValue.Length; ++i){
                intValue[i] = value[i] == true ? 1 : 0;
            }

            SetIntArray(key, intValue);
        }

        public static bool[] GetBoolArray(string key, int defaultSize=0, bool defaultValue=false)
        {
            int[] intValue = GetIntArray(key, defaultSize, defaultValue ? 1 : 0);

            bool[] boolValue = new bool[intValue.Length];
            for(int i = 0; i < boolValue.Length; ++i){
                boolValue[i] = intValue[i] == 1;
            }

            return boolValue;
        }

        /// <summary>
        /// Key and IV are constant, so the same key name always encrypts to the same Base64 string,
        /// and a getter therefore finds the entry its setter wrote.
        /// </summary>
        static string GetEncryptBase64Key(string key)
        {
            byte[] rawData = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] encData = AesCryptography.Encrypt(rawData, CryptKey, CryptIV);

            string base64 = Convert.ToBase64String(encData);
            return base64;
        }
    }
}
