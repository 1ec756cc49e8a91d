using System.Data;

namespace ZaldeDex.AudioSources
{
    /// <summary>
    /// rozhrani pro factory tridy, ktere z datoveho rowu (nejcasteji 
    /// nacteneho do AdminModelu z database, aktivni kolekce usession_apiX)
    /// vytvorit prislusny objekt z AudioSources namespace
    /// </summary>
    public interface IAudioSourceFactory
    {
        /// <summary>
        /// The concrete result depends on which factory AudioSourceFactoryManager returns for the
        /// source type.
        /// </summary>
        IAudioSource CreateSource(DataRow row);
    }
}
