/*
 * Finds the first semicolon-separated entry of a state string that starts with the given name and
 * returns the trimmed second comma field of that entry. Null or empty input, no match, or a
 * matching entry without a comma all give null.
 */
using System;


namespace ZaldeDex.Sessions
{
    public class Helper
    {
        public static String GetErrorEnumString(String resurceName, String pStateInfo)
        {
            if (String.IsNullOrEmpty(resurceName) || String.IsNullOrEmpty(pStateInfo))
                return null;

            String[] parts = pStateInfo.Split(';');
            foreach (String apart in parts)
            {
                // Example: for "A, 3);B, 4)" and name "B", the entry becomes "B, 4" and the method
                // returns "4".
                String s1 = apart.Replace(")", "").Trim();
                if (s1.StartsWith(resurceName))
                {
                    String[] _parts = s1.Split(',');
                    if (_parts.Length > 1)
                        return _parts[1].Trim();
                    else
                        break;
                }
            }
            return null;
        }
    }
}
