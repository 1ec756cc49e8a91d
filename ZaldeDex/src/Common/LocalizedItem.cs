/*
 * Pairs a value string with localized display text for selectable list items.
 */
using System;

namespace ZaldeDex.Common
{
    public class LocalizedItem
    {
        public String Text { get; set; }
        public String Value { get; set; }
    }
}
