using System;
using System.Data;

namespace ZaldeDex.Sessions.Pots
{
    /// <summary>
    /// Pot of an internet radio source: the controls of a virtual source pot, with the title
    /// showing the station and, while it plays, the stream's current title (pActFile of the
    /// source's info row).
    /// </summary>
    public class RadioPotWPF : VirtualPotWPF
    {
        public RadioPotWPF()
        {
            SourcesInfoRowHandler.DataChanged += SourcesInfoRow_DataChanged;
        }

        void SourcesInfoRow_DataChanged(object sender, EventArgs args)
        {
            DataRow row = SourcesInfoRowHandler.Row;
            if (row.RowState == DataRowState.Deleted || Cfg == null)
                return;
            string playing = row.GetString(SSIIndices.pActFile);
            PotDataContext.Title = string.IsNullOrEmpty(playing) ? Cfg.sourceName : Cfg.sourceName + " - " + playing;
        }
    }
}
