using System.Data;

namespace ZaldeDex.NSPObjects
{
    /// <summary>
    /// Interface pro obecny radek v tabulce
    /// Protoze objekt driv nebo pozdeji referuje k <seealso cref="DataRow"/>, byl vytvoren tento interface
    /// </summary>
    public interface IBaseObject
    {
        /// <summary>
        /// Unikatni id radku
        /// </summary>
        decimal _Id { get; }

        /// <summary>
        /// zda je objket v poradku (source multiple by mel mit typ a referenci na objekt)
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// databaze referece
        /// base interface, aby se nemuselo uvadet typ tabulky v podoblnych aplikacich
        /// </summary>
        DataRow Data { get; set; }
    }
}
