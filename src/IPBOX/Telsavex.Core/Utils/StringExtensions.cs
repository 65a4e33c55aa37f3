using System;
using System.Globalization;

namespace Telsavex.Core.Utils
{
    public static class StringExtensions
    {
        /// <summary>
        /// API의 날짜 문자열을 주어진 형식으로 바꿉니다. 날짜가 아니면 그대로 돌려줍니다.
        /// </summary>
        public static string? ToFormat(this string? text, string format)
        {
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                ? date.ToString(format, CultureInfo.InvariantCulture)
                : text;
        }
    }
}
