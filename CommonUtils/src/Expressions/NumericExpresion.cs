/*
 * Turns an expression string into a token list ending in an End token, then into a Node tree by
 * recursive descent, one method per precedence level. Parse stores the tree in m_Root, and
 * EvaluateExpression walks it, so Parse must succeed first. Constants are built while parsing,
 * while symbol values are fetched through OnGetSymbolValue only at evaluation time, so one parsed
 * tree can be evaluated again as symbol values change. Every failure goes through OnError, which
 * keeps only the first error, and makes the failing method return false or null up the call chain.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CommonUtils.Expressions.Types;

namespace CommonUtils.Expressions
{
    /// <summary>
    /// Parses and evaluates an expression over integers, IPv4 addresses and symbols:
    ///     ||  &amp;&amp;  == != &lt; &gt; &lt;= &gt;=  + -  * / %  unary ! -  ( )
    /// Numbers are decimal or 0x hexadecimal, "10.0.0.1" is an address, symbols are dotted names
    /// with optional indexes ("FakeIp[1].port"); derived classes give their values in
    /// OnGetSymbolValue. Comparisons and logical operators give 1 or 0. An unknown value makes
    /// the result unknown, except where &amp;&amp; / || are decided by the other operand.
    /// </summary>
    public class NumericExpresion
    {
        public enum NumericExpresionError
        {
            UnexpectedEnd,
            UnexpectedCharacter,
            MissingRightBracket,
            InvalidNumber,
            UnknownSymbol,
            TypeMismatch,
            DivisionByZero,
            NotParsed
        }

        private enum Tok { Number, Address, Name, Op, LBracket, RBracket, LIndex, RIndex, Dot, End }

        private class Token
        {
            public Tok Kind;
            public string Text;
            public int Pos;
        }

        /// <summary>
        /// A leaf when Op is null, holding either a constant or a symbol. Otherwise Right is null
        /// for the unary "!" and "neg", and set for binary operators. Pos is the character offset
        /// used in error reports.
        /// </summary>
        private class Node
        {
            public string Op;      // operator, or null for a leaf
            public IType Value;    // constant leaf
            public Symbol Symbol;  // symbol leaf
            public Node Left, Right;
            public int Pos;
        }

        /// <summary>
        /// m_Tokens and m_Index are the parser's input and cursor; m_Root stays null until a Parse
        /// succeeds.
        /// </summary>
        private List<Token> m_Tokens;
        private int m_Index;
        private Node m_Root;

        /// <summary>The first error of the last Parse or EvaluateExpression, if any.</summary>
        public NumericExpresionError? LastError { get; private set; }
        /// <summary>
        /// A character offset into the parsed string; NotParsed reports 0.
        /// </summary>
        public int ErrorPosition { get; private set; }

        public bool Parse(string expression)
        {
            LastError = null;
            // Clearing the old tree first means a failed Parse leaves nothing to evaluate, and
            // EvaluateExpression then reports NotParsed.
            m_Root = null;
            // Null is parsed as an empty string, whose only token is End, so ParsePrimary reports
            // UnexpectedEnd.
            if (!Tokenize(expression ?? ""))
            {
                return false;
            }
            m_Index = 0;
            Node root = ParseBinary(0);
            if (root == null)
            {
                return false;
            }
            // Parsing stops at the first token that can't continue the expression; for example, in
            // "1 2" the "2" is left over and reported as UnexpectedCharacter at offset 2.
            if (Peek.Kind != Tok.End)
            {
                Error(NumericExpresionError.UnexpectedCharacter, Peek.Pos, Peek.Text);
                return false;
            }
            m_Root = root;
            return true;
        }

        /// <summary>Evaluates the parsed expression; false (after OnError) when it cannot.</summary>
        public bool EvaluateExpression(ref IType Value)
        {
            LastError = null;
            if (m_Root == null)
            {
                OnError(NumericExpresionError.NotParsed, 0);
                return false;
            }
            // Value is written only on success and is left untouched when evaluation fails.
            IType result = Evaluate(m_Root);
            if (result == null)
            {
                return false;
            }
            Value = result;
            return true;
        }

        /// <summary>The value of a symbol; the base knows none.</summary>
        protected virtual bool OnGetSymbolValue(Symbol symbol, ref IType Value)
        {
            // Returning false, or true with a null value, makes evaluation fail with
            // UnknownSymbol.
            return false;
        }

        /// <summary>Records the first error and its position.</summary>
        protected virtual void OnError(NumericExpresionError ErrorCode, int position, params object[] Pars)
        {
            // Derived classes see every call, but only the first error per Parse or
            // EvaluateExpression is stored.
            if (LastError == null)
            {
                LastError = ErrorCode;
                ErrorPosition = position;
            }
        }

        private void Error(NumericExpresionError code, int position, params object[] pars)
        {
            OnError(code, position, pars);
        }

        // ---------------------------------------------------------------- lexer

        private static readonly string[] s_Operators = { "||", "&&", "==", "!=", "<=", ">=", "<", ">", "+", "-", "*", "/", "%", "!" };

        private bool Tokenize(string s)
        {
            m_Tokens = new List<Token>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                int start = i;
                if (char.IsDigit(c))
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || (s[i] == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1]))))
                    {
                        i++;
                    }
                    string text = s.Substring(start, i - start);
                    Add(text.IndexOf('.') >= 0 ? Tok.Address : Tok.Number, text, start);
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_'))
                    {
                        i++;
                    }
                    Add(Tok.Name, s.Substring(start, i - start), start);
                }
                else if (c == '(' || c == ')' || c == '[' || c == ']' || c == '.')
                {
                    // A single Dot token is also how symbol parts are separated, e.g.
                    // "FakeIp[1].port".
                    Add(c == '(' ? Tok.LBracket : c == ')' ? Tok.RBracket : c == '[' ? Tok.LIndex : c == ']' ? Tok.RIndex : Tok.Dot, c.ToString(), start);
                    i++;
                }
                else
                {
                    // Two-character operators come first in s_Operators and Array.Find returns the
                    // first match, so "<=" is taken before "<" and "!=" before "!".
                    string op = Array.Find(s_Operators, o => string.CompareOrdinal(s, i, o, 0, o.Length) == 0);
                    if (op == null)
                    {
                        Error(NumericExpresionError.UnexpectedCharacter, i, c);
                        return false;
                    }
                    Add(Tok.Op, op, start);
                    i += op.Length;
                }
            }
            // The End sentinel lets Peek look one token ahead anywhere without a bounds check; the
            // parser never moves past it.
            Add(Tok.End, "", s.Length);
            return true;
        }

        private void Add(Tok kind, string text, int pos)
        {
            m_Tokens.Add(new Token { Kind = kind, Text = text, Pos = pos });
        }

        private Token Peek
        {
            get { return m_Tokens[m_Index]; }
        }

        // ---------------------------------------------------------------- parser

        private static readonly string[][] s_Levels =
        {
            new[] { "||" },
            new[] { "&&" },
            new[] { "==", "!=", "<", ">", "<=", ">=" },
            new[] { "+", "-" },
            new[] { "*", "/", "%" }
        };

        /// <summary>
        /// s_Levels runs from lowest to highest precedence, so each level parses the tighter one
        /// below it and the level past the last parses unary operators. The loop builds
        /// left-associative chains: "1 - 2 - 3" becomes (1 - 2) - 3 = -4, and "1 + 2 * 3" gives 7.
        /// </summary>
        private Node ParseBinary(int level)
        {
            if (level == s_Levels.Length)
            {
                return ParseUnary();
            }
            Node left = ParseBinary(level + 1);
            while (left != null && Peek.Kind == Tok.Op && Array.IndexOf(s_Levels[level], Peek.Text) >= 0)
            {
                Token op = m_Tokens[m_Index++];
                Node right = ParseBinary(level + 1);
                if (right == null)
                {
                    return null;
                }
                left = new Node { Op = op.Text, Left = left, Right = right, Pos = op.Pos };
            }
            return left;
        }

        private Node ParseUnary()
        {
            Token t = Peek;
            // A "-" reaches this point only where an operand is expected, because a binary level
            // consumes "-" only after a left operand. Recursion allows stacking: "--5" is 5 and
            // "!!3" is 1. The node is named "neg" so it differs from binary "-".
            if (t.Kind == Tok.Op && (t.Text == "!" || t.Text == "-"))
            {
                m_Index++;
                Node operand = ParseUnary();
                return operand == null ? null : new Node { Op = t.Text == "!" ? "!" : "neg", Left = operand, Pos = t.Pos };
            }
            return ParsePrimary();
        }

        private Node ParsePrimary()
        {
            Token t = m_Tokens[m_Index];
            switch (t.Kind)
            {
                case Tok.Number:
                    {
                        m_Index++;
                        long value;
                        // Decimal uses NumberStyles.None, so no sign, whitespace or letters are
                        // accepted. "0x" alone leaves an empty string, and values beyond the long
                        // range also fail as InvalidNumber.
                        bool hex = t.Text.StartsWith("0x", StringComparison.OrdinalIgnoreCase);
                        if (!long.TryParse(hex ? t.Text.Substring(2) : t.Text, hex ? NumberStyles.AllowHexSpecifier : NumberStyles.None,
                                           CultureInfo.InvariantCulture, out value))
                        {
                            Error(NumericExpresionError.InvalidNumber, t.Pos, t.Text);
                            return null;
                        }
                        return new Node { Value = new LongType(value), Pos = t.Pos };
                    }
                case Tok.Address:
                    {
                        m_Index++;
                        string[] parts = t.Text.Split('.');
                        int[] octets = new int[4];
                        bool ok = parts.Length == 4;
                        for (int i = 0; ok && i < 4; i++)
                        {
                            ok = int.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out octets[i]) && octets[i] <= 255;
                        }
                        if (!ok)
                        {
                            Error(NumericExpresionError.InvalidNumber, t.Pos, t.Text);
                            return null;
                        }
                        return new Node { Value = new IPv4Type(new IPv4Address(octets[0], octets[1], octets[2], octets[3])), Pos = t.Pos };
                    }
                case Tok.Name:
                    return ParseSymbol();
                case Tok.LBracket:
                    {
                        m_Index++;
                        Node inner = ParseBinary(0);
                        if (inner == null)
                        {
                            return null;
                        }
                        if (Peek.Kind != Tok.RBracket)
                        {
                            Error(NumericExpresionError.MissingRightBracket, Peek.Pos);
                            return null;
                        }
                        m_Index++;
                        return inner;
                    }
                case Tok.End:
                    Error(NumericExpresionError.UnexpectedEnd, t.Pos);
                    return null;
                // Tokens that can't start an operand, such as ")", "]", "." or "*".
                default:
                    Error(NumericExpresionError.UnexpectedCharacter, t.Pos, t.Text);
                    return null;
            }
        }

        /// <summary>
        /// "FakeIp[1].port" yields two subnames: FakeIp with Indexes [1], then port. Names may
        /// carry several indexes, as in "a[1][2]". An index must be a plain decimal int, so
        /// "a[0x1]" and "a[i]" both give InvalidNumber.
        /// </summary>
        private Node ParseSymbol()
        {
            Symbol symbol = new Symbol();
            int pos = Peek.Pos;
            while (true)
            {
                Token name = m_Tokens[m_Index++];
                SymbolName sub = new SymbolName(name.Text);
                while (Peek.Kind == Tok.LIndex)
                {
                    m_Index++;
                    Token number = Peek;
                    int index;
                    if (number.Kind != Tok.Number || !int.TryParse(number.Text, NumberStyles.None, CultureInfo.InvariantCulture, out index))
                    {
                        Error(NumericExpresionError.InvalidNumber, number.Pos, number.Text);
                        return null;
                    }
                    m_Index++;
                    if (Peek.Kind != Tok.RIndex)
                    {
                        Error(NumericExpresionError.MissingRightBracket, Peek.Pos);
                        return null;
                    }
                    m_Index++;
                    sub.Indexes.Add(index);
                }
                symbol.Subnames.Add(sub);
                if (Peek.Kind != Tok.Dot)
                {
                    break;
                }
                m_Index++;
                // A dot must be followed by a name; "a." gives UnexpectedEnd, and "a.1" gives
                // UnexpectedCharacter.
                if (Peek.Kind != Tok.Name)
                {
                    Error(Peek.Kind == Tok.End ? NumericExpresionError.UnexpectedEnd : NumericExpresionError.UnexpectedCharacter, Peek.Pos, Peek.Text);
                    return null;
                }
            }
            return new Node { Symbol = symbol, Pos = pos };
        }

        // ---------------------------------------------------------------- evaluation

        private IType Evaluate(Node node)
        {
            if (node.Op == null)
            {
                if (node.Symbol == null)
                {
                    return node.Value;
                }
                IType value = null;
                // The error names only the first subname of the symbol.
                if (!OnGetSymbolValue(node.Symbol, ref value) || value == null)
                {
                    Error(NumericExpresionError.UnknownSymbol, node.Pos, node.Symbol.Subnames[0].Name);
                    return null;
                }
                return value;
            }

            // Both operands are always evaluated, including for && and ||, so an error on either
            // side fails the whole expression even when the other side would decide it.
            IType left = Evaluate(node.Left);
            if (left == null)
            {
                return null;
            }
            if (node.Right == null)
            {
                return Unary(node, left);
            }
            IType right = Evaluate(node.Right);
            if (right == null)
            {
                return null;
            }

            // decisive is the value that settles the operator: true for ||, false for &&. For
            // example, unknown && 0 gives 0, unknown || 0 gives an UnknownType, and 2 && 3 gives
            // 1.
            if (node.Op == "&&" || node.Op == "||")
            {
                bool? a = Truth(left), b = Truth(right);
                bool decisive = node.Op == "||";
                if (a == decisive || b == decisive)
                {
                    return Bool(decisive);
                }
                if (a == null || b == null)
                {
                    return new UnknownType();
                }
                return Bool(!decisive);
            }
            // Outside && and ||, one unknown operand makes the result unknown.
            if (left is UnknownType || right is UnknownType)
            {
                return new UnknownType();
            }
            // Two addresses can only be compared; any other operator makes Compare return null,
            // which becomes a TypeMismatch. An address mixed with a number falls to the LongType
            // check below and also gives TypeMismatch.
            if (left is IPv4Type && right is IPv4Type)
            {
                IType result = Compare(node.Op, ((IPv4Type)left).Value.CompareTo(((IPv4Type)right).Value));
                if (result == null)
                {
                    Error(NumericExpresionError.TypeMismatch, node.Pos, node.Op);
                }
                return result;
            }
            LongType l = left as LongType, r = right as LongType;
            if (l == null || r == null)
            {
                Error(NumericExpresionError.TypeMismatch, node.Pos, node.Op);
                return null;
            }
            switch (node.Op)
            {
                case "+": return new LongType(l.Value + r.Value);
                case "-": return new LongType(l.Value - r.Value);
                case "*": return new LongType(l.Value * r.Value);
                case "/":
                case "%":
                    // "%" is guarded as well as "/"; both report DivisionByZero.
                    if (r.Value == 0)
                    {
                        Error(NumericExpresionError.DivisionByZero, node.Pos);
                        return null;
                    }
                    // C# integer division truncates toward zero: -7 / 2 is -3, and -7 % 2 is -1.
                    return new LongType(node.Op == "/" ? l.Value / r.Value : l.Value % r.Value);
                default:
                    // Only comparison operators remain here, since + - * / % are handled above.
                    return Compare(node.Op, l.Value.CompareTo(r.Value));
            }
        }

        private IType Unary(Node node, IType operand)
        {
            // An unknown operand stays unknown for both "!" and "neg"; an address gives
            // TypeMismatch.
            if (operand is UnknownType)
            {
                return operand;
            }
            LongType l = operand as LongType;
            if (l == null)
            {
                Error(NumericExpresionError.TypeMismatch, node.Pos, node.Op);
                return null;
            }
            return node.Op == "!" ? Bool(l.Value == 0) : new LongType(-l.Value);
        }

        /// <summary>
        /// Returns null for operators that aren't comparisons, which lets the address branch detect
        /// unsupported operators.
        /// </summary>
        private static IType Compare(string op, int cmp)
        {
            switch (op)
            {
                case "==": return Bool(cmp == 0);
                case "!=": return Bool(cmp != 0);
                case "<": return Bool(cmp < 0);
                case ">": return Bool(cmp > 0);
                case "<=": return Bool(cmp <= 0);
                case ">=": return Bool(cmp >= 0);
                default: return null;
            }
        }

        private static bool? Truth(IType value)
        {
            LongType l = value as LongType;
            if (l != null)
            {
                return l.Value != 0;
            }
            // Addresses count as true; UnknownType, or any other non-number value, has no truth
            // value.
            return value is IPv4Type ? (bool?)true : null;
        }

        /// <summary>
        /// Comparisons and logical operators produce LongType 1 or 0, so their results can feed
        /// arithmetic.
        /// </summary>
        private static LongType Bool(bool value)
        {
            return new LongType(value ? 1 : 0);
        }
    }
}
