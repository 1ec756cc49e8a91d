/*
 * Interprets scripts stored as trees of DbXmlNode and evaluates the expression language used in
 * their attributes. A task walks one function's statement list and dispatches each node either to
 * a command class created by reflection or to another script function, which it runs as a child
 * task. ReadOperand splits expressions into tokens and ParseExpression evaluates them with an
 * operator stack and a value stack. Both share the cursor m_Text and m_Pos, so nested parses for
 * '[...]' and '{...}' continue in the same text. A command that does not finish during Execute
 * suspends the loop, and its later CommandDone call resumes ProcessNextCmd. ProcessCode saves the
 * current position on m_Stack to enter a nested block, and the position is restored when that
 * block runs out; errors end up at the root task's completion callback as null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Reflection;
using System.Globalization;
using CommonUtils;
using System.Windows.Documents;

namespace Wrapper
{
    /// <summary>
    /// One running function instance with its own variables and statement cursor. A root task has
    /// no parent and ends the script when done; a child task reports back to m_ParentTask.
    /// </summary>
    public class DbXmlTask : DbAccessor
    {
        /// <summary>
        /// Ein Wert (bzw. Struktur/Array mit Index) während der Auswertung einer Expression
        /// </summary>
        private class ExpObj
        {
            /// <summary>
            /// m_Val holds a finished value, or, while m_Index is set, the struct or array that
            /// m_Index selects from. m_Index is a member name (String) or an index (decimal), and
            /// GetVal resolves it only when the value is needed. This lets the last step of a parse
            /// still serve as an assignment target in SetExpression.
            /// </summary>
            public Object m_Val;
            public Object m_Index;
        }

        /// <summary>
        /// Gemerkte Position in einer Anweisungsliste
        /// </summary>
        private class CodeItem
        {
            /// <summary>
            /// Saved return point for ProcessCode: the list that was running and the index of its
            /// next node. ProcessNextCmd restores it when the nested list runs out.
            /// </summary>
            public int m_ActPos;
            public List<DbXmlNode> m_Nodes;

            public CodeItem(int act_pos, List<DbXmlNode> nodes)
            {
                m_ActPos = act_pos;
                m_Nodes = nodes;
            }
        }

        /// <summary>
        /// Text under parse and the cursor into it. ParseExpression resets both only when it is
        /// given a string. Calls with null continue at m_Pos, and this is how index and list
        /// contents are parsed inside the enclosing expression.
        /// </summary>
        public String m_Text;
        public int m_Pos;

        /// <summary>
        /// Alle in diesem Task existierende Variablen
        /// </summary>
        private Dictionary<String, Object> m_Vars;

        /// <summary>
        /// Die ausgeführte Funktion
        /// </summary>
        private DbXmlFunction m_Func;

        /// <summary>
        /// Funktion die nach Ende der Funktion aufgerufen wird
        /// </summary>
        private DbXmlTaskDone m_TaskDone;

        /// <summary>
        /// Der Task der führendt war
        /// </summary>
        private DbXmlTask m_ParentTask;

        /// <summary>
        /// Stack zur Verwaltung
        /// </summary>
        private Stack<CodeItem> m_Stack;
        
        /// <summary>
        /// Aktuelle Position
        /// </summary>
        private int m_ActPos;

        /// <summary>
        /// Die Funktionsanweisungen
        /// </summary>
        private List<DbXmlNode> m_Nodes;

        /// <summary>
        /// Anzahl der bisher abgearbeiteten Anweisungen
        /// </summary>
        public int m_CommandsCount;

        /// <summary>
        /// When set, each command and function call dispatched by ProcessNextCmd adds one step
        /// through WrapperMain.AddProgress. Child tasks inherit the flag.
        /// </summary>
        public bool m_AutoProgress;

        /// <summary>
        /// Wann ist diese Task fertig abgearbeitet
        /// </summary>
        public bool m_Finished;

        /// <summary>
        /// True while the parent is still inside its synchronous call to this child's Run. On
        /// completion it selects the path back: while still set, the parent's own loop simply
        /// continues. Once cleared, meaning the child was suspended and resumed later, completion
        /// calls the parent's CommandDone to restart it.
        /// </summary>
        public bool m_InParent;

        /// <summary>
        /// Ausgabe über Fortschritt auf Logger
        /// </summary>
        public bool m_Debug;

        /// <summary>
        /// Indentation prefix for debug output. ProcessCode and child tasks extend it by
        /// DbXmlExecutor.m_TabString, and leaving a nested list removes m_TabSize characters again.
        /// </summary>
        private String m_DebugLevel;

        public int m_LastProgress;

        /// <summary>
        /// FormatExpressions
        /// </summary>
        /// <param name="orig"></param>
        /// <returns></returns>
        public String FormatExpressions(String orig)
        {
            // Same as the two-argument form, without escaping string variables.
            return FormatExpressions(orig, false);
        }

        /// <summary>
        /// FormatExpressions
        /// </summary>
        /// <param name="orig"></param>
        /// <param name="escape"></param>
        /// <returns></returns>
        public String FormatExpressions(String orig, Boolean escape)
        {
            // Copies orig and replaces each Exp(...) or Col(...) with the value of the enclosed
            // expression. The content ends at the ')' that balances the opening one, so
            // Exp(a*(b+1)) evaluates a*(b+1). Exp inserts the value through FormatObject, which
            // quotes strings; Col inserts its plain ToString text. With x holding the string ab,
            // v=Exp(x) becomes v='ab' and v=Col(x) becomes v=ab. A null input gives null.
            StringBuilder s = new StringBuilder();
            StringBuilder exp = new StringBuilder();

            if (orig == null)
                return null;
            for (int i = 0; i < orig.Length; i++)
            {
                // IndexOf with a count of 4 only matches a prefix that starts exactly at i. The i
                // + 4 < Length test requires at least one character after the opening parenthesis,
                // so a prefix at the very end is copied as plain text.
                if ((i + 4) < orig.Length && (orig.IndexOf("Exp(", i, 4) >= 0 || orig.IndexOf("Col(", i, 4) >= 0))
                {
                    Boolean col = orig.IndexOf("Col(", i, 4) >= 0;
                    int ob = 0;
                    // Skips the four-character prefix. ob counts parentheses opened inside the
                    // expression, so an inner ')' does not end it.
                    i += 4;
                    exp.Length = 0;
                    for (; i < orig.Length; i++)
                    {
                        if (orig[i] == ')')
                        {
                            if (ob == 0)
                                break;
                            ob--;
                        }
                        else if (orig[i] == '(')
                            ob++;
                        exp.Append(orig[i]);
                    }
                    // The inner loop stops on the balancing ')' with i pointing at it, and the
                    // outer loop's i++ then steps past it. Running off the end means the
                    // parenthesis was never closed.
                    if (i >= orig.Length)
                        DbXmlExc.Throw(this, "Bad expression format '{0}'", orig);
                    // GetExpression with a string resets m_Text and m_Pos and clears m_Text
                    // afterwards, so each embedded expression is parsed on its own.
                    Object obj = GetExpression(exp.ToString(), escape);
                    if (col)
                        s.Append(obj);
                    else
                        s.Append(FormatObject(obj));
                }
                else
                    s.Append(orig[i]);
            }
            return s.ToString();
        }

        /// <summary>
        /// Überspringt evtl. Leerzeichen
        /// </summary>
        private void SkipWhite()
        {
            // Only spaces and tabs count as blanks. Other whitespace, such as a newline, makes
            // ReadOperand throw an unexpected-character error.
            while (m_Text.Length > m_Pos && (m_Text[m_Pos] == ' ' || m_Text[m_Pos] == '\t'))
                m_Pos++;
        }

        /// <summary>
        /// Get operand priority
        /// </summary>
        /// <param name="oper"></param>
        /// <returns></returns>
        private int GetPriority(EOperator oper)
        {
            // Binding strength used by the binary branch of ParseExpression. Before a new operator
            // is pushed, stacked operators with equal or higher priority run first, which makes
            // operators of equal level left-associative. Operators not listed here, including
            // LBracket and most prefix operators, get 0 and therefore stop that loop.
            switch (oper)
            {
                case EOperator.Or:
                case EOperator.And:
                case EOperator.Not:
                    return 1;
                case EOperator.Equals:
                case EOperator.NotEquals:
                case EOperator.Greater:
                case EOperator.Less:
                case EOperator.EGreater:
                case EOperator.ELess:
                case EOperator.Has:
                    return 2;
                case EOperator.Plus:
                case EOperator.Minus:
                    return 3;
                case EOperator.Mul:
                case EOperator.Div:
                case EOperator.Mod:
                    return 4;
                case EOperator.Len:
                case EOperator.Empty:
                    return 5;
            }
            return 0;
        }

        /// <summary>
        /// Je nachdem wird untereinander weiter ausgewertet (Operatoren die nur Rechts stehen)
        /// </summary>
        /// <param name="oper"></param>
        /// <returns></returns>
        private Boolean IsUnary(EOperator oper)
        {
            // Prefix operators that take one operand. Execute pops only one value for these, and
            // ParseExpression accepts them only where an operand is expected. The tokenizer never
            // returns UnaryMinus; ParseExpression turns Minus into it when no value comes before
            // it.
            switch (oper)
            {
                case EOperator.UnaryMinus:
                case EOperator.Not:
                case EOperator.Len:
                case EOperator.Empty:
                case EOperator.Decimal:
                case EOperator.Secured:
                case EOperator.String:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Liefert den Operator eines einzelnen Zeichens (Rechenoperatoren und Klammern)
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private EOperator GetCharOperator(char c)
        {
            // Any other character maps to End, although ReadOperand only calls this for the seven
            // characters listed here.
            switch (c)
            {
                case '+':
                    return EOperator.Plus;
                case '-':
                    return EOperator.Minus;
                case '*':
                    return EOperator.Mul;
                case '/':
                    return EOperator.Div;
                case '%':
                    return EOperator.Mod;
                case '(':
                    return EOperator.LBracket;
                case ')':
                    return EOperator.RBracket;
            }
            return EOperator.End;
        }

        /// <summary>
        /// Ließt einen Operanden
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="name"></param>
        /// <param name="escape"></param>
        /// <returns></returns>
        private EOperator ReadOperand(out ExpObj obj, out String name, Boolean escape)
        {
            // Reads one token at m_Pos and returns its kind. ret stays End until something has
            // been read. A character that cannot extend the current token sets done without being
            // consumed, so the next call sees it. obj returns literals, variable values and
            // evaluated indexes, and name returns the text for error messages or the member after
            // '.'. At the end of the text, or at ',', ']' or '}' before anything is read, End
            // comes back, and this lets nested parses stop at these delimiters.
            EOperator ret = EOperator.End;
            Boolean done = false;
            char c;
            StringBuilder str = new StringBuilder();

            obj = null;
            name = null;
            do
            {

                if (m_Text.Length <= m_Pos)
                    break;

                c = m_Text[m_Pos];
                switch (c)
                {

                    /* ************ Leerzeichen ***************** */

                    case ' ':
                    case '\t':
                        // Blanks before a token are skipped. A blank after a started token ends
                        // it: for a b the first call yields a, and the next call skips the blank
                        // and reads b.
                        if (ret == EOperator.End)
                            m_Pos++;
                        else
                            done = true;
                        break;

                    /* ******* Unäre und binäre Operatoren, Klammern ********** */

                    case '+':
                    case '-':
                    case '*':
                    case '/':
                    case '%':
                    case '(':
                    case ')':
                        // These characters form a token on their own. If a token has already
                        // started, they end it and stay unread.
                        if (ret == EOperator.End)
                        {
                            m_Pos++;
                            ret = GetCharOperator(c);
                        }
                        done = true;
                        break;

                    /* ********************* Binäre Operatoren **************** */

                    case '<':
                        // '<' and '>' do not set done, so the loop looks at the next character to
                        // form '<>', '<=' or '>='. Any other next character ends the token there.
                        if (ret == EOperator.End)
                        {
                            m_Pos++;
                            ret = EOperator.Less;
                            break;
                        }
                        else
                            done = true;
                        break;

                    case '>':
                        if (ret == EOperator.End)
                        {
                            m_Pos++;
                            ret = EOperator.Greater;
                            break;
                        }
                        else if (ret == EOperator.Less)
                        {
                            // '<' followed by '>' is NotEquals, so a <> b tests for inequality.
                            m_Pos++;
                            ret = EOperator.NotEquals;
                            done = true;
                            break;
                        }
                        else
                            done = true;
                        break;

                    case '=':
                        // '=' alone is Equals, and after '>' or '<' it completes '>=' or '<='.
                        // After anything else, such as an identifier, it ends that token and the
                        // next call reads it.
                        if (ret == EOperator.End)
                        {
                            m_Pos++;
                            ret = EOperator.Equals;
                            done = true;
                            break;
                        }
                        else if (ret == EOperator.Greater)
                        {
                            m_Pos++;
                            ret = EOperator.EGreater;
                            done = true;
                            break;
                        }
                        else if (ret == EOperator.Less)
                        {
                            m_Pos++;
                            ret = EOperator.ELess;
                            done = true;
                            break;
                        }
                        else
                            done = true;
                        break;

                    // Delimiters of an enclosing list or index are never consumed here.
                    // GetExpression(null) inside '[' or '{' therefore returns at them, and the
                    // caller checks and consumes them.
                    case ',':
                    case ']':
                    case '}':
                        done = true;
                        break;

                    /* ********** String ********** */

                    case '\'':
                        // Quoted string literal. A backslash takes the following character
                        // literally, so 'it\'s' gives it's. A missing closing quote throws.
                        if (ret == EOperator.End)
                        {
                            ret = EOperator.Object;
                            m_Pos++;
                            Boolean end = false;
                            while (m_Text.Length > m_Pos)
                            {
                                c = m_Text[m_Pos];
                                if (c == '\\' && m_Text.Length > (m_Pos + 1))
                                {
                                    m_Pos++;
                                    c = m_Text[m_Pos];
                                }
                                else if (c == '\'')
                                {
                                    end = true;
                                    m_Pos++;
                                    break;
                                }
                                str.Append(c);
                                m_Pos++;
                            }
                            if (!end)
                                DbXmlExc.Throw(this, "Expecting end of string.");
                            obj = new ExpObj();
                            obj.m_Val = str.ToString();
                            name = "'" + obj.m_Val + "'";
                        }
                        done = true;
                        break;

                    /* ************************* . ********************* */

                    case '.':
                        // Struct member access. The name after '.', with blanks allowed in
                        // between, is returned in name, and ParseExpression pairs it with the
                        // value already on the stack.
                        if (ret == EOperator.End)
                        {
                            ret = EOperator.Struct;
                            m_Pos++;
                            SkipWhite();
                            while (m_Text.Length > m_Pos && (Char.IsLetterOrDigit(m_Text[m_Pos]) || m_Text[m_Pos] == '_'))
                            {
                                str.Append(m_Text[m_Pos]);
                                m_Pos++;
                            }
                            if (str.Length == 0)
                                DbXmlExc.Throw(this, "Expecting symbol after struct operator.");
                            name = str.ToString();
                        }
                        done = true;
                        break;

                    /* ************ # ********** */

                    case '#':
                        // Literal of the form #x...#. The character after '#' selects the kind,
                        // and the text up to the next '#' is its content; there is no escape for
                        // '#'.
                        if (ret == EOperator.End)
                        {
                            ret = EOperator.Object;
                            m_Pos++;
                            if (m_Text.Length <= m_Pos)
                                DbXmlExc.Throw(this, "Expecting character");
                            char type = m_Text[m_Pos];
                            m_Pos++;
                            while (m_Text.Length > m_Pos && m_Text[m_Pos] != '#')
                            {
                                str.Append(m_Text[m_Pos]);
                                m_Pos++;
                            }
                            if (m_Text.Length <= m_Pos)
                                DbXmlExc.Throw(this, "Expecting '#'");
                            else
                                m_Pos++;

                            String s = str.ToString();

                            obj = new ExpObj();
                            switch (type)
                            {
                                /* ************ Datum date **************** */

                                case 'd':
                                    // Dates are parsed with French culture rules, so the day comes
                                    // before the month. NoCurrentDateDefault gives a time-only
                                    // value the date 1/1/0001 instead of today.
                                    IFormatProvider culture = new CultureInfo("fr-FR", true);
                                    try
                                    {
                                        obj.m_Val = DateTime.Parse(str.ToString(), culture, DateTimeStyles.NoCurrentDateDefault);
                                    }
                                    catch (SystemException s_exp)
                                    {
                                        DbXmlExc.Throw(this, s_exp.Message);
                                    }
                                    name = "#d" + s + "#";
                                    break;

                                /* ************ Byte array ************ */

                                case 'b':
                                    // Hex bytes with two digits each: #b0AFF# gives the bytes 0x0A
                                    // and 0xFF. An odd digit count or a non-hex pair throws. No
                                    // name is set for this kind.
                                    if (s.Length % 2 != 0)
                                        DbXmlExc.Throw(this, "Bad byte array length");
                                    Byte[] arr = new Byte[s.Length / 2];
                                    for (int j = 0; j < s.Length / 2; j++)
                                    {
                                        try
                                        {
                                            arr[j] = Byte.Parse(s.Substring(j * 2, 2), NumberStyles.AllowHexSpecifier);
                                        }
                                        catch (SystemException ex)
                                        {
                                            DbXmlExc.Throw(this, ex.Message);
                                        }
                                    }
                                    obj.m_Val = arr;
                                    break;

                                /* *********** National *********** */

                                case 'n':
                                    // In debug mode a missing national text only produces a
                                    // warning; the value still comes from National.GetText.
                                    if (m_Debug && !National.TextExists(s))
                                        OutputText(WrapperOutputType.Warning, String.Format("National text '{0}' does not exist", s));
                                    obj.m_Val = National.GetText(s);
                                    name = "#n" + s + "#";
                                    break;

                                /* *********** ??? ********** */
                                default:
                                    DbXmlExc.Throw(this, "Unknown initializer '#{0}'", type);
                                    break;
                            }
                        }
                        done = true;
                        break;

                    /* ********** [] Array Operator ********* */

                    case '[':
                        // Array index. The content of the brackets is parsed in place by
                        // GetExpression(null), which stops at ']', and variables inside it are
                        // read without escaping. The index must evaluate to decimal.
                        // ParseExpression later moves it into m_Index and supplies the array being
                        // indexed.
                        if (ret == EOperator.End)
                        {
                            ret = EOperator.Array;
                            m_Pos++;
                            obj = new ExpObj();
                            obj.m_Val = GetExpression(null);
                            if (!(obj.m_Val is decimal))
                                DbXmlExc.Throw(this, "Index in array[] cannot be '{0}' but 'decimal'", obj.m_Val.GetType());
                            name = "";
                            if (m_Text.Length <= m_Pos || m_Text[m_Pos] != ']')
                                DbXmlExc.Throw(this, "Expecting ']'");
                            m_Pos++;
                        }
                        done = true;
                        break;

                    /* ********* Objekt Konstante ********* */

                    case '{':
                        // Array literal: comma-separated expressions are collected into a new
                        // DbXmlArray, so {1, 'a'} has two elements. Each element is a full
                        // expression parsed in place. An empty {} throws, because the first nested
                        // parse finds no expression.
                        if (ret == EOperator.End)
                        {
                            ret = EOperator.Object;
                            DbXmlArray arr = new DbXmlArray();
                            m_Pos++;
                            for (; ; )
                            {
                                Object o = GetExpression(null);
                                arr.Add(o);
                                if (m_Text.Length <= m_Pos)
                                    DbXmlExc.Throw(this, "Expecting '}' or ','");
                                if (m_Text[m_Pos] == ',')
                                    m_Pos++;
                                else if (m_Text[m_Pos] == '}')
                                {
                                    m_Pos++;
                                    break;
                                }
                                else
                                    DbXmlExc.Throw(this, "Expecting '}' or ','");
                            }
                            name = "";
                            obj = new ExpObj();
                            obj.m_Val = arr;
                        }
                        done = true;
                        break;

                    /* ********** Alle anderen Symbole ********** */

                    default:
                        // Letters, digits and '_' build a word while the token is Object or has
                        // not started yet. After an operator such as '<' they end the token. Any
                        // other character is an error.
                        if (Char.IsLetterOrDigit(c) || c == '_')
                        {
                            if (ret == EOperator.End || ret == EOperator.Object)
                            {
                                ret = EOperator.Object;
                                str.Append(c);
                                m_Pos++;
                            }
                            else
                                done = true;
                        }
                        else
                            DbXmlExc.Throw(this, "Unexpected character '{0}'", c);
                        break;
                }
            } while (!done);

            // A word was read but no value has been set yet, so it must be a number, a keyword or
            // a variable.
            if (ret == EOperator.Object && obj == null)
            {
                obj = new ExpObj();
                name = str.ToString();

                // A leading digit means a number. The word cannot contain '.', because that
                // character starts a struct access, so only whole numbers can be written. A 0x
                // prefix is read as Int32 hex, so 0x1F gives 31 and 0xFFFFFFFF gives -1. A hex
                // word needs at least two digits after 0x; shorter ones go to Decimal.Parse and
                // are rejected.
                if (Char.IsDigit(name[0]))
                {
                    /* ********** Decimal-Number ********** */
                    Decimal num = 0;
                    if (name.Length > 3 && name.StartsWith("0x"))
                    {
                        try
                        {
                            num = (Decimal)Int32.Parse(name.Substring(2, name.Length - 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                        }
                        catch
                        {
                            DbXmlExc.Throw(this, "Bad hex number format '{0}'", name);
                        }
                        obj.m_Val = num;
                    }
                    else
                    {
                        try
                        {
                            num = Decimal.Parse(name);
                        }
                        catch
                        {
                            DbXmlExc.Throw(this, "Bad number format '{0}'", name);
                        }
                        obj.m_Val = num;
                    }
                }
                else
                    switch (name)
                    {
                        /* ********** Schlüsselwörter ********** */
                        case "AND":
                            // Keywords turn the token into an operator, and ParseExpression then
                            // ignores obj. Keywords are case-sensitive: only the upper-case words
                            // shown here and lower-case true and false are recognised.
                            ret = EOperator.And;
                            break;
                        case "OR":
                            ret = EOperator.Or;
                            break;
                        case "NOT":
                            ret = EOperator.Not;
                            break;
                        case "LEN":
                            ret = EOperator.Len;
                            break;
                        case "EMPTY":
                            ret = EOperator.Empty;
                            break;
                        case "HAS":
                            ret = EOperator.Has;
                            break;
                        case "STRING":
                            ret = EOperator.String;
                            break;
                        case "DECIMAL":
                            ret = EOperator.Decimal;
                            break;
                        case "SECURED":
                            ret = EOperator.Secured;
                            break;
                        case "true":
                            obj.m_Val = (Boolean)true;
                            break;
                        case "false":
                            obj.m_Val = (Boolean)false;
                            break;
                        default:
                            // Any other word is looked up strictly as a variable or table, so an
                            // unknown name throws. This is the only place where escape takes
                            // effect.
                            obj.m_Val = GetVar(name, true, escape);
                            break;
                    }
            }
            return ret;
        }

        /// <summary>
        /// Passes when both runtime types are exactly among types; base types and interfaces do not
        /// match. Otherwise it throws, naming op and both types. Mixed types pass if both are
        /// listed, such as decimal + string. With no types given, as for '=', it always throws.
        /// </summary>
        private void CheckType(String op, Object val1, Object val2, params Type[] types)
        {
            Boolean val1_in = false;
            Boolean val2_in = false;
            StringBuilder str;
            foreach (Type t in types)
            {
                if (!val1_in && t == val1.GetType())
                {
                    val1_in = true;
                    if (val2_in)
                        break;
                }
                if (!val2_in && t == val2.GetType())
                {
                    val2_in = true;
                    if (val1_in)
                        break;
                }
            }
            if (val1_in & val2_in)
                return;
            str = new StringBuilder();
            str.Append("Cannot perform '");
            str.Append(op);
            str.Append("' on '");
            str.Append(val1.GetType());
            str.Append("' and '");
            str.Append(val2.GetType());
            str.Append('\'');
            DbXmlExc.Throw(this, str.ToString());
        }

        /// <summary>
        /// Resolves a pending member or index: a String m_Index reads that struct member, and a
        /// decimal m_Index reads that array element. A DbXmlExc from the container is raised again
        /// for this task. Without an index, m_Val is returned unchanged.
        /// </summary>
        private Object GetVal(ExpObj obj)
        {
            if (obj.m_Index != null)
            {
                if (obj.m_Index is String)
                {
                    IDbXmlStruct s = obj.m_Val as IDbXmlStruct;
                    if (s == null)
                        DbXmlExc.Throw(this, "Could not perform struct operation on '{0}'", obj.m_Val.GetType());
                    try
                    {
                        return s.Get((String)obj.m_Index);
                    }
                    catch (DbXmlExc e)
                    {
                        DbXmlExc.Throw(this, e.Message);
                    }
                }
                else if (obj.m_Index is decimal)
                {
                    IDbXmlArray a = obj.m_Val as IDbXmlArray;
                    if (a == null)
                        DbXmlExc.Throw(this, "Could not perform array[] operation on '{0}'", obj.m_Val.GetType());
                    try
                    {
                        return a.Get((decimal)obj.m_Index);
                    }
                    catch (DbXmlExc e)
                    {
                        DbXmlExc.Throw(this, e.Message);
                    }
                }
                else
                    DbXmlExc.Throw(this, "Internal error: ExpObj.m_Index is not string or decimal");
            }
            return obj.m_Val;
        }

        /// <summary>
        /// Pops the next value. An empty stack or a null value is treated as broken parser state; a
        /// variable whose stored value is null also ends up here.
        /// </summary>
        private ExpObj GetExpObj(Stack<ExpObj> stack)
        {
            if (stack.Count <= 0)
                DbXmlExc.Throw(this, "Internal error: Stack is empty");
            ExpObj ret = stack.Pop();
            if (ret.m_Val == null)
                DbXmlExc.Throw(this, "Internal error: Value is null");
            return ret;
        }

        /// <summary>
        /// Pops and resolves in one step, for places that need a plain value.
        /// </summary>
        private Object GetVal(Stack<ExpObj> stack)
        {
            ExpObj obj = GetExpObj(stack);
            return GetVal(obj);
        }

        /// <summary>
        /// Applies one operator to the value stack. The right operand is popped first into val1 and
        /// the left into val2, so results are built as val2 op val1: for 8 - 3, val2 is 8 and val1
        /// is 3, giving 5. The result is pushed as a new value with no index.
        /// </summary>
        private void Execute(Stack<ExpObj> stack, EOperator oper)
        {
            Object val1 = null;
            Object val2 = null;
            ExpObj result = new ExpObj();

            val1 = GetVal(stack);

            if (!IsUnary(oper))
                val2 = GetVal(stack);

            switch (oper)
            {
                // Values of different types fail through CheckType, so 1 = '1' throws instead of
                // giving false. Values of the same type are compared with Equals.
                case EOperator.Equals:
                    if (val1.GetType() != val2.GetType())
                        CheckType("=", val1, val2);
                    result.m_Val = val1.Equals(val2);
                    break;

                case EOperator.NotEquals:
                    if (val1.GetType() != val2.GetType())
                        CheckType("=", val1, val2);
                    result.m_Val = !(val1.Equals(val2));
                    break;

                case EOperator.Plus:
                    CheckType("+", val1, val2, typeof(Decimal), typeof(String));
                    // If either side is a string, both are joined in left-to-right order, so 'n' +
                    // 5 gives n5. Two decimals are added.
                    if (val1.GetType() == typeof(String) || val2.GetType() == typeof(String))
                        result.m_Val = val2.ToString() + val1.ToString();
                    else
                        result.m_Val = (Decimal)val2 + (Decimal)val1;
                    break;

                case EOperator.Minus:
                    CheckType("-", val1, val2, typeof(Decimal));
                    result.m_Val = (Decimal)val2 - (Decimal)val1;
                    break;

                case EOperator.Mul:
                    CheckType("*", val1, val2, typeof(Decimal));
                    result.m_Val = (Decimal)val2 * (Decimal)val1;
                    break;

                case EOperator.Div:
                    CheckType("/", val1, val2, typeof(Decimal));
                    result.m_Val = (Decimal)val2 / (Decimal)val1;
                    break;

                case EOperator.Mod:
                    CheckType("%", val1, val2, typeof(Decimal));
                    result.m_Val = (Decimal)val2 % (Decimal)val1;
                    break;

                // Both sides have already been evaluated, so AND and OR do not short-circuit, and
                // both sides must be Boolean.
                case EOperator.And:
                    CheckType("AND", val1, val2, typeof(Boolean));
                    result.m_Val = (Boolean)val2 && (Boolean)val1;
                    break;

                case EOperator.Or:
                    CheckType("OR", val1, val2, typeof(Boolean));
                    result.m_Val = (Boolean)val2 || (Boolean)val1;
                    break;

                case EOperator.Greater:
                    CheckType(">", val1, val2, typeof(Decimal));
                    result.m_Val = (Decimal)val2 > (Decimal)val1;
                    break;

                case EOperator.Less:
                    CheckType("<", val1, val2, typeof(Decimal));
                    result.m_Val = (Decimal)val2 < (Decimal)val1;
                    break;

                case EOperator.EGreater:
                    CheckType(">=", val1, val2, typeof(Decimal));
                    result.m_Val = (Decimal)val2 >= (Decimal)val1;
                    break;

                case EOperator.ELess:
                    CheckType("<=", val1, val2, typeof(Decimal));
                    result.m_Val = (Decimal)val2 <= (Decimal)val1;
                    break;

                case EOperator.Len:
                    // LEN of a string is converted to decimal so it can be used in arithmetic. An
                    // array reports its own Length.
                    if (val1 is IDbXmlArray)
                        result.m_Val = ((IDbXmlArray)val1).Length;
                    else if (val1 is String)
                        result.m_Val = (Decimal)((String)val1).Length;
                    else
                        DbXmlExc.Throw(this, "Could not perform LEN on '{0}'", val1.GetType());
                    break;
                case EOperator.Empty:
                    // EMPTY is true for a zero-length string or for an array whose Length equals
                    // 0.
                    if (val1 is IDbXmlArray)
                        result.m_Val = ((IDbXmlArray)val1).Length == 0M;
                    else if (val1 is String)
                        result.m_Val = ((String)val1).Length == 0;
                    else
                        DbXmlExc.Throw(this, "Could not perform EMPTY on '{0}'", val1.GetType());
                    break;

                case EOperator.Has:
                    // HAS asks the struct on the left whether it holds the member named by the
                    // string on the right, as in r HAS 'Name'.
                    Boolean ok = true;
                    if (!(val2 is IDbXmlStruct))
                        ok = false;
                    if (!(val1 is String))
                        ok = false;
                    if (!ok)
                        DbXmlExc.Throw(this, "Could not perform '{0}' HAS '{1}'. There must be 'IDbXmlStruct' on the left and 'string' on the right", val2.GetType(), val1.GetType());
                    result.m_Val = ((IDbXmlStruct)val2).Has(val1.ToString());
                    break;

                case EOperator.Not:
                    if (val1 is Boolean)
                        result.m_Val = !(Boolean)val1;
                    else
                        DbXmlExc.Throw(this, "Could not perform NOT on '{0}'", val1.GetType());
                    break;

                case EOperator.UnaryMinus:
                    if (val1 is Decimal)
                        result.m_Val = -(Decimal)val1;
                    else
                        DbXmlExc.Throw(this, "Could not perform '-' on '{0}'", val1.GetType());
                    break;

                case EOperator.Decimal:
                    // DECIMAL parses a string with Decimal.Parse in the current culture. Any other
                    // type is rejected.
                    if (val1 is String)
                        try
                        {
                            result.m_Val = Decimal.Parse(val1.ToString());
                        }
                        catch
                        {
                            DbXmlExc.Throw(this, "Invalid number format of '{0}'", val1.ToString());
                        }
                    else
                        DbXmlExc.Throw(this, "Could not perform 'DECIMAL' on '{0}'", val1.GetType());
                    break;

                case EOperator.Secured:
                    // SECURED turns a string into a DbSecuredColumn through that type's explicit
                    // conversion.
                    if (val1 is String)
                        result.m_Val = (DbSecuredColumn)val1.ToString();
                    else
                        DbXmlExc.Throw(this, "Could not perform 'SECURED' on '{0}'", val1.GetType());
                    break;

                case EOperator.String:
                    // STRING accepts any value and uses its ToString text.
                    result.m_Val = val1.ToString();
                    break;

                default:
                    DbXmlExc.Throw(this, "Unknown operator '{0}'", oper);
                    break;
            }

            stack.Push(result);
        }

        private ExpObj ParseExpression(String exp)
        {
            // Parses without escaping string variables.
            return ParseExpression(exp, false);
        }

        private void ExecuteUnary(Stack<EOperator> oper_stack, Stack<ExpObj> res_stack)
        {
            // Called after each operand is pushed. It applies all pending prefix operators on top
            // of the operator stack, so NOT a AND b means (NOT a) AND b, and LEN s + 1 means (LEN
            // s) + 1. If the next non-blank character is '.' or '[', they wait, because member
            // access and indexing bind tighter: -r.x negates r.x.
            SkipWhite();
            if (m_Text.Length > m_Pos && (m_Text[m_Pos] == '.' || m_Text[m_Pos] == '['))
                return;
            while (oper_stack.Count > 0 && IsUnary(oper_stack.Peek()))
                Execute(res_stack, oper_stack.Pop());
        }

        private ExpObj ParseExpression(String exp, Boolean escape)
        {
            // Operator-precedence parse. oper_stack holds pending operators and '(' markers, and
            // res_stack holds values. last_bin_op is true after an operand or ')' and allows a
            // binary operator, '.' or '[' to come next. expect_operand requires a value or a
            // prefix operator, and allow_lb and allow_rb control parentheses. With exp null the
            // parse continues in the current m_Text and may stop before a delimiter; otherwise all
            // of the text must be consumed. The ExpObj returned may still carry a pending index.
            Stack<EOperator> oper_stack = new Stack<EOperator>();
            Stack<ExpObj> res_stack = new Stack<ExpObj>();
            ExpObj obj;
            Boolean end = false;
            Boolean last_bin_op = false;
            Boolean expect_operand = true;
            Boolean allow_lb = true;
            Boolean allow_rb = true;
            Boolean first = true;
            String s;

            if (exp != null)
            {
                m_Text = exp;
                m_Pos = 0;
            }

            while (!end)
            {
                EOperator oper = ReadOperand(out obj, out s, escape);
                if (first)
                {
                    // An expression may not be empty or start with ')'.
                    if (oper == EOperator.End || oper == EOperator.RBracket)
                        DbXmlExc.Throw(this, "Expression needed.");
                    first = false;
                }

                switch (oper)
                {
                    case EOperator.End:
                        end = true;
                        break;

                    case EOperator.Object:
                        if (!expect_operand)
                            DbXmlExc.Throw(this, "Unexpected symbol '{0}'", s);
                        last_bin_op = true;
                        expect_operand = false;
                        allow_lb = false;
                        allow_rb = true;
                        res_stack.Push(obj);
                        ExecuteUnary(oper_stack, res_stack);
                        break;

                    case EOperator.LBracket:
                        if (!allow_lb)
                            DbXmlExc.Throw(this, "Unexpeceted character '('");
                        last_bin_op = false;
                        expect_operand = true;
                        allow_lb = true;
                        allow_rb = false;
                        oper_stack.Push(EOperator.LBracket);
                        break;

                    case EOperator.RBracket:
                        if (!allow_rb)
                            DbXmlExc.Throw(this, "Unexpeceted character ')'");
                        last_bin_op = true;
                        expect_operand = false;
                        allow_lb = true;
                        allow_rb = true;
                        while (oper_stack.Count > 0)
                        {
                            if (oper_stack.Peek() == EOperator.LBracket)
                                break;
                            Execute(res_stack, oper_stack.Pop());
                        }
                        // No '(' is left to match, so the ')' belongs to an enclosing context: it
                        // is put back and parsing ends. At top level, as in a), the trailing-text
                        // check below then reports a syntax error.
                        if (oper_stack.Count == 0)
                        {
                            m_Pos--;
                            end = true;
                        }
                        else
                        {
                            // Drops the '(' and applies the prefix operators waiting before it, so
                            // -(a + b) negates the sum.
                            oper_stack.Pop();
                            while (oper_stack.Count > 0)
                            {
                                if (!IsUnary(oper_stack.Peek()))
                                    break;
                                Execute(res_stack, oper_stack.Pop());
                            }
                        }
                        break;

                    case EOperator.Struct:
                        if (!last_bin_op)
                            DbXmlExc.Throw(this, "Unexpeceted struct operation");
                        last_bin_op = true;
                        expect_operand = false;
                        allow_lb = false;
                        allow_rb = true;
                        // The operand is resolved first so that chains work left to right: a.b.c
                        // reads a.b and then takes c from it. The new entry keeps the member name
                        // unresolved.
                        Object sobj = GetVal(res_stack);
                        if (!(sobj is IDbXmlStruct))
                            DbXmlExc.Throw(this, "Could not perform struct operation '{0}', operand is not IDbXmlStruct", s);
                        ExpObj ret = new ExpObj();
                        ret.m_Val = sobj;
                        ret.m_Index = s;
                        res_stack.Push(ret);
                        ExecuteUnary(oper_stack, res_stack);
                        break;

                    case EOperator.Array:
                        if (!last_bin_op)
                            DbXmlExc.Throw(this, "Unexpeceted array[] operation");
                        last_bin_op = true;
                        expect_operand = false;
                        allow_lb = false;
                        allow_rb = true;
                        Object vobj = GetVal(res_stack);
                        if (!(vobj is IDbXmlArray))
                            DbXmlExc.Throw(this, "Could not perform array[] operation, operand is not IDbXmlArray");
                        // ReadOperand put the evaluated index into m_Val. It is moved to m_Index,
                        // and the array goes into m_Val, giving an unresolved element.
                        obj.m_Index = obj.m_Val;
                        obj.m_Val = vobj;
                        res_stack.Push(obj);
                        ExecuteUnary(oper_stack, res_stack);
                        break;

                    default:
                        // A '-' with no value before it is negation, as at the start of an
                        // expression or in 3 * -2.
                        if (!last_bin_op && oper == EOperator.Minus)
                            oper = EOperator.UnaryMinus;
                        if (IsUnary(oper))
                        {
                            if (!expect_operand)
                                DbXmlExc.Throw(this, "Unexpeceted unary operator");
                            last_bin_op = false;
                            expect_operand = true;
                            allow_lb = true;
                            allow_rb = false;
                            oper_stack.Push(oper);
                        }
                        else
                        {
                            if (!last_bin_op)
                                DbXmlExc.Throw(this, "Unexpeceted binary operator");
                            last_bin_op = false;
                            expect_operand = true;
                            allow_lb = true;
                            allow_rb = false;
                            // Stacked operators of equal or higher priority run before the new one
                            // is pushed. In 8 - 3 - 2 the first '-' runs when the second is read,
                            // giving 5 - 2 = 3. In 2 + 3 * 4 the '+' waits, giving 2 + 12 = 14.
                            Int32 priority = GetPriority(oper);
                            while (oper_stack.Count > 0)
                            {
                                if (oper_stack.Peek() == EOperator.LBracket || GetPriority(oper_stack.Peek()) < priority)
                                    break;
                                Execute(res_stack, oper_stack.Pop());
                            }
                            oper_stack.Push(oper);
                        }
                        break;
                }
            }

            // An expression may not end after an operator, as in 1 +.
            if (expect_operand)
                DbXmlExc.Throw(this, "Operand needed");
            // Runs the remaining operators. A '(' that is still left means it was never closed.
            while (oper_stack.Count > 0)
            {
                if (oper_stack.Peek() == EOperator.LBracket)
                    break;
                Execute(res_stack, oper_stack.Pop());
            }
            if (oper_stack.Count != 0)
                DbXmlExc.Throw(this, "Expecting ')'");
            if (exp != null && m_Text.Length != m_Pos)
                DbXmlExc.Throw(this, "Expression syntax error");
            return GetExpObj(res_stack);
        }

        /// <summary>
        /// Liesst den Wert einer Expression
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public Object GetExpression(String exp)
        {
            return GetExpression(exp, false);
        }

        /// <summary>
        /// Liesst den Wert einer Expression
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="escape"></param>
        /// <returns></returns>
        public Object GetExpression(String exp, Boolean escape)
        {
            // Parses the expression and resolves any pending member or index into a plain value.
            // For top-level calls m_Text is cleared afterwards; with null, the nested caller keeps
            // its text and position. escape makes string variables come back through
            // DbDataTable.EscapeSpecialCharacters.
            ExpObj obj = ParseExpression(exp, escape);
            if (exp != null)
                m_Text = null;
            return GetVal(obj);
        }

        /// <summary>
        /// Setzt den Wert einer Expression
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="val"></param>
        public void SetExpression(String exp, Object val)
        {

            // A bare name, as checked by CheckSingleVar, is assigned as a task variable, or
            // created if it is new. Otherwise the expression is parsed without resolving its last
            // step: r.Name sets member Name of r, and list[2] sets element 2 of list. Anything
            // that ends in another operation, such as a + b, throws as not an LValue.
            if (CheckSingleVar(exp))
            {
                SetVar(exp, val);
                return;
            }

            ExpObj obj = ParseExpression(exp);
            if (obj.m_Index is String)
            {
                IDbXmlStruct s = obj.m_Val as IDbXmlStruct;
                if (s == null)
                    DbXmlExc.Throw(this, "Could not perform struct operation on '{0}'", obj.m_Val.GetType());
                try
                {
                    s.Set((String)obj.m_Index, val);
                }
                catch (DbXmlExc e)
                {
                    DbXmlExc.Throw(this, e.Message);
                }
            }
            else if (obj.m_Index is decimal)
            {
                IDbXmlArray a = obj.m_Val as IDbXmlArray;
                if (a == null)
                    DbXmlExc.Throw(this, "Could not perform array[] operation on '{0}'", obj.m_Val.GetType());
                try
                {
                    a.Set((decimal)obj.m_Index, val);
                }
                catch (DbXmlExc e)
                {
                    DbXmlExc.Throw(this, e.Message);
                }
            }
            else
                DbXmlExc.Throw(this, "Set failed. '{0}' is not LValue", exp);

            m_Text = null;
        }

        /// <summary>
        /// Initialisierung einer Funktion
        /// </summary>
        /// <param name="func"></param>
        /// <param name="done"></param>
        public DbXmlTask(DbXmlFunction func, DbXmlTaskDone done)
        {
            // Debug output is on only when the executor's debug flag is set, func is not null, and
            // either this function is flagged or not only flagged functions are debugged. The
            // statement list is not set here; Run provides it.
            m_Func = func;
            m_Vars = new Dictionary<String, Object>();
            m_Stack = new Stack<CodeItem>();
            m_TaskDone = done;
            m_Debug = DbXmlExecutor.m_Debug && func != null && (func.m_Debug || !DbXmlExecutor.m_OnlyDebugFunc);
            m_DebugLevel = "";
            m_CommandsCount = 0;
        }

        /// <summary>
        /// Runs statements until the function ends or a command suspends. m_ActPos is advanced
        /// before a node runs, so a command sees itself as the current node through GetActNode and
        /// can redirect flow with ProcessCode, SkipNextNode or ReturnOneNode. A command left
        /// unfinished, or a child function that does not finish at once, stops the loop until
        /// CommandDone re-enters it. A DbXmlExc from anywhere inside is logged and reported to the
        /// root's callback.
        /// </summary>
        private void ProcessNextCmd()
        {
            DbXmlNode node;
            Type cmd;
            DbXmlFunction func;
            CodeItem item;

            try
            {
                while (true)
                {
                    // The wrapper has been reset in the meantime. The loop cleans up, hides the
                    // controls unless hiding is turned off once, and stops without finishing, so
                    // no completion callbacks run.
                    if (WrapperMain.Mode == DbMode.Uninitialized)
                    {
                        DbMain.XMLCleanup();
                        if (DbXmlExecutor.m_NoControlsHide)
                            DbXmlExecutor.m_NoControlsHide = false;
                        else
                            WrapperMain.Activate(false);
                        return;
                    }

                    // The current list is done, so control returns to the list that ProcessCode
                    // interrupted and the debug indent shrinks. With nothing saved, the function
                    // body is complete.
                    if (m_ActPos >= m_Nodes.Count)
                    {
                        if (m_Stack.Count == 0)
                            break;

                        item = m_Stack.Pop();
                        m_ActPos = item.m_ActPos;
                        m_Nodes = item.m_Nodes;
                        if (m_DebugLevel.Length >= DbXmlExecutor.m_TabSize)
                            m_DebugLevel = m_DebugLevel.Substring(0, m_DebugLevel.Length - DbXmlExecutor.m_TabSize);
                        continue;
                    }

                    node = m_Nodes[m_ActPos++];
                    // A node name is first looked up as a registered command type, then as a
                    // script function. Anything else is an error.
                    cmd = DbXmlExecutor.GetCmd(node.m_Name);
                    if (cmd != null)
                    {
                        m_CommandsCount++;
                        if (m_AutoProgress)
                            WrapperMain.AddProgress(1);
                        // Each execution creates a new command instance through its parameterless
                        // constructor.
                        ConstructorInfo constructor = cmd.GetConstructor(new Type[] { });
                        if (constructor == null)
                            throw new SystemException(String.Format("Contructor of type {0} not defined", cmd.ToString()));
                        DbXmlCmd obj = (DbXmlCmd)constructor.Invoke(new Object[] { });
                        if (m_Debug)
                            OutputNode(node, obj.MaxDebugLevel);
                        obj.Init(this, node);
                        obj.InExecute = true;
                        obj.Execute();
                        obj.InExecute = false;
                        // An unfinished command continues on its own: the loop returns here, and
                        // the command's later CommandDone resumes it. A finished command with
                        // Error set makes the task fail.
                        if (!obj.Finished)
                            return;
                        if (obj.Error != null)
                            DbXmlExc.Throw(this, obj.Error);
                    }
                    else
                    {
                        func = DbXmlExecutor.GetFunc(node.m_Name);
                        if (func != null)
                        {
                            m_CommandsCount++;
                            if (m_AutoProgress)
                                WrapperMain.AddProgress(1);
                            if (m_Debug)
                                OutputNode(node, 0);
                            // Profiles are filled through Fill and cannot be called as statements.
                            if (func.m_Profile)
                                DbXmlExc.Throw(this, "Could not directly start profile '{0}' from xml", func.m_Name);
                            // A function call runs as a child task with its own variables, and its
                            // arguments are evaluated from this node's attributes. The child's
                            // debug output is indented one level deeper. If the child completes
                            // inside Run, this loop continues; otherwise the child calls
                            // CommandDone on this task when it ends.
                            DbXmlTask t = new DbXmlTask(func, null);
                            if (t.m_Debug)
                                t.m_DebugLevel = m_DebugLevel + DbXmlExecutor.m_TabString;
                            t.m_AutoProgress = m_AutoProgress;
                            t.m_InParent = true;
                            t.Run(this, node);
                            t.m_InParent = false;
                            if (!t.m_Finished)
                                return;
                        }
                        else
                            DbXmlExc.Throw(this, "Function '{0}' not defined", node.m_Name);
                    }
                }

                /* ************ Task fertig ***************** */

                m_Finished = true;

                // A child copies each declared out variable back into the parent, except for
                // profiles; an out variable that was never set throws. The child's command count
                // is added to the parent's. Only a child that finished after being suspended
                // resumes the parent through CommandDone.
                if (m_ParentTask != null)
                {
                    if (!m_Func.m_Profile)
                        foreach (String name in m_Func.m_OutsFills)
                        {
                            Object val = GetVar(name, false);
                            if (val == null)
                                DbXmlExc.Throw(this, "Out parameter '{0}' not defined in function '{1}'", name, m_Func.m_Name);
                            m_ParentTask.SetVar(name, val);
                        }
                    m_ParentTask.m_CommandsCount += m_CommandsCount;
                    if (!m_InParent)
                        m_ParentTask.CommandDone(null);
                }
                else
                {
                    // A root task: the whole script ends here.
                    EndScript();
                    if (m_Debug)
                        OutputText(WrapperOutputType.Text, "Done. Totally processed commands " + m_CommandsCount);
                }
                // The callback receives this task on success. FailToRoot passes null on failure.
                if (m_TaskDone != null)
                    m_TaskDone(this);

            }
            catch (DbXmlExc e)
            {
                // The error is logged and only the root task's callback is informed.
                WrapperMain.OutDebug(WrapperOutputType.Error, e.Message);
                FailToRoot();
            }
        }

        /// <summary>
        /// The end of a root task's script: cleanup (unless postponed), then hiding (unless turned
        /// off once).
        /// </summary>
        private static void EndScript()
        {
            // CommandDone also calls this when a command reports an error.
            if (!DbXmlExecutor.m_PostponeCleanup)
                DbMain.XMLCleanup();
            if (DbXmlExecutor.m_NoControlsHide)
                DbXmlExecutor.m_NoControlsHide = false;
            else
                WrapperMain.Activate(false);
        }

        /// <summary>
        /// Follows m_ParentTask links to the root and calls the root's completion callback with
        /// null to signal failure. Tasks in between get no callback and stay unfinished.
        /// </summary>
        private void FailToRoot()
        {
            DbXmlTask t = this;
            while (t.m_ParentTask != null)
            {
                t = t.m_ParentTask;
            }
            if (t.m_TaskDone != null)
                t.m_TaskDone(null);
        }

        /// <summary>
        /// Code ausfuehren
        /// </summary>
        public void ProcessCode(List<DbXmlNode> nodes)
        {
            // Enters a nested statement list, such as the body of a block command. The current
            // list and position are saved on m_Stack, and the new list starts at 0. Nothing runs
            // here: the next ProcessNextCmd iteration takes the first nested node, and the saved
            // position comes back when that list runs out. Null or empty lists are ignored, so no
            // empty frame is pushed.
            if (nodes == null || nodes.Count <= 0)
                return;
            m_Stack.Push(new CodeItem(m_ActPos, m_Nodes));
            m_ActPos = 0;
            m_Nodes = nodes;
            if (m_Debug)
                m_DebugLevel += DbXmlExecutor.m_TabString;
        }

        /// <summary>
        /// Looks at the node that runs next in the current list without consuming it. Returns null
        /// at the end of that list, even if an outer list resumes afterwards.
        /// </summary>
        public DbXmlNode GetNextNode()
        {
            if (m_Nodes.Count > m_ActPos)
                return m_Nodes[m_ActPos];
            return null;
        }

        /// <summary>
        /// Ausführen einer Anweisung überspringen
        /// </summary>
        public void SkipNextNode()
        {
            // Skips the node after the running command. Has no effect at the end of the list.
            if (m_Nodes.Count > m_ActPos)
                m_ActPos++;
        }

        /// <summary>
        /// Steps back one node. Because m_ActPos is already past the running command, calling this
        /// from a command makes that same command run again on the next iteration.
        /// </summary>
        public void ReturnOneNode()
        {
            if (m_ActPos > 0)
                m_ActPos--;
        }

        /// <summary>
        /// Kommando ist fertig
        /// </summary>
        /// <param name="error"></param>
        public void CommandDone(String error)
        {
            // Entry point for commands that finish later. With an error, the message is raised
            // through DbXmlExc.Throw for this task, caught at once and logged; then the script is
            // ended and the root is notified. Without an error, the statement loop resumes at the
            // next node.
            if (error != null)
                try
                {
                    DbXmlExc.Throw(this, error);
                }
                catch (DbXmlExc e)
                {
                    WrapperMain.OutDebug(WrapperOutputType.Error, e.Message);
                    EndScript();
                    FailToRoot();
                }
            else
                ProcessNextCmd();
        }

        /// <summary>
        /// Funktion starten
        /// </summary>
        internal void Run(DbXmlNode node, params Object[] pars)
        {
            // Starts a function without a parent task, with arguments matched to m_Params by
            // position; the counts must be equal. A node, if given, supplies its child nodes as
            // the code instead of the function body. Since no parent is set, completion ends the
            // script through EndScript.
            if (pars.Length != m_Func.m_Params.Count)
                DbXmlExc.Throw("Func '{0}' needs {1} params, but there's {2} provided", m_Func.m_Name, m_Func.m_Params.Count, pars.Length);
            for (int i = 0; i < pars.Length; i++)
                SetVar(m_Func.m_Params[i], pars[i]);
            m_ActPos = 0;
            if (node != null)
                m_Nodes = node.m_Nodes;
            else
                m_Nodes = m_Func.m_Nodes;
            OutputFunc(false);
            ProcessNextCmd();
        }

        /// <summary>
        /// Funktion starten
        /// </summary>
        /// <param name="task"></param>
        /// <param name="node"></param>
        internal void Run(DbXmlTask task, DbXmlNode node)
        {
            // Starts this task as a child of task. Each declared parameter must appear as an
            // attribute of the calling node. Its text is evaluated as an expression in the
            // caller's task, so it sees the caller's variables: an attribute Count with text n + 1
            // passes the caller's n plus one.
            foreach (String name in m_Func.m_Params)
            {
                if (task.GetAttr(node, name, false) == null)
                    DbXmlExc.Throw(task, "Function call missing parameter '{0}'", name);
                Object obj = task.GetExpression(task.GetAttr(node, name, true));
                SetVar(name, obj);
            }
            m_ActPos = 0;
            m_Nodes = m_Func.m_Nodes;
            m_ParentTask = task;
            OutputFunc(false);
            ProcessNextCmd();
        }

        /// <summary>
        /// Profil ausfüllen
        /// </summary>
        internal void Fill(List<DbXmlProfileItem> list, params object[] pars)
        {
            // Collects DbXmlProfileItem entries from a profile instead of running code. pars fill
            // the profile's m_OutsFills variables in order, and then each child node must be an
            // item. An optional Exp attribute must evaluate to Boolean, and false leaves the item
            // out. Text gives the item name; otherwise NationalText is taken and m_IsNational is
            // set. No statement is executed and no callback is called.
            if (pars.Length != m_Func.m_OutsFills.Count)
                DbXmlExc.Throw(this, "Profile fill '{0}' needs {1} params, but there's {2} provided", m_Func.m_Name, m_Func.m_OutsFills.Count, pars.Length);
            for (int i = 0; i < pars.Length; i++)
                SetVar(m_Func.m_OutsFills[i], pars[i]);
            OutputFunc(true);
            foreach (DbXmlNode node in m_Func.m_Nodes)
            {
                if (node.m_Name != "item")
                    DbXmlExc.Throw(node, "Expecting 'item' element, but found '{0}'", node.m_Name);
                String exp = GetAttr(node, "Exp", false);
                if (exp != null)
                {
                    Object val = null;
                    try
                    {
                        val = GetExpression(exp);
                    }
                    catch (DbXmlExc e)
                    {
                        // Expression errors are raised again against the item node instead of the
                        // task.
                        DbXmlExc.Throw(node, e.Message);
                    }
                    if (!(val is bool))
                        DbXmlExc.Throw(node, "Expression in item must be 'bool', but is '{0}'", val.GetType());
                    if (((Boolean)val) == false)
                        continue;
                }

                DbXmlProfileItem item = new DbXmlProfileItem();
                item.m_Name = GetAttr(node, "Text", false);
                if (item.m_Name == null)
                {
                    item.m_Name = GetAttr(node, "NationalText", false);
                    if (item.m_Name == null)
                        DbXmlExc.Throw(node, "'Text' or 'NationalText' must be sepcified");
                    item.m_IsNational = true;
                }
                item.m_Func = m_Func;
                item.m_Node = node;

                list.Add(item);
            }
        }

        /// <summary>
        /// Output in der aktiven DebugWindow
        /// </summary>
        /// <param name="text"></param>
        public void OutputText(WrapperOutputType type, String text)
        {
            // Output needs both this task's debug flag and the executor's. Warnings and errors are
            // printed without indentation; other output is prefixed with m_DebugLevel.
            if (!m_Debug || !DbXmlExecutor.m_Debug)
                return;
            if (type == WrapperOutputType.Warning || type == WrapperOutputType.Error)
                WrapperMain.OutDebug(type, text);
            else
                WrapperMain.OutDebug(type, m_DebugLevel + text);
        }

        /// <summary>
        /// Funktion im Debug-Fenster ausgeben
        /// </summary>
        /// <param name="fill"></param>
        private void OutputFunc(Boolean fill)
        {
            // Writes a header such as call 'F' in S, line N (a=1 b='x'). It lists the parameters,
            // or for fill the out variables, with their current values, and strings are quoted.
            // GetVar is strict here, so a missing variable throws. first starts false and becomes
            // true once a value has been written, so a space separates the later values.
            if (!m_Debug)
                return;
            StringBuilder s = new StringBuilder();
            if (fill)
                s.Append("fill '");
            else
                s.Append("call '");
            s.Append(m_Func.m_Name);
            s.Append("' in ");
            s.Append(m_Func.m_Source);
            s.Append(", line ");
            s.Append(m_Func.m_Line);
            s.Append(" (");
            List<String> strs;
            if (fill)
                strs = m_Func.m_OutsFills;
            else
                strs = m_Func.m_Params;
            Boolean first = false;
            foreach (String p in strs)
            {
                if (first)
                    s.Append(' ');
                else
                    first = true;
                s.Append(p);
                s.Append('=');
                Object obj = GetVar(p, true);
                if (obj is String)
                    s.Append('\'');
                s.Append(obj.ToString());
                if (obj is String)
                    s.Append('\'');
            }
            s.Append(')');
            OutputText(WrapperOutputType.Debug, s.ToString());
        }

        /// <summary>
        /// Writes a node as its start tag with attributes, followed by the start tags of its
        /// children down to level further levels; level 0 shows only the node itself. No closing
        /// tags are written, and attribute values are not escaped.
        /// </summary>
        private void AddDebugOutput(StringBuilder s, DbXmlNode node, int level)
        {
            s.Append("<");
            s.Append(node.m_Name);
            if (node.m_Attrs != null)
            {
                foreach (KeyValuePair<String, String> pair in node.m_Attrs)
                {
                    s.Append(" ");
                    s.Append(pair.Key);
                    s.Append("=\"");
                    s.Append(pair.Value);
                    s.Append('"');
                }
            }
            s.Append('>');
            if ((level > 0) && (node.m_Nodes != null))
            {
                foreach (DbXmlNode n in node.m_Nodes)
                    AddDebugOutput(s, n, level - 1);
            }
        }

        /// <summary>
        /// Prefixes the node's source line and a colon.
        /// </summary>
        public void OutputNode(DbXmlNode node, int level)
        {
            StringBuilder s = new StringBuilder();
            s.Append(node.m_Line);
            s.Append(":");
            AddDebugOutput(s, node, level);
            OutputText(WrapperOutputType.Text, s.ToString());
        }

        /// <summary>
        /// Setzt eine Variable
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void SetVar(String name, Object value)
        {
            // Creates the variable or replaces its value.
            if (m_Vars.ContainsKey(name))
                m_Vars[name] = value;
            else
                m_Vars.Add(name, value);
        }

        /// <summary>
        /// Liest den Wert einer Variablen
        /// </summary>
        /// <param name="name"></param>
        /// <param name="strict"></param>
        /// <param name="escape"></param>
        /// <returns></returns>
        public Object GetVar(String name, Boolean strict, Boolean escape)
        {
            // Task variables are looked up first, then executor tables of that name, so a variable
            // hides a table with the same name. Only string variables are escaped, and tables are
            // returned as they are. A missing name throws when strict and otherwise gives null,
            // which is also what a variable stored as null returns.
            Object obj;
            if (m_Vars.TryGetValue(name, out obj))
            {
                if (escape && obj is String)
                    return DbDataTable.EscapeSpecialCharacters((String)obj);
                else
                    return obj;
            }
            DbXmlTable tbl = DbXmlExecutor.GetTable(name);
            if (tbl != null)
                return tbl;
            if (strict)
                DbXmlExc.Throw(this, "Unknown variable '{0}'", name);
            return null;

        }

        /// <summary>
        /// Liesst den Wert einer Variablen
        /// </summary>
        /// <param name="name"></param>
        /// <param name="strict"></param>
        public Object GetVar(String name, Boolean strict)
        {
            return GetVar(name, strict, false);
        }

        /// <summary>
        /// Value of a variable, null when it does not exist.
        /// </summary>
        public Object GetVar(String name)
        {
            return GetVar(name, false);
        }

        /// <summary>
        /// Removing a name that does not exist does nothing.
        /// </summary>
        public void RemoveVar(String name)
        {
            m_Vars.Remove(name);
        }

        /// <summary>
        /// True for a bare identifier: a letter or '_' first, then letters, digits or '_'. n_2
        /// passes, while r.x, a[1] and 2x do not. The name must not be empty. SetExpression uses
        /// this to assign without parsing.
        /// </summary>
        public Boolean CheckSingleVar(String name)
        {
            if (name[0] != '_' && !Char.IsLetter(name[0]))
                return false;
            foreach (Char c in name)
                if (c != '_' && !Char.IsLetterOrDigit(c))
                    return false;
            return true;
        }

        /// <summary>
        /// Nimmt die aktuelle / letzte Anweisung der Funktion
        /// </summary>
        /// <returns></returns>
        public DbXmlNode GetActNode()
        {
            // Returns the node that is running or last ran, because ProcessNextCmd advances
            // m_ActPos before executing a node. Before any node has run, and right after
            // ProcessCode, this is the first node of the list. Returns null when no list is set or
            // the list is empty.
            if (m_Nodes == null)
                return null;
            if (m_ActPos > 0)
                return m_Nodes[m_ActPos - 1];
            else if (m_Nodes.Count > 0)
                return m_Nodes[0];
            return null;
        }

        /// <summary>
        /// Liest ein Attribut aus einem Node aus
        /// </summary>
        /// <param name="node"></param>
        /// <param name="attr"></param>
        /// <param name="strict"></param>
        /// <returns></returns>
        public String GetAttr(DbXmlNode node, String attr, Boolean strict)
        {
            // A node without an attribute map counts as having no attributes. strict turns a
            // missing attribute into an error; otherwise the result is null. Values are raw text
            // and are not evaluated.
            String ret = null;
            if (node.m_Attrs == null)
            {
                if (strict)
                    DbXmlExc.Throw(this, "Compulsory attribute '{0}' not found", attr);
                return null;
            }
            if (!node.m_Attrs.TryGetValue(attr, out ret) && strict)
                DbXmlExc.Throw(this, "Compulsory attribute '{0}' not found", attr);
            return ret;
        }

        /// <summary>
        /// Evaluates the attribute text as an expression. type, when given, must match exactly, so
        /// typeof(Decimal) rejects an attribute whose text is '5', a string. An absent attribute
        /// gives null unless strict is set.
        /// </summary>
        public Object GetAttrAsExp(DbXmlNode node, String attr, Boolean strict, Type type)
        {
            String val = GetAttr(node, attr, strict);
            if (val != null)
            {
                Object obj = GetExpression(val);
                if (type != null && obj.GetType() != type)
                    DbXmlExc.Throw(this, "Attribute '{0}' has to be type '{1}', but is '{2}'", attr, type, obj.GetType());
                return obj;
            }
            return null;
        }

        /// <summary>
        /// Like GetAttrAsExp, except that an absent attribute yields def, which is not
        /// type-checked.
        /// </summary>
        public Object GetAttrAsExpDefault(DbXmlNode node, String attr, Object def, Type type)
        {
            String val = GetAttr(node, attr, false);
            if (val != null)
            {
                Object obj = GetExpression(val);
                if (type != null && obj.GetType() != type)
                    DbXmlExc.Throw(this, "Attribute '{0}' has to be type '{1}', but is '{2}'", attr, type, obj.GetType());
                return obj;
            }
            return def;
        }

        /// <summary>
        /// Strings get single quotes so they read like literals, and other values use ToString:
        /// decimal 3 gives 3. FormatExpressions uses this for Exp(...).
        /// </summary>
        public String FormatObject(Object obj)
        {
            if (obj is String)
                return "'" + obj.ToString() + "'";
            else
                return obj.ToString();
        }
    }
}
