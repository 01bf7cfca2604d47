using System.Globalization;
using System.Text;

namespace Fenrevel.Core.Extensions
{
    /// <summary>
    /// String helpers of the panel server.
    /// </summary>
    public static class Str
    {
        /// <summary>
        /// Each word of a panel's text with its first letter upper case and the rest lower case, the
        /// separators kept: "SMOKE DETECTOR 1" gives "Smoke Detector 1".
        /// </summary>
        public static string ConvertToPascalCase(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text ?? string.Empty;
            }

            var result = new StringBuilder(text.Length);
            var wordStart = true;
            foreach (var c in text)
            {
                result.Append(wordStart ? char.ToUpper(c, CultureInfo.InvariantCulture) : char.ToLower(c, CultureInfo.InvariantCulture));
                wordStart = !char.IsLetterOrDigit(c);
            }

            return result.ToString();
        }
    }
}
