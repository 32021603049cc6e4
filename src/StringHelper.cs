using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Obsalin.Shared
{
    public static class StringHelper
    {
        /// <summary>The text between the first start and the next end after it; "" when any is missing.</summary>
        public static string GetBetween(this string s, string start, string end)
        {
            if (s == null || start == null || end == null) return "";
            var from = s.IndexOf(start, StringComparison.Ordinal);
            if (from < 0) return "";
            from += start.Length;
            var to = s.IndexOf(end, from, StringComparison.Ordinal);
            return to < 0 ? "" : s.Substring(from, to - from);
        }

        public static string ReplaceByEmpty(this string s, params string[] values)
        {
            if (s == null) return null;
            foreach (var value in values.Where(x => !string.IsNullOrEmpty(x)))
                s = s.Replace(value, "");
            return s;
        }

        public static string SplitLast(this string s, string separator, bool withSeparator)
        {
            var index = s.LastIndexOf(separator, StringComparison.Ordinal);
            if (index < 0) return s;
            return s.Substring(withSeparator ? index : index + separator.Length);
        }

        public static bool IsNotNullOrEmpty(this string s) => !string.IsNullOrEmpty(s);

        public static string[] Split(this string s, string separator, StringSplitOptions options) =>
            s.Split(new[] { separator }, options);

        /// <summary>
        /// Puts the phone's last digits into the '#' places of format; "" when it has too few digits,
        /// or when filterInitial (initial digits separated by ',') is set and none of them starts the number.
        /// </summary>
        public static string FormatPhone(string phone, string format, string filterInitial)
        {
            var count = format.Count(c => c == '#');
            var digits = new string(phone.Where(char.IsDigit).ToArray());
            if (digits.Length < count) return "";
            digits = digits.Substring(digits.Length - count);
            if (!string.IsNullOrEmpty(filterInitial) && !filterInitial.Split(',').Any(x => digits.StartsWith(x.Trim())))
                return "";
            var next = 0;
            return new string(format.Select(c => c == '#' ? digits[next++] : c).ToArray());
        }

        public static string DecryptRSA(this string s, string key)
        {
            using (var rsa = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = key }))
                return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(s), false));
        }
    }
}
