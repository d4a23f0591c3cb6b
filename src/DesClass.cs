using System;
using System.Security.Cryptography;
using System.Text;

namespace LorsaVo
{
    public static class DesClass
    {
        /// <summary>
        /// DES 加密（CBC，PKCS7）：密钥的 8 个字节同时作为 IV，UTF-8 明文，Base64 密文。
        /// </summary>
        public static string DESEncrypt(string text, string key)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key.Substring(0, 8));
            byte[] input = Encoding.UTF8.GetBytes(text);
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            using (ICryptoTransform encryptor = des.CreateEncryptor(keyBytes, keyBytes))
            {
                return Convert.ToBase64String(encryptor.TransformFinalBlock(input, 0, input.Length));
            }
        }
    }
}
