/*
 * Turns a raw server reply into a status and a text. A null or empty reply means the connection
 * was lost, and a bare "OK" means success. "OK" followed by a 32-character hex MD5 and an
 * encrypted body is checked, then decrypted. Any other reply is passed through as a negative
 * answer. validateMD5 runs before DecryptRJ256, so a body whose hash does not match is never
 * decrypted.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace milaFen
{
    public class SrvResponse
    {
        /// <summary>
        /// Both strings are 32 ASCII characters, so their UTF-8 bytes give the 32-byte key and the
        /// 32-byte IV that the 256-bit key and block sizes below require.
        /// </summary>
        private const string KEY = "YOUR-32-CHARACTER-ENCRYPTION-KEY";
        private const string IV = "YOUR-32-CHARACTER-INIT-VECTOR-IV";

        public ResponseStatus Status;
        public string Text;

        public SrvResponse(string text)
        {
            InitializeStatus(text);
        }

        /// <summary>
        /// Status and text are stored as given, with no parsing, hash check or decryption on this
        /// path.
        /// </summary>
        public SrvResponse(ResponseStatus status, string text)
        {
            Status = status;
            Text = text;
        }

        private void InitializeStatus(string text)
        {
            if(string.IsNullOrEmpty(text))
            {
                Status = ResponseStatus.Error;
                Text = "connection to server lost";
            }
            else if(text == "OK")  //server returned OK as a response to not-ecrypted empty request
            {
                Status = ResponseStatus.Success;
            }
            else  //server returned OK + MD5 + _ + encrypted response
            {
                // Only replies that start with OK and have more characters after it take the
                // encrypted path; any other non-empty reply becomes Negative below.
                if(text.Length > 2 &&  text.Substring(0, 2).Equals("OK"))  
                {
                    // Lengths 3 to 33 cannot hold the two-letter prefix plus a full 32-character
                    // hash, so they are rejected here.
                    if(text.Length < 34)
                    {
                        Status = ResponseStatus.Error;
                        Text = "communication error";
                        SrvLog.Error("SrvResponse.InitializeStatus", "incorrect lenght of encrypted message");    
                    }   
                    else
                    {
                        // Characters 2 to 33 are the hash, lowercased to match the lowercase hex
                        // that validateMD5 builds. The body starts right at index 34, so a
                        // 40-character reply leaves a 6-character body and a 34-character reply
                        // leaves an empty one.
                        string md5 = text.Substring(2, 32).ToLower();
                        string encryptedText = text.Substring(34);
                        if(!validateMD5(md5, encryptedText))
                        {
                            Status = ResponseStatus.Error;
                            Text = "communication error";
                            SrvLog.Error("SrvResponse.InitializeStatus", "md5 verification failed");
                            return;
                        }   
                
                        // Bad Base64 or a failed decrypt throws inside DecryptRJ256 and is turned
                        // into an Error status here, so the constructor does not throw.
                        try
                        {
                            Text = DecryptRJ256(encryptedText);
                            Status = ResponseStatus.Success;
                        }
                        catch
                        {
                            Status = ResponseStatus.Error;
                            Text = "communication error";
                            SrvLog.Error("SrvResponse.InitializeStatus", "message decryption failed");
                        }
                    }
                }
                else   //just plain error
                {
                    Status = ResponseStatus.Negative;
                    Text = text;
                }
            }
        }

        private bool validateMD5(string md5, string encryptedText)
        {
            MD5 securityProvider = new MD5CryptoServiceProvider();
            // The hash is taken over the still-encrypted body as UTF-8. Each byte becomes two hex
            // digits, giving 32 characters that must equal the received hash exactly.
            byte[] bytes = securityProvider.ComputeHash(Encoding.UTF8.GetBytes(encryptedText));
            StringBuilder builder = new StringBuilder();
            foreach(byte t in bytes)
                builder.Append(t.ToString("x2").ToLower());

            string generatedData = builder.ToString();
            if(generatedData != md5)
                return false;

            return true;
                    
        }

        private static String AES_encrypt(String input)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            RijndaelManaged rj = new RijndaelManaged
            {
                KeySize = 256,
                BlockSize = 256,
                Padding = PaddingMode.Zeros,
                Key = encoding.GetBytes(KEY),
                IV = encoding.GetBytes(IV)
            };
            ICryptoTransform transform = rj.CreateEncryptor(rj.Key, rj.IV);
            byte[] encrypted = null;
            using (MemoryStream Memory = new MemoryStream())
            {
                using (CryptoStream CStream = new CryptoStream(Memory, transform, CryptoStreamMode.Write))
                {
                    byte[] inputBytes = Encoding.UTF8.GetBytes(input);
                    CStream.Write(inputBytes, 0, inputBytes.Length);
                }
                encrypted = Memory.ToArray();
            }
             
            return Convert.ToBase64String(encrypted);
        }

        private static String DecryptRJ256(String input)
        {
            string plaintext = null;
            UTF8Encoding encoding = new UTF8Encoding();
            using (RijndaelManaged rj = new RijndaelManaged 
            {
                KeySize = 256,
                BlockSize = 256,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.Zeros,
                Key = encoding.GetBytes(KEY),
                IV = encoding.GetBytes(IV)
            })
            {
                try
                {
                    using (MemoryStream Memory = new MemoryStream(Convert.FromBase64String(input)))
                    {
                        using (CryptoStream CStream = new CryptoStream(Memory, rj.CreateDecryptor(), CryptoStreamMode.Read))
                        {
                            using (StreamReader Reader = new StreamReader(CStream))
                            {
                                // Zero padding leaves NUL bytes after the message in its last
                                // block, so they are trimmed. Any NUL characters at the real end
                                // of the message are lost as well.
                                plaintext = Reader.ReadToEnd().TrimEnd('\0');
                            }
                        }
                    }
                } finally
                {
                    // This runs even when decoding throws, clearing the algorithm's key material
                    // before the exception reaches InitializeStatus.
                    rj.Clear();
                }
            }
            return plaintext;

        }

    }
}
