using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SELDABEX
{
    /// <summary>
    /// DES 加解密，密文为 Base64 文本
    /// </summary>
    public class ClsSecurity
    {
        /// <summary>
        /// 加密
        /// </summary>
        public static string Encode(string text, string pwd, string iv)
        {
            return Convert.ToBase64String(Transform(Encoding.UTF8.GetBytes(text), pwd, iv, true));
        }

        /// <summary>
        /// 解密
        /// </summary>
        public static string DeCode(string text, string pwd, string iv)
        {
            return Encoding.UTF8.GetString(Transform(Convert.FromBase64String(text), pwd, iv, false));
        }

        /// <summary>
        /// 解密服务端返回的数据，向量为空时使用密钥
        /// </summary>
        public static string Decrypt(string text, string key, string iv)
        {
            return DeCode(text, key, iv);
        }

        private static byte[] Transform(byte[] data, string pwd, string iv, bool encrypt)
        {
            using (DES des = DES.Create())
            using (MemoryStream stream = new MemoryStream())
            {
                byte[] key = KeyBytes(pwd);
                byte[] vector = KeyBytes(iv ?? pwd);
                ICryptoTransform transform = encrypt ? des.CreateEncryptor(key, vector) : des.CreateDecryptor(key, vector);
                using (CryptoStream crypto = new CryptoStream(stream, transform, CryptoStreamMode.Write))
                {
                    crypto.Write(data, 0, data.Length);
                }
                return stream.ToArray();
            }
        }

        private static byte[] KeyBytes(string text)
        {
            byte[] bytes = new byte[8];
            byte[] source = Encoding.UTF8.GetBytes(text ?? "");
            Array.Copy(source, bytes, Math.Min(8, source.Length));
            return bytes;
        }
    }
}
