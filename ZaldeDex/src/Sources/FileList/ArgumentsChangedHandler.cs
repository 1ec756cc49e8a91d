/*
 * Signature for a notice from an IExpression sender carrying two IExpression arguments.
 */
namespace ZaldeDex.Sources.FileList
{
    public delegate void ArgumentsChangedHandler(IExpression sender,
        IExpression argument1, IExpression argument2);
}
