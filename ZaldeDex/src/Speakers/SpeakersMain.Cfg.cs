/*
 * Holds the view state that SpeakersMain saves and restores: the selected item's id, whether that
 * item is a connection, a filed speaker or a detected speaker, and the speakers list view mode
 * stored as the int value of a View.
 */
namespace ZaldeDex.Speakers
{
    using Wrapper;

    public partial class SpeakersMain
    {
        public class SpeakersMainCfg : DbCustomItem
        {
            public decimal selectedId;
            public SpeakersMain.SpeakersMainSelectionType selectionType;
            public int speakersViewType;

            public SpeakersMainCfg()
            {
                // An id of -1 together with Unknown means nothing was selected.
                this.selectedId = -1;
                this.selectionType = SpeakersMain.SpeakersMainSelectionType.Unknown;
                this.speakersViewType = 0;
            }

            public SpeakersMainCfg(decimal selectedId, SpeakersMain.SpeakersMainSelectionType selectionType, System.Windows.Forms.View speakersViewType)
            {
                this.selectedId = selectedId;
                this.selectionType = selectionType;
                this.speakersViewType = (int)speakersViewType;
            }
        }
    }
}
