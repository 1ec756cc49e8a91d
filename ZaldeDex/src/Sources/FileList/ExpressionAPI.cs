/*
 * Builds a tree of filter expressions that Eval turns back into query text: leaves are literal
 * strings and the ALL keyword, while inner nodes are NOT, brackets, binary operators and
 * keyword-tagged strings. Each node checks values in its argument setters, records problems with
 * ErrorManager instead of throwing, and raises ArgumentsChanged only after an accepted change.
 * Nodes are created by class name through an IExpressionProvider. ControlExpressionProvider also
 * creates an editor control for each non-string node and routes change events to it through Tag.
 * SimpleExpressionProvider only forwards those events to a delegate supplied by the caller.
 */
using System;
using System.Windows.Forms;

using EQATEC.Analytics.Monitor;

namespace ZaldeDex.Sources.FileList
{
    #region IExpression Base and implementations
    /// <summary>
    /// Shared base for the expression nodes, holding the Tag slot and the ArgumentsChanged event. A
    /// subclass must also implement IExpression, since both the constructor and OnArgumentsChanged
    /// cast this to it.
    /// </summary>
    public class ExpressionBase
    {
        protected object tag;

        public event ArgumentsChangedHandler ArgumentsChanged;

        protected ExpressionBase(ArgumentsChangedHandler argsChangedDel)
        {
            // Checked at run time because the event passes the node as IExpression; a subclass
            // without the interface fails at construction.
            if (!(this is IExpression))
                throw new Exception("Wrong inheritance! This class have to be inherited and IExpression implemented!");

            // A null handler leaves the event without subscribers, which is how StringExp and
            // AllExp are always built.
            if (argsChangedDel != null)
                ArgumentsChanged += argsChangedDel;
        }

        public object Tag { get { return tag; } set { tag = value; } }

        /// <summary>
        /// Sends the node itself with its current Argument1 and Argument2 to every subscriber; the
        /// node setters call it only after a value was accepted.
        /// </summary>
        public void OnArgumentsChanged()
        {
            if (ArgumentsChanged != null)
                ArgumentsChanged(this as IExpression, (this as IExpression).Argument1, (this as IExpression).Argument2);
        }
    }

    /// <summary>
    /// Leaf holding literal text. The stored value is unescaped and Eval escapes it again, so text
    /// taken from a query comes back out unchanged.
    /// </summary>
    public class StringExp : ExpressionBase, IExpression
    {
        private string val;

        /// <summary>
        /// Passes null through the Value setter, so it always records a Set error and leaves the
        /// value null.
        /// </summary>
        public StringExp():this(null) { }

        public StringExp(string value):base(null)
        {
            Value = value;
        }

        public KeywordEnum KeyWord { get { return KeywordEnum.NONE; } }

        /// <summary>
        /// A leaf has no arguments: reads give null and writes are silently dropped.
        /// </summary>
        public IExpression Argument1
        {
            get { return null; }
            set { }
        }

        public IExpression Argument2
        {
            get { return null; }
            set { }
        }

        public string Value {
            get { return val; }
            set
            {
                // A rejected null is logged and the previous value is kept, so once Value holds
                // text it never becomes null again.
                if (value == null)
                {
                    ErrorManager.SetError("Argument1 invalid value!", this, ErrorManager.ErrorType.Set);
                    return;
                }

                val = UnExcapeString(value);
            }
        }

        /// <summary>
        /// Для того, что бы строку можно было распарсить, кавычки в ней дублированы.
        /// Для того, что бы из готовой строки получить исходную нужно всего лишь преобразовать существующие кавычки(][) в одинарные.
        /// Using RegEx here will cause more troubles (cause here is special characters).
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string UnExcapeString(string str)
        {
            // Example: stored text a]]b becomes a]b. Only doubled brackets are collapsed; a lone ]
            // stays as is.
            return str.Replace("]]", "]");
        }

        /// <summary>
        /// Для того, что бы строку можно было распарсить, кавычки в ней дублированы.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ExcapeString(string str)
        {
            // Inverse of UnExcapeString: a]b becomes a]]b, and null passes through as null.
            return str != null ? str.Replace("]", "]]") : null;
        }

        public string Eval()
        {
            return ExcapeString(Value); // Нужно экранировать использовавшиеся в строке ']'
        }
    }

    /// <summary>
    /// Leaf for the ALL keyword; it has no arguments and raises no change events.
    /// </summary>
    public class AllExp : ExpressionBase, IExpression
    {
        public AllExp():base(null) { }

        public KeywordEnum KeyWord { get { return KeywordEnum.ALL; } }

        public IExpression Argument1
        {
            get { return null; }
            set { }
        }

        public IExpression Argument2
        {
            get { return null; }
            set { }
        }
        
