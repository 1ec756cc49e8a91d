/*
 * Represents keywords as enum values that pack a three-bit type and an identifier into one
 * integer, and converts them to and from text. Keywords.ExpandKeyword splits a value into these
 * two parts. Keyword keeps the split parts in step with its KeyWord and parses text through
 * String2Keyword. Text uses dots where enum names use underscores.
 */
using System.Collections.Generic;
using System;

namespace ZaldeDex.Sources.FileList
{
    
    public class Keyword
    {
        KeywordEnum keyword;

        KeywordType type;
        KeywordIdentifier identifier;

        public KeywordType Type { get { return type; } }
        public KeywordIdentifier Identifier { get { return identifier; } }

        public Keyword(KeywordEnum keywordEnum)
        {
            KeyWord = keywordEnum;
        }

        /// <summary>
        /// Setting KeyWord recomputes Type and Identifier at once, so the three never disagree.
        /// </summary>
        public KeywordEnum KeyWord { get { return keyword; } set 
            { 
                keyword = value;
                Keywords.ExpandKeyword(keyword, out identifier, out type);
            } }

        public static Keyword Parse(string keywordString)
        {
            return Keywords.String2Keyword(keywordString);
        }

        public override string ToString()
        {
            return keyword.ToString().Replace('_', '.');
        }
    }

    
    public class Keywords
    {
        internal const int kTBitOffset = 3; // идентификатор идёт после 3 бит типа.
        internal const int kTBitMask = 0x07; // маска идентификации каждого типа - 3 бита (7 = 07)

        /// <summary>
        /// Scans every KeywordEnum value and keeps the identifier of each one whose type bits
        /// match, in the order Enum.GetValues returns them.
        /// </summary>
        public static LinkedList<KeywordIdentifier> GetIdentifiersByType(KeywordType type)
        {
            LinkedList<KeywordIdentifier> kIList = new LinkedList<KeywordIdentifier>();
            foreach (KeywordEnum keyword in Enum.GetValues(typeof(KeywordEnum)))
            {
                KeywordIdentifier kI;
                KeywordType kT;
                ExpandKeyword(keyword, out kI, out kT);
                if (kT == type)
                    kIList.AddLast(kI);
            }
            return kIList;
        }

        public static Keyword String2Keyword(string str)
        {
            // Dots in text become underscores, e.g. A.B is looked up as A_B; a null string throws
            // here.
            str = str.Replace('.', '_');

            KeywordEnum keyEnum;

            // Unknown text maps to enum value 0 instead of failing. This TryParse overload is case
            // sensitive and also accepts numeric strings.
            int keyEnumVal = Enum.TryParse<KeywordEnum>(str, out keyEnum) ? (int)keyEnum : 0;
            keyEnum = (KeywordEnum)keyEnumVal;

            return new Keyword(keyEnum);
        }

        public static string Keyword2String(KeywordEnum keyword)
        {
            return keyword.ToString().Replace('_', '.');
        }

        public static void ExpandKeyword(KeywordEnum keyword, out KeywordIdentifier kI, out KeywordType kT)
        {
            // The low three bits are the type and the rest is the identifier; e.g. raw value 26
            // gives type 26 & 7 = 2 and identifier 26 >> 3 = 3.
            kT = (KeywordType)((uint)keyword & kTBitMask);
            kI = (KeywordIdentifier)((uint)keyword >> kTBitOffset);
        }
    }
}
