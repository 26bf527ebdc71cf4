/*
 * Encrypts text or byte arrays with Triple DES in ECB mode and decrypts them again, using the MD5
 * digest of the key bytes as the cipher key. The string overloads turn text and key into bytes
 * with Encoding.Default, pass them to the byte[] Encrypt/Decrypt pair, and carry ciphertext as
 * Base64. The one-argument overloads supply a built-in key string. Every path ends in the same two
 * byte[] methods, so ciphertext from any Encrypt overload can be reversed by the matching Decrypt
 * overload given the same key text. No state is kept between calls.
 */
#region using

using System;
using System.Text;
using System.Security.Cryptography;

#endregion

namespace Common
{
    public class DEncrypt
    {
        // 构造函数
        public DEncrypt()
        {
        }

        /// 使用默认密匙加密
        /// <param name="original">数据源</param>
        /// <returns>加密后的字符串</returns>
        public static string Encrypt(string original)
        {
            return Encrypt(original, "DEFAULT_KEY_PLACEHOLDER");
        }

        /// 使用默认密匙解密
        /// <param name="original">密文</param>
        /// <returns>解密后的字符串</returns>
        public static string Decrypt(string original)
        {
            // Decodes the plaintext with Encoding.Default, which is how Encrypt(string) encoded
            // it.
            return Decrypt(original, "DEFAULT_KEY_PLACEHOLDER", Encoding.Default);
        }

        /// 加密
        /// <param name="original">数据源</param>
        /// <param name="key">密匙</param>
        /// <returns>加密后的字符串</returns>
        public static string Encrypt(string original, string key)
        {
            // A null original or key makes GetBytes throw ArgumentNullException before any
            // encryption happens.
            byte[] buff = Encoding.Default.GetBytes(original);
            byte[] kb = Encoding.Default.GetBytes(key);
            // Ciphertext is a whole number of 8-byte blocks, so 5 plaintext bytes give 8 cipher
            // bytes and a 12-character Base64 string.
            return Convert.ToBase64String(Encrypt(buff, kb));
        }

        /// 解密
        /// <param name="original">密文</param>
        /// <param name="key">密匙</param>
        /// <returns>解密后的字符串</returns>
        public static string Decrypt(string original, string key)
        {
            return Decrypt(original, key, Encoding.Default);
        }

        /// 解密
        /// <param name="encrypted">密文</param>
        /// <param name="key">密匙</param>
        /// <param name="encoding">字符编码</param>
        /// <returns>解密后的字符串</returns>
        public static string Decrypt(string encrypted, string key, Encoding encoding)
        {
            // Throws FormatException when the text is not valid Base64.
            byte[] buff = Convert.FromBase64String(encrypted);
            // The key is always encoded with Encoding.Default, whatever the encoding argument is,
            // so the derived key matches the one built in Encrypt(string, string). The encoding
            // argument only decides how the decrypted bytes become text.
            byte[] kb = Encoding.Default.GetBytes(key);
            return encoding.GetString(Decrypt(buff, kb));
        }

        /// 使用默认密匙解密
        /// <param name="encrypted">密文</param>
        /// <returns>解密后的数据</returns>
        public static byte[] Decrypt(byte[] encrypted)
        {
            Byte[] kb = Encoding.Default.GetBytes("DEFAULT_KEY_PLACEHOLDER");

            return Decrypt(encrypted, kb);
        }

        /// <summary>
        /// 使用默认密匙加密
        /// </summary>
        /// <param name="original">数据源</param>
        /// <returns>加密后的数据</returns>
        public static byte[] Encrypt(byte[] original)
        {
            // These are the same key bytes the string overloads derive from the built-in key text,
            // so the byte[] and Base64 forms interoperate.
            byte[] kb = Encoding.Default.GetBytes("DEFAULT_KEY_PLACEHOLDER");

            return Encrypt(original, kb);
        }

        /// <summary>
        /// 生成MD5摘要
        /// </summary>
        /// <param name="original">数据源</param>
        /// <returns>摘要</returns>
        public static byte[] MakeMD5(byte[] original)
        {
            // Returns a 16-byte digest for input of any length, including empty, so key text of
            // any size becomes a 16-byte (two-key) Triple DES key.
            MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
            byte[] keyhash = hashmd5.ComputeHash(original);
            hashmd5 = null;
            return keyhash;
        }

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="original">数据源</param>
        /// <param name="key">密匙</param>
        /// <returns>加密后的数据</returns>
        public static byte[] Encrypt(byte[] original, byte[] key)
        {
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            // Triple DES accepts only 16- or 24-byte keys, and hashing first means key text of any
            // length is accepted here.
            des.Key = MakeMD5(key);
            // ECB uses no IV, so the random IV each new provider generates has no effect, and the
            // separate provider built in Decrypt can reverse the result.
            des.Mode = CipherMode.ECB;

            // The provider's default PKCS7 padding always adds 1 to 8 bytes: 8 input bytes give 16
            // output bytes, and an empty input gives one 8-byte block.
            return des.CreateEncryptor().TransformFinalBlock(original, 0, original.Length);
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="encrypted">密文</param>
        /// <param name="key">密匙</param>
        /// <returns>解密后的数据</returns>
        public static byte[] Decrypt(byte[] encrypted, byte[] key)
        {
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            des.Key = MakeMD5(key);
            des.Mode = CipherMode.ECB;
            // Throws CryptographicException when the input length is not a multiple of 8 or the
            // padding check fails, which a wrong key can cause.
            return des.CreateDecryptor().TransformFinalBlock(encrypted, 0, encrypted.Length);
        }
    }
}
