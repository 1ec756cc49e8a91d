using CommonUtils;

namespace AdminAPI.Net.Snmp {
    /// <summary>
    /// One row per mib file: column 0 is the file name, column 1 the translated state and column 2
    /// the file's status message.
    /// </summary>
    class ListMibItem : System.Windows.Forms.ListViewItem {

        /// <summary>
        /// Constructor of the item. Creates the list of SubItems.
        /// </summary>
        /// <param name="file">The mib file that this item represents</param>
        public ListMibItem(MibFile file) {

            Text = file.Name;
            // Both subitems must be ListStateItem, because ChangeState casts SubItems[1] and
            // SubItems[2] to that type.
            SubItems.Add(new ListStateItem());
            SubItems.Add(new ListStateItem());

        }

        #region Methods

        /// <summary>
        /// Changes the state of the item's subitems to represent the state of the mib file
        /// </summary>
        /// <param name="file">The mib file that has been changed</param>
        public void ChangeState(MibFile file) {
            
            // Any other state leaves the icon and both subitems unchanged.
            switch (file.State) {
                case MibFileState.Missing:
                    ImageIndex = 0;
                    ((ListStateItem)SubItems[1]).m_Text = "SNMP_FILTER_MIB_STATE_MISSING";
                    ((ListStateItem)SubItems[1]).ChangeLanguage();
                    ((ListStateItem)SubItems[2]).Text = file.Message; 
                    break;
                case MibFileState.NotCompiled:
                    ImageIndex = 1;
                    ((ListStateItem)SubItems[1]).m_Text = "SNMP_FILTER_MIB_STATE_NOTCOMPILED";
                    ((ListStateItem)SubItems[1]).ChangeLanguage();
                    ((ListStateItem)SubItems[2]).Text = file.Message;
                    break;
                case MibFileState.Compiled:
                    ImageIndex = 2;
                    ((ListStateItem)SubItems[1]).m_Text = "SNMP_FILTER_MIB_STATE_COMPILED";
                    ((ListStateItem)SubItems[1]).ChangeLanguage();
                    ((ListStateItem)SubItems[2]).Text = file.Message;
                    break;
            }
        
        }

        #endregion

    }
}
