/*
 * Static helpers with no shared state, so each can be called alone and in any order. They cover a
 * guard that names the first null argument, a lookup in semicolon-separated key=value text, the
 * Gregorian Easter date for a year, accent stripping through Unicode decomposition, and a check of
 * composite format strings against an argument count.
 */
using System;
using System.Globalization;
using System.Text;

namespace CommonUtils
{
    public static class Utils
    {
        /// <summary>A named parameter value for CheckNullParameters.</summary>
        public class ParamDef
        {
            public string m_Name;
            public object m_Value;

            public ParamDef(string name, object value)
            {
                m_Name = name;
                m_Value = value;
            }
        }

        /// <summary>Throws ArgumentNullException naming the first parameter that is null.</summary>
        public static void CheckNullParameters(params ParamDef[] parameters)
        {
            // Checks in argument order and throws on the first null only, so later nulls go
            // unreported; an empty array passes.
            foreach (ParamDef par in parameters)
            {
                if (par.m_Value == null)
                {
                    throw new ArgumentNullException(par.m_Name);
                }
            }
        }

        /// <summary>
        /// Value of key in a "Key1=Value1;Key2=Value2" string, or null when the key is not there.
        /// </summary>
        public static string GetKeyValue(string config, string key)
        {
            if (config == null)
            {
                return null;
            }
            foreach (string pair in config.Split(';'))
            {
                int eq = pair.IndexOf('=');
                // A key must be non-empty, because eq > 0 skips pairs with no '=' or with '='
                // first. Only the key is trimmed and compared case-sensitively, the first match
                // wins, and the value keeps its spaces: "A=1; B= 2" with key "B" returns " 2".
                if (eq > 0 && pair.Substring(0, eq).Trim() == key)
                {
                    return pair.Substring(eq + 1);
                }
            }
            return null;
        }

        /// <summary>Easter Sunday of the Gregorian calendar (anonymous Gregorian algorithm).</summary>
        public static DateTime ComputeEasterDate(int year)
        {
            // Trace for 2024: a=10, b=20, h=4, l=5, m=0, so 123 / 31 gives month 3 and 123 % 31 +
            // 1 gives day 31.
            int a = year % 19;
            int b = year / 100;
            int c = year % 100;
            int d = b / 4;
            int e = b % 4;
            int f = (b + 8) / 25;
            int g = (b - f + 1) / 3;
            int h = (19 * a + b - d - g + 15) % 30;
            int i = c / 4;
            int k = c % 4;
            int l = (32 + 2 * e + 2 * i - h - k) % 7;
            int m = (a + 11 * h + 22 * l) / 451;
            int month = (h + l - 7 * m + 114) / 31;
            int day = ((h + l - 7 * m + 114) % 31) + 1;
            return new DateTime(year, month, day);
        }

        /// <summary>"Příliš žluťoučký" becomes "Prilis zlutoucky".</summary>
        public static string RemoveDiacritics(string text)
        {
            // FormD splits accented letters into a base letter and combining marks, and the loop
            // drops the marks. FormC then recomposes the rest; characters with no canonical
            // decomposition stay as they are.
            string normalized = text.Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder(normalized.Length);
            foreach (char ch in normalized)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark)
                {
                    sb.Append(ch);
                }
            }
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// True when format is a valid composite format string whose placeholders all lie in
        /// 0..count-1 ("{0} {1}" with count 2).
        /// </summary>
        public static bool CheckFormattingExpression(string format, int count)
        {
            int i = 0;
            while (i < format.Length)
            {
                char ch = format[i];
                if (ch == '{')
                {
                    // "{{" is an escaped literal brace, not a placeholder.
                    if (i + 1 < format.Length && format[i + 1] == '{')
                    {
                        i += 2;
                        continue;
                    }
                    // The item runs to the first '}'. Text before ',' or ':' must be digits only,
                    // because NumberStyles.None rejects signs and spaces, so "{}", "{ 0}" and
                    // "{-1}" all fail.
                    int end = format.IndexOf('}', i);
                    if (end < 0)
                    {
                        return false;
                    }
                    string item = format.Substring(i + 1, end - i - 1);
                    int sep = item.IndexOfAny(new char[] { ',', ':' });
                    int index;
                    if (!int.TryParse(sep < 0 ? item : item.Substring(0, sep), NumberStyles.None, CultureInfo.InvariantCulture, out index)
                        || index >= count)
                    {
                        return false;
                    }
                    i = end + 1;
                }
                else if (ch == '}')
                {
                    // A lone '}' is invalid; only the escaped pair "}}" is allowed outside an
                    // item.
                    if (i + 1 < format.Length && format[i + 1] == '}')
                    {
                        i += 2;
                        continue;
                    }
                    return false;
                }
                else
                {
                    i++;
                }
            }
            return true;
        }
    }
}