        public string Eval()
        {
            // Prints only the keyword name, with underscores turned into dots by Keyword2String.
            return Keywords.Keyword2String(KeyWord);
        }
    }

    /// <summary>
    /// Unary NOT node wrapping one non-string expression.
    /// </summary>
    public class NotExp : ExpressionBase, IExpression
    {
        private IExpression arg1 = null;

        /// <summary>
        /// The constructor stores the argument without the setter's checks and raises no event, so
        /// a null argument is only reported later by Eval, and a StringExp argument is accepted
        /// here.
        /// </summary>
        public NotExp(IExpression argument, ArgumentsChangedHandler argsAddedDel):base(argsAddedDel)
        {
            arg1 = argument;
        }

        public NotExp():this(null, null) { }

        public KeywordEnum KeyWord { get { return KeywordEnum.NOT; } }

        public IExpression Argument1
        {
            get { return arg1; }
            set
            {
                // A rejected value is logged as a Set error, the old argument stays, and no change
                // event is raised.
                if (value == null || value is StringExp)
                {
                    ErrorManager.SetError("Argument1 coudn't be type of string", this, ErrorManager.ErrorType.Set);
                    return;
                }
                arg1 = value;
                OnArgumentsChanged();
            }
        }

        public IExpression Argument2
        {
            get { return null; }
            set { }
        }
        
        /// <summary>
        /// Produces the keyword, a space, then the argument text; e.g. an argument evaluating to X
        /// gives NOT X. A missing argument yields an empty string plus an Eval error, so the empty
        /// result alone does not tell why.
        /// </summary>
        public string Eval()
        {
            if (arg1 == null)
                ErrorManager.SetError("Argument1 invalid value!", this, ErrorManager.ErrorType.Eval);
            else
                return String.Format("{0} {1}", Keywords.Keyword2String(KeyWord), arg1.Eval());

            return "";
        }
    }

    /// <summary>
    /// Grouping node that wraps one non-string expression in parentheses and has no keyword of its
    /// own.
    /// </summary>
    public class BracketsExp : ExpressionBase, IExpression
    {
        private IExpression arg1 = null;

        public BracketsExp(IExpression argument, ArgumentsChangedHandler argsAddedDel)
            : base(argsAddedDel)
        {
            arg1 = argument;
        }

        public BracketsExp() : this(null, null) { }

        public KeywordEnum KeyWord { get { return KeywordEnum.NONE; } }

        public IExpression Argument1
        {
            get { return arg1; }
            set 
            {
                // Same rule as NotExp: null or string values are logged and ignored, and only an
                // accepted value raises the event.
                if (value == null || value is StringExp)
                {
                    ErrorManager.SetError("Argument1 coudn't be type of string", this, ErrorManager.ErrorType.Set);
                    return;
                }
                arg1 = value;
                OnArgumentsChanged();
            }
        }

        public IExpression Argument2
        {
            get { return null; }
            set { }
        }
        
        /// <summary>
        /// Example: an argument evaluating to X gives (X); a missing argument gives an empty string
        /// and an Eval error.
        /// </summary>
        public string Eval()
        {
            if (arg1 == null)
                ErrorManager.SetError("Argument1 invalid value!", this, ErrorManager.ErrorType.Eval);
            else
                return String.Format("({0})", arg1.Eval());

            return "";
        }
    }

    /// <summary>
    /// Infix node that joins two non-string expressions with a keyword whose type bits mark it as a
    /// BinaryOperator.
    /// </summary>
    public class BinaryExp : ExpressionBase, IExpression
    {
        private KeywordEnum keyword;
        private IExpression arg1 = null;
        private IExpression arg2 = null;

        /// <summary>
        /// Этот конструктор не нужен и его использование запрещено. Он здесь только ради удовлетворения кровожадных писков C#.
        /// </summary>
        public BinaryExp() : base(null) { throw new Exception("Don't use that!!! It's there only for fucking C# interfaces constraint satisfaction!"); }

        /// <summary>
        /// Leaves both arguments null, so they are to be filled later through the setters.
        /// </summary>
        public BinaryExp(KeywordEnum keyword) : this(keyword, null, null, null) { }

        /// <summary>
        /// The keyword type is checked before anything is stored, so a non-operator keyword throws
        /// instead of being logged. The arguments themselves are stored unchecked and raise no
        /// event.
        /// </summary>
        public BinaryExp(KeywordEnum keyword, IExpression argument1, IExpression argument2, ArgumentsChangedHandler argsAddedDel)
            : base(argsAddedDel)
        {
            KeywordIdentifier kI;
            KeywordType kT;
            Keywords.ExpandKeyword(keyword, out kI, out kT);
            if (kT == KeywordType.BinaryOperator)
                this.keyword = keyword;
            else
                throw new Exception("Wrong type of keyword for this expression!");

            arg1 = argument1;
            arg2 = argument2;
        }

