/*
 * Encrypts and decrypts UTF-8 text with DES, using Base64 as the encrypted form. It also checks a
 * password by encrypting it and searching UiMethod.MmList for an equal entry. One shared instance
 * is created lazily on first access to Instance. Both directions use the same Keys array as the IV
 * and the first eight characters of the given key. On any failure they return their input
 * unchanged.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TelreZo
{
    public class Encryption
    {
        private static Encryption instance;

        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the instance exists, and the
        /// inner test stops two threads that both saw null from creating two instances.
        /// </summary>
        public static Encryption Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (_lock)
                    {
                        if (instance == null)
                            instance = new Encryption();
                    }
                }
                return instance;
            }
        }

        public string EncryptDES(string encryptString, string encryptKey)
        {
            try
            {
                // Substring throws for a key shorter than 8 characters, and non-ASCII characters
                // give more than 8 bytes, which DES rejects. Either way the catch returns the
                // input text.
                byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
                byte[] rgbIV = Keys;
                byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV),
                    CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                return Convert.ToBase64String(mStream.ToArray());
            }
            catch
            {
                return encryptString;
            }
        }

        public string DecryptDES(string decryptString, string decryptKey)
        {
            try
            {
                byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey.Substring(0, 8));
                byte[] rgbIV = Keys;
                // Text that is not valid Base64, a wrong key and bad padding all end in the catch,
                // which returns the input text.
                byte[] inputByteArray = Convert.FromBase64String(decryptString);
                DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV),
                    CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                return Encoding.UTF8.GetString(mStream.ToArray());
            }
            catch
            {
                return decryptString;
            }
        }

        /// <summary>
        /// Succeeds when the encrypted pwd equals some entry's Str, and mm receives that first
        /// match, or null when there is none.
        /// </summary>
        public bool IsOK(string pwd, string key,out ZenriRen.Mm mm)
        {
            var npwd = this.EncryptDES(pwd, key);
            mm = UiMethod.MmList.Find(m => m.Str == npwd);
            if (mm != null)
                return true;
            return false;
        }

        /// <summary>
        /// Static initializers run before any static member is used, so _lock is ready for the
        /// first call to Instance.
        /// </summary>
        private static object _lock = new object();
        static byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

    }
}
