using System;
using System.Text.RegularExpressions;

namespace TalveVio
{
    // Regex를 사용하여 범용적인 Float 형식을 찾고 매칭된 값을 double로 변환하는 방법
    internal class App_RegexFloatMatch
    {
        public static bool IsFloat(string input, out double value)
        {
            // 범용적인 Float 형식의 패턴
            string pattern = @"^([+-]?)([0-9]+)([\.,\,][0-9]+)?$";
            // Anchors require the whole string to match, so "1.5x" or "1e3" fail.
            Regex regex = new Regex(pattern);
            bool isFloat = regex.IsMatch(input);

            if (isFloat)
            {
                // A comma becomes a dot and is parsed with invariant culture, so "3,25" gives 3.25
                // on any locale.
                value = double.Parse(input.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            else
            {
                // Failed input always yields 0.
                value = 0.0;
                return false;
            }
        }

    }

}
