using System.Data;

namespace ZaldeDex.Sessions
{
    /// <summary>
    /// pro databazove controly, neni wpf
    /// </summary>
    public interface IDbControlMapper
    {
        /// <summary>
        /// nemusi byt prirazeno, ale muze byt rychlejsi pri promenne
        /// </summary>
        object Tag { get; }

        DataRow Row { get; set; }

        /// <summary>
        /// Gives a method form of handing over a row, alongside the Row setter.
        /// </summary>
        void SetData(DataRow dr);
    }
}
