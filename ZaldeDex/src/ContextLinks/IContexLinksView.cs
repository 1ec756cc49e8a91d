using Wrapper;

namespace ZaldeDex.ContextLinks
{
    /// <summary>
    /// Adds a settable ContextLinks controller to IDbCommonView, so a controller can be attached
    /// after the view is built.
    /// </summary>
    public interface IContexLinksView : IDbCommonView
    {
        /// <summary>
        /// toto je control k datalisteneru
        /// </summary>
        ContextLinksControler ContextLinks { get; set; }
    }
}