        public KeywordEnum KeyWord { get { return keyword; } }

        public IExpression Argument1
        {
            get { return arg1; }
            set
            {
                if (value == null || value is StringExp)
                {
                    ErrorManager.SetError("Argument1 coudn't be type of string", this, ErrorManager.ErrorType.Set);
                    return;
                }
                arg1 = value;
                OnArgumentsChanged();
            }
        }

        public IExpression Argument2
        {
            get { return arg2; }
            set
            {
                if (value == null || value is StringExp)
                {
                    ErrorManager.SetError("Argument2 coudn't be type of string", this, ErrorManager.ErrorType.Set);
                    return;
                }
                arg2 = value;
                OnArgumentsChanged();
            }
        }
        
        /// <summary>
        /// Argument1 is checked first, so with both missing only one error is logged. The format
        /// places the operator between the operands: arguments A and B with keyword K give A K B,
        /// with no added parentheses.
        /// </summary>
        public string Eval()
        {
            if (arg1 == null)
                ErrorManager.SetError("Argument1 invalid value!", this, ErrorManager.ErrorType.Eval);
            else if (arg2 == null)
                ErrorManager.SetError("Argument2 invalid value!", this, ErrorManager.ErrorType.Eval);
            else
                return String.Format("{1} {0} {2}", Keywords.Keyword2String(KeyWord), arg1.Eval(), arg2.Eval());

            return "";
        }
    }

    /// <summary>
    /// Node pairing a Vague or Strict keyword with a string argument, printed as the keyword
    /// followed by the escaped text in square brackets.
    /// </summary>
    public class TagExp : ExpressionBase, IExpression
    {
        KeywordEnum keyword;
        StringExp arg1 = null;

        /// <summary>
        /// Этот конструктор не нужен и его использование запрещено. Он здесь только ради удовлетворения кровожадных писков C#.
        /// </summary>
        public TagExp() : base(null) { throw new Exception("Don't use that!!! It's there only for fucking C# interfaces constraint satisfaction!"); }

        public TagExp(KeywordEnum keyword) : this(keyword, null, null) { }

        /// <summary>
        /// Wraps the raw text in a StringExp, so a null str logs a Set error from StringExp.
        /// </summary>
        public TagExp(KeywordEnum keyword, string str) : this(keyword, new StringExp(str), null) { }

        /// <summary>
        /// Only Vague and Strict keywords are accepted; any other type throws before the argument
        /// is stored.
        /// </summary>
        public TagExp(KeywordEnum keyword, StringExp argument, ArgumentsChangedHandler argsAddedDel)
            : base(argsAddedDel)
        {
            KeywordIdentifier kI;
            KeywordType kT;
            Keywords.ExpandKeyword(keyword, out kI, out kT);
            if(kT == KeywordType.Vague || kT == KeywordType.Strict)
                this.keyword = keyword;
            else
                throw new Exception("Wrong type of keyword for this expression!");

            arg1 = argument;
        }

        public KeywordEnum KeyWord { get { return keyword; } }

        public IExpression Argument1
        {
            get { return arg1; }
            set
            {
                // The reverse of the other nodes: only a StringExp is accepted here, and anything
                // else is logged and ignored.
                if (value == null || !(value is StringExp))
                {
                    ErrorManager.SetError("Argument1 invalid value!", this, ErrorManager.ErrorType.Set);
                    return;
                }

                arg1 = value as StringExp;
                OnArgumentsChanged();
            }
        }

        public IExpression Argument2
        {
            get { return null; }
            set { }
        }
        
        /// <summary>
        /// Example: keyword text K and stored string a]b give K[a]]b]. StringExp.Eval doubles the
        /// inner bracket so the closing ] stays unambiguous.
        /// </summary>
        public string Eval()
        {
            if (arg1 == null)
                ErrorManager.SetError("Argument1 is null! Should be instance of StringExp!", this, ErrorManager.ErrorType.Eval);
            else
                return String.Format("{0}[{1}]", Keywords.Keyword2String(KeyWord), arg1.Eval());

            return "";
        }
    }
    #endregion

    /// <summary>
    /// Bundles the inputs of IExpressionProvider.CreateExpression. type is the node class name, and
    /// each node uses only the fields it needs.
    /// </summary>
    public class CreateExpArgs
    {
        public string type;
        public KeywordEnum keyword;
        public IExpression argument1;
        public IExpression argument2;
        public string strValue;

        public CreateExpArgs() { }

        public CreateExpArgs(string type, KeywordEnum keyword, IExpression argument1, IExpression argument2, string strValue)
        {
            this.type = type;
            this.keyword = keyword;
            this.argument1 = argument1;
            this.argument2 = argument2;
            this.strValue = strValue;
        }
    }

