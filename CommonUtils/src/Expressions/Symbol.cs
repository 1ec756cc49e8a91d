using System;
using System.Collections.Generic;

namespace CommonUtils.Expressions
{
    /// <summary>One part of a dotted symbol with its indexes: "addr[1]" has Name "addr", Indexes {1}.</summary>
    public class SymbolName
    {
        public string Name;
        public List<int> Indexes = new List<int>();

        public SymbolName(string name)
        {
            Name = name;
        }
    }

    /// <summary>A symbol of an expression, such as "FakeIp[1].port".</summary>
    public class Symbol
    {
        public List<SymbolName> Subnames = new List<SymbolName>();
    }
}
