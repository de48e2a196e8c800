/*
 * Encrypts and decrypts strings with AES-256 in CBC mode, and adds SHA-256 hex hashing and UTF-8
 * Base64 helpers. Encrypt hashes the password with SHA-256, puts random prefix bytes before the
 * text, runs AES_Encrypt and Base64-encodes the result. GetSaltSize sets the length of that prefix
 * from the machine salt in CommonUtilities. Decrypt undoes the same steps in reverse order.
 * AES_Encrypt and AES_Decrypt derive both key and IV with PBKDF2 from the password and that
 * machine salt, so decryption needs the same LicenseEncryptionSalt bytes that were used to
 * encrypt.
 */
using Intuit.Dalvevik.Ttd.Platform.Services.Util;
using Intuit.Dalvevik.Ttd.Views;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Intuit.Dalvevik.Ttd.Kernel
{
    /// <summary>
    /// This is the class of encryptiion
    /// </summary>
    public static class Encryption
    {
        /// <summary>
        /// PBKDF2 iteration count (100,000), shared by the AES key derivation and GetSaltSize;
        /// changing it stops earlier ciphertext from decrypting.
        /// </summary>
        private static readonly int keyGenIterations = 10_0000;
        private static readonly string TAG = typeof(Encryption).ToString();
        /// <summary>
        /// Sizes are in bits; divided by 8 they give a 32-byte key and a 16-byte IV.
        /// </summary>
        private static readonly int KeySize = 256;
        private static readonly int BlockSize = 128;

        public static string SHA256Hashing(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            try
            {
                // Hyphens are removed before hashing, so "ab-c" and "abc" give the same hash.
                byte[] data = Encoding.UTF8.GetBytes(input.Replace("-", string.Empty));

                // BitConverter puts hyphens between the hex byte pairs; removing them leaves 64
                // uppercase hex characters.
                return BitConverter.ToString(new System.Security.Cryptography.SHA256CryptoServiceProvider().ComputeHash(data)).Replace("-", string.Empty);
            }
            catch (Exception ex)
            {
                Log.Info(TAG, "Unable to compute SHA256 Hash: " + ex.Message);
            }

            return string.Empty;
        }

        public static string ToBase64String(string input)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(input);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        public static string FromBase64String(string input)
        {
            // Throws FormatException for input that is not valid Base64.
            var base64EncodedBytes = System.Convert.FromBase64String(input);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }

        public static byte[] AES_Encrypt(byte[] bytesToBeEncrypted, byte[] passwordBytes)
        {
            byte[] encryptedBytes = null;

            var saltSpecific = CommonUtilities.LicenseEncryptionSalt();

            using (MemoryStream ms = new MemoryStream())
            {
                using (RijndaelManaged AES = new RijndaelManaged())
                {
                    AES.KeySize = KeySize;
                    AES.BlockSize = BlockSize;

                    // Key and IV come from one PBKDF2 (HMAC-SHA1) stream: the first 32 bytes are
                    // the key and the next 16 are the IV. The same password and salt give the same
                    // pair, so AES_Decrypt must request them in this same order.
                    var key = new Rfc2898DeriveBytes(passwordBytes, saltSpecific, keyGenIterations);
                    AES.Key = key.GetBytes(AES.KeySize / 8);
                    AES.IV = key.GetBytes(AES.BlockSize / 8);

                    AES.Padding = PaddingMode.PKCS7;
                    AES.Mode = CipherMode.CBC;

                    using (var cs = new CryptoStream(ms, AES.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
                        // Closing flushes the final padded block into ms before ToArray reads it;
                        // without this, the last block would be missing.
                        cs.Close();
                    }
                    encryptedBytes = ms.ToArray();
                }
            }

            return encryptedBytes;
        }

        public static byte[] AES_Decrypt(byte[] bytesToBeDecrypted, byte[] passwordBytes)
        {
            byte[] decryptedBytes = null;

            var saltSpecific = CommonUtilities.LicenseEncryptionSalt();

            using (MemoryStream ms = new MemoryStream())
            {
                using (RijndaelManaged AES = new RijndaelManaged())
                {
                    AES.KeySize = KeySize;
                    AES.BlockSize = BlockSize;

                    var key = new Rfc2898DeriveBytes(passwordBytes, saltSpecific, keyGenIterations);
                    AES.Key = key.GetBytes(AES.KeySize / 8);
                    AES.IV = key.GetBytes(AES.BlockSize / 8);

                    AES.Padding = PaddingMode.PKCS7;
                    AES.Mode = CipherMode.CBC;

                    using (var cs = new CryptoStream(ms, AES.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        // A wrong password, a different salt or truncated input usually fails the
                        // PKCS7 padding check on Close and throws CryptographicException.
                        cs.Write(bytesToBeDecrypted, 0, bytesToBeDecrypted.Length);
                        cs.Close();
                    }
                    decryptedBytes = ms.ToArray();
                }
            }

            return decryptedBytes;
        }

        public static string Encrypt(string text, byte[] passwordBytes)
        {
            // get the bytes
            byte[] clearBytes = System.Text.Encoding.UTF8.GetBytes(text);

            // hash the password with SHA256
            passwordBytes = SHA256.Create().ComputeHash(passwordBytes);

            // The prefix length depends only on the machine salt, so Decrypt can work out the same
            // count and strip the prefix.
            var saltbytes = GetSaltSize(CommonUtilities.LicenseEncryptionSalt());
            // Random prefix bytes make repeated encryptions of the same text differ; when
            // GetSaltSize returns 0, no prefix is added.
            var salt = GetRandomBytes(saltbytes);
            // append the salt to the clear bytes
            var bytesToBeEncrypted = new byte[salt.Length + clearBytes.Length];
            for (int i = 0; i < salt.Length; i++)
            {
                bytesToBeEncrypted[i] = salt[i];
            }
            for (int i = 0; i < clearBytes.Length; i++)
            {
                bytesToBeEncrypted[i + salt.Length] = clearBytes[i];
            }

            // encrypt the clear bytes and the salt
            byte[] encryptedBytes = AES_Encrypt(bytesToBeEncrypted, passwordBytes);

            string encryptedText = Convert.ToBase64String(encryptedBytes);

            // return the encrypted bytes as a Base 64 encoded string
            return encryptedText;
        }

        public static string Decrypt(string decryptedText, byte[] passwordBytes)
        {
            // get the encypted bytes
            byte[] encryptedBytes = Convert.FromBase64String(decryptedText);

            // hash the password with SHA256
            passwordBytes = SHA256.Create().ComputeHash(passwordBytes);

            // decrypt to bytes
            byte[] clearBytes = AES_Decrypt(encryptedBytes, passwordBytes);

            // get all remaining bytes, clearBytes== salt + text
            int saltbytes = GetSaltSize(CommonUtilities.LicenseEncryptionSalt());
            // If the decrypted data is shorter than the prefix, the array size is negative and
            // OverflowException is thrown.
            byte[] bytesClear = new byte[clearBytes.Length - saltbytes];
            for (int i = saltbytes; i < clearBytes.Length; i++)
            {
                bytesClear[i - saltbytes] = clearBytes[i];
            }

            return Encoding.UTF8.GetString(bytesClear);
        }

        /// <summary>
        /// Derives two PBKDF2 bytes, with the input used as both password and salt, writes the
        /// bytes as decimal numbers and sums the digits. For example, bytes 171 and 5 give "1715",
        /// which sums to 14. A byte's digit sum is at most 19 (for 199), so the result lies between
        /// 0 and 38. This runs 100,000 iterations on each call.
        /// </summary>
        public static int GetSaltSize(byte[] passwordBytes)
        {
            var key = new Rfc2898DeriveBytes(passwordBytes, passwordBytes, keyGenIterations);
            var partSalt = key.GetBytes(2);
            StringBuilder sb = new StringBuilder();
            for (int j = 0; j < partSalt.Length; j++)
            {
                sb.Append(Convert.ToInt32(partSalt[j]).ToString());
            }
            int calcSaltCode = 0;
            string calcCode = sb.ToString();
            foreach (var num in calcCode)
            {
                var numInt = Convert.ToInt32(num.ToString());
                calcSaltCode += numInt;
            }

            return calcSaltCode;
        }

        public static byte[] GetRandomBytes(int length)
        {
            byte[] ba = new byte[length];
            // Fills the array from a cryptographic random generator; a length of 0 gives an empty
            // array.
            RandomNumberGenerator.Create().GetBytes(ba);
            return ba;
        }
    }
}