    /// <summary>
    /// Creates expression nodes together with their editor controls, so a change to a node's
    /// arguments reaches the control stored in its Tag.
    /// </summary>
    public class ControlExpressionProvider : IExpressionProvider
    {
        private ArgumentsChangedHandler argsChangedDel;

        public ControlExpressionProvider()
        {
            // One delegate instance is reused for every node this provider creates.
            argsChangedDel = ArgumentsChangedHandler;
        }

        /// <summary>
        /// Forwards only when Tag holds an IExpressionControl; nodes with another Tag, or none, are
        /// ignored.
        /// </summary>
        private void ArgumentsChangedHandler(IExpression sender, IExpression argument1, IExpression argument2)
        {
            if (sender != null && sender.Tag is IExpressionControl)
                (sender.Tag as IExpressionControl).OnArgumentsChanged();
        }

        /// <summary>
        /// Links the two both ways: the control gets the expression, and the expression keeps the
        /// control in Tag, which the change handler relies on.
        /// </summary>
        private static void CreateCtrl<T>(IExpression exp) where T : IExpressionControl, new()
        {
            T ctr = new T();
            ctr.Expression = exp;
            exp.Tag = ctr;
        }

        public IExpression CreateExpression(CreateExpArgs args)
        {
            if (args == null)
                throw new ArgumentNullException();

            return CreateExpression(args.type, args.keyword, args.argument1, args.argument2, args.strValue);
        }

        /// <summary>
        /// Dispatches on the class name string. StringExp gets no control and no handler, and
        /// AllExp gets a control but no handler, since neither has arguments to change. An unknown
        /// name throws.
        /// </summary>
        public IExpression CreateExpression(string type, KeywordEnum keyword, IExpression argument1, IExpression argument2, string strValue)
        {
            IExpression exp = null;

            switch (type)
            {
                case "StringExp":
                    exp = new StringExp(strValue);
                    break;
                case "AllExp":
                    exp = new AllExp();
                    CreateCtrl<AllCtrl>(exp);
                    break;
                case "NotExp":
                    exp = new NotExp(argument1, argsChangedDel);
                    CreateCtrl<NotCtrl>(exp);
                    break;
                case "BracketsExp":
                    exp = new BracketsExp(argument1, argsChangedDel);
                    CreateCtrl<BracketCtrl>(exp);
                    break;
                case "BinaryExp":
                    exp = new BinaryExp(keyword, argument1, argument2, argsChangedDel);
                    CreateCtrl<BinaryCtrl>(exp);
                    break;
                case "TagExp":
                    // strValue wins only when it is non-empty and no argument was given. Otherwise
                    // argument1 is used, and a non-StringExp argument becomes null through the as
                    // cast, to be reported when Eval runs.
                    if (!String.IsNullOrEmpty(strValue) && argument1 == null)
                        exp = new TagExp(keyword, new StringExp(strValue), argsChangedDel);
                    else
                        exp = new TagExp(keyword, argument1 as StringExp, argsChangedDel);

                    CreateCtrl<TagCtrl>(exp);
                    break;
                default:
                    throw new Exception("Unsupported type!");
            }
            return exp;
        }
    }

    /// <summary>
    /// Same construction rules as ControlExpressionProvider, but no controls are created. Change
    /// events go to the delegate passed in, which may be null.
    /// </summary>
    public class SimpleExpressionProvider : IExpressionProvider
    {
        private ArgumentsChangedHandler argsChangedDel;

        public SimpleExpressionProvider(ArgumentsChangedHandler argsChangedDel)
        {
            this.argsChangedDel = argsChangedDel;
        }

        public IExpression CreateExpression(CreateExpArgs args)
        {
            if (args == null)
                throw new ArgumentNullException();

            return CreateExpression(args.type, args.keyword, args.argument1, args.argument2, args.strValue);
        }

        public IExpression CreateExpression(string type, KeywordEnum keyword, IExpression argument1, IExpression argument2, string strValue)
        {
            switch (type)
            {
                case "StringExp":
                    return new StringExp(strValue);
                case "AllExp":
                    return new AllExp();
                case "NotExp":
                    return new NotExp(argument1, argsChangedDel);
                case "BracketsExp":
                    return new BracketsExp(argument1, argsChangedDel);
                case "BinaryExp":
                    return new BinaryExp(keyword, argument1, argument2, argsChangedDel);
                case "TagExp":
                    if (!String.IsNullOrEmpty(strValue) && argument1 == null)
                        return new TagExp(keyword, new StringExp(strValue), argsChangedDel);
                    else
                        return new TagExp(keyword, argument1 as StringExp, argsChangedDel);
                default:
                    throw new Exception("Unsupported type!");
            }
        }
    }
}
