/*
 * Encrypts and decrypts byte arrays with Rijndael in CBC mode, using 128-bit blocks, a 256-bit key
 * and PKCS7 padding. The string overloads fit key and IV text to fixed byte lengths through
 * GetByteToken and pass them to the byte[] overloads. The byte[] overloads build a new cipher
 * object on each call. Decrypt returns a buffer as long as the ciphertext, so the plaintext comes
 * back followed by zero bytes.
 */
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace Belravio
{
    /// <summary>
    /// 暗号化クラス
    /// </summary>
    public static class AesCryptography
    {
        /// <summary>
        /// セキュリティの強度（128bit, 192bit, 256bit）
        /// </summary> 
        private const int BlockSize = 128;

        /// <summary>
        /// 暗号化に使うKeyのbitサイズ（128bit, 192bit, 256bit）
        /// </summary>
        private const int KeySize = 256;

        /// <summary>
        /// Encryption
        /// </summary>
        /// <param name="src">暗号化する文字列</param>
        /// <param name="key">keySizeに設定したbitサイズ以下のKey文字列</param>
        /// <param name="IV">BlockSizeに設定したbitサイズ以下のInitialVector</param>
        /// <returns>暗号化された byte[]</returns>
        public static byte[] Encrypt(byte[] src, string key, string IV)
        {
            //文字列からbyte[]へ変換
            byte[] srcKey = GetByteToken(key, KeySize);
            // The IV is fitted to the 16-byte block size, while the key above is fitted to 32
            // bytes.
            byte[] srcIV = GetByteToken(IV, BlockSize);

            return Encrypt(src, srcKey, srcIV);
        }

        /// <summary>
        /// Encryption
        /// </summary>
        /// <param name="src">暗号化する文字列</param>
        /// <param name="key">暗号化するKey byte[]</param>
        /// <param name="IV">BlockSizeに設定したbitサイズ以下のInitialVector byte[]</param>
        /// <returns>暗号化された byte[]</returns>
        public static byte[] Encrypt(byte[] src, byte[] key, byte[] IV)
        {
            using (RijndaelManaged rijndael = new RijndaelManaged())
            {
                rijndael.Mode = CipherMode.CBC;
                rijndael.BlockSize = BlockSize;
                rijndael.KeySize = KeySize;
                rijndael.Padding = PaddingMode.PKCS7;

                // Encrypt and Decrypt must set the same mode, sizes and padding to read each
                // other's output. The key and IV passed here must be 32 and 16 bytes long.
                ICryptoTransform encryptor = rijndael.CreateEncryptor(key, IV);

                using (MemoryStream mStream = new MemoryStream())
                {
                    using (CryptoStream ctStream = new CryptoStream(mStream, encryptor, CryptoStreamMode.Write))
                    {
                        ctStream.Write(src, 0, src.Length);
                    }

                    // ToArray must come after the CryptoStream is disposed, because disposing
                    // writes the final padded block. PKCS7 always adds 1 to 16 bytes, so 4 input
                    // bytes give 16 and 16 input bytes give 32.
                    return mStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Decryption
        /// </summary>
        /// <param name="src">暗号化するsrc byte[]</param>
        /// <param name="key">復号化するKey 文字列</param>
        /// <param name="IV">復号化するIV 文字列</param>
        /// <returns>復号化された byte[]</returns>
        public static byte[] Decrypt(byte[] src, string key, string IV)
        {
            byte[] srcKey = GetByteToken(key, KeySize);
            byte[] srcIV = GetByteToken(IV, BlockSize);

            return Decrypt(src, srcKey, srcIV);
        }

        /// <summary>
        /// Decryption
        /// </summary>
        /// <param name="src">暗号化する文字列</param>
        /// <param name="key">復号化するKey byte[]</param>
        /// <param name="IV">復号化するIV byte[]</param>
        /// <returns>復号化された byte[]</returns>
        public static byte[] Decrypt(byte[] src, byte[] key, byte[] IV)
        {
            using (RijndaelManaged rijndael = new RijndaelManaged())
            {
                rijndael.Mode = CipherMode.CBC;
                rijndael.BlockSize = BlockSize;
                rijndael.KeySize = KeySize;
                rijndael.Padding = PaddingMode.PKCS7;

                ICryptoTransform decryptor = rijndael.CreateDecryptor(key, IV);
                // ReadAtLeast with throwOnEndOfStream false stops at end of stream, and the rest
                // of this ciphertext-sized buffer stays zero. For example, a 5-byte plaintext
                // gives 16 bytes of ciphertext, and the result is those 5 bytes plus 11 zeros.
                byte[] byteBuffer = new byte[src.Length];

                using (MemoryStream ms = new MemoryStream(src))

                    using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                        cs.ReadAtLeast(byteBuffer, byteBuffer.Length, false);

                return byteBuffer;
            }
        }

        /// <summary>
        /// 文字列から指定したbitサイズのbyte[]型へ変換(サイズが余ったら切り捨て、足りなかったら0で埋める)
        /// </summary>
        /// <param name="token">変換したいToken</param>
        /// <param name="bitSize">Bitサイズ</param>
        /// <returns>指定したBitサイズの文字列を返す</returns>
        public static byte[] GetByteToken(string token, int bitSize)
        {
            /// オーバーすると切り捨てる
            int size = bitSize / 8;
            // Sizes count UTF-8 bytes, not characters.
            byte[] tmpByte = Encoding.UTF8.GetBytes(token);

            // Longer input keeps only its first size bytes, which is 16 for bitSize 128.
            if (tmpByte.Length > size)
            {
                byte[] returnByte = new byte[size];
                System.Array.Copy(tmpByte, returnByte, size);
                return returnByte;
            }
            else if (tmpByte.Length < size)
            {
                // Shorter input goes to the front with zeros after it: "abc" with bitSize 128
                // gives 3 text bytes and 13 zeros.
                byte[] returnByte = new byte[size];
                for (int i = 0; i < size; i++)
                {
                    if (i < tmpByte.Length)
                    {
                        returnByte[i] = tmpByte[i];
                    }
                    else
                    {
                        returnByte[i] = 0;
                    }
                }

                return returnByte;
            }

            // Input of exactly size bytes is returned as encoded, without a copy.
            return tmpByte;
        }
    }
}
