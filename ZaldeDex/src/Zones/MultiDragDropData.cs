using System.Collections;

namespace ZaldeDex.Zones
{
    /// <summary>
    /// Stores data for drag and drop operations
    /// </summary>
    internal class MultiDragDropData
    {
        /// <summary>
        /// Data source
        /// </summary>
        public enum DataSource
        {
            AllSpeakers,
            AllDestinations,
            SelectedZone,
            TreeView
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="items">List of selected items</param>
        /// <param name="source">Source type</param>
        public MultiDragDropData(IList items, DataSource source)
        {
            Items = items;
            Source = source;
        }

        /// <summary>
        /// Selected items
        /// </summary>
        public IList Items { get; set; }

        /// <summary>
        /// Items source type
        /// </summary>
        public DataSource Source { get; set; }
    }
}
