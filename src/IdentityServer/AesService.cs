/*
 * Encrypts and decrypts strings with AES-256 in CBC mode, using one Base64 key held in a field.
 * The public string methods turn text into UTF-8 bytes and ciphertext into Base64. They then call
 * the private byte overloads, which get a fresh AES instance from CreateAes. Encrypt puts a random
 * IV in front of the ciphertext, and Decrypt reads it back from the first block, so Decrypt only
 * accepts output of Encrypt made with the same key.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace IdentityServer
{
    public class AesService
    {
        /// <summary>
        /// Both directions use this encoding, so Decrypt returns exactly the string that was given
        /// to Encrypt.
        /// </summary>
        private readonly Encoding encoding = new UTF8Encoding(false);

        /// <summary>
        /// Decoded on every call. Text encrypted under one key value cannot be decrypted after it
        /// changes. The decoded key must be 32 bytes to match the 256-bit KeySize.
        /// </summary>
        private readonly string key = "DZFen9im6tm1yUYbghgJaSY7UozZ4RBEacovzYco8Bs=";

        public string Encrypt(string data)
        {
            var dataBytes = encoding.GetBytes(data);

            // Example: a 5-byte string pads to one 16-byte block. With the 16-byte IV that makes
            // 32 bytes, or 44 Base64 characters. A 16-byte string gains a whole padding block,
            // giving 48 bytes.
            return Convert.ToBase64String(Encrypt(dataBytes));
        }

        public string Decrypt(string data)
        {
            // Throws FormatException if the input is not valid Base64.
            var dataBytes = Convert.FromBase64String(data);

            return encoding.GetString(Decrypt(dataBytes));
        }

        private byte[] Encrypt(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            using (var aes = CreateAes())
            {
                aes.Key = Convert.FromBase64String(key);
                // A new random IV on every call, so encrypting the same text twice gives different
                // output.
                aes.GenerateIV();                

                using (var encryptedStream = new MemoryStream())
                {
                    using (var encryptor = aes.CreateEncryptor())
                    using (var cryptStream = new CryptoStream(encryptedStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptStream.Write(data, 0, data.Length);
                        // Writes the final padded block. Without this call, ToArray would miss the
                        // last block.
                        cryptStream.FlushFinalBlock();

                        return aes.IV.Concat(encryptedStream.ToArray()).ToArray(); // The IV can be public and you append the IV with the encrypted data and do not need to pass it separately
                    }
                }
            }
        }

        private byte[] Decrypt(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            using (var aes = CreateAes())
            {
                // The 128-bit AES block size gives 16, the length of the IV prefix that Encrypt
                // writes.
                var ivSize = aes.BlockSize / 8;                
                
                aes.Key = Convert.FromBase64String(key);
                aes.IV = data.Take(ivSize).ToArray();

                using (var inStream = new MemoryStream(data.Skip(ivSize).ToArray()))
                {
                    using (var decryptor = aes.CreateDecryptor())
                    using (var cryptStream = new CryptoStream(inStream, decryptor, CryptoStreamMode.Read))
                    using (var outStream = new MemoryStream())
                    {
                        cryptStream.CopyTo(outStream);

                        return outStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new instance on each call, and the caller's using block disposes it.
        /// </summary>
        private AesManaged CreateAes()
        {
            return new AesManaged
            {
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7, // Note that the padding mode must be specified otherwise the CryptoStream Read only reads full 16 chars and only works if final source is padded to 16 chars
                KeySize = 256
            };
        }
    }
}
