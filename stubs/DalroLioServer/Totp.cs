// Stand-in replacement for the DalroLio server: RFC 6238 time-based codes (HMAC-SHA1, 30 s, 6 digits)
// over a base32 authenticator secret.
using System.Security.Cryptography;

namespace DalroLio.Server
{
    public static class Totp
    {
        public static string Code(string base32Secret, DateTimeOffset time)
        {
            var counter = BitConverter.GetBytes(time.ToUnixTimeSeconds() / 30);
            if (BitConverter.IsLittleEndian) Array.Reverse(counter);
            var hash = new HMACSHA1(Base32(base32Secret)).ComputeHash(counter);
            var offset = hash[^1] & 0x0f;
            var value = ((hash[offset] & 0x7f) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
            return (value % 1000000).ToString("D6");
        }

        /// <summary>
        /// Accepts the code of the current 30-second step or of the step either side.
        /// </summary>
        public static bool Verify(string base32Secret, string code, DateTimeOffset now) =>
            base32Secret != null && code != null && new[] { -30, 0, 30 }.Any(s => Code(base32Secret, now.AddSeconds(s)) == code.Trim());

        static byte[] Base32(string text)
        {
            const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
            var bytes = new List<byte>();
            int buffer = 0, bits = 0;
            foreach (var c in text.ToUpperInvariant().TrimEnd('='))
            {
                buffer = (buffer << 5) | alphabet.IndexOf(c);
                bits += 5;
                if (bits >= 8) { bytes.Add((byte)(buffer >> (bits - 8))); bits -= 8; }
            }
            return bytes.ToArray();
        }
    }
}
