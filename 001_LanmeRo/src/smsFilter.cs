using System.Security.Cryptography;
using System.Text;

namespace smsFilter
{
    /// <summary>
    /// What the licence-key check read from a key and what it computed.
    /// </summary>
    public class BiometricData
    {
        public string referHexaString;
        public string currentHexaString;
        public string validUpto;
    }

    public static class ObfuscationNamespace
    {
        public static class Security
        {
            public static class HexaMD5
            {
                /// <summary>
                /// MD5 of the string's UTF-8 bytes as 32 lowercase hex digits.
                /// </summary>
                public static string GetMd5Hash(string input)
                {
                    using (MD5 md5 = MD5.Create())
                    {
                        var hash = new StringBuilder();
                        foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(input)))
                        {
                            hash.Append(b.ToString("x2"));
                        }
                        return hash.ToString();
                    }
                }
            }
        }
    }
}
