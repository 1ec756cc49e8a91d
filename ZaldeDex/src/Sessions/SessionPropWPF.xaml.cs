/*
 * Code-behind for a WPF session panel. It shows one session row through SessionHolder (id, name,
 * priority, channel, fade time) and hosts a dock panel of pot controls, one for each session
 * source. CreatePot chooses a pot class and a source dictionary from the source row's type text.
 * AddPot and AddNormalPot dock the pot and wire its selection, and RemovePot undoes that wiring.
 * Control edits flow back into the row through SessionHolder.SafeRowSet, and UpdateConfiguration
 * copies the minimized state, pot order and expanded flags into m_cfg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using ZaldeDex.Sessions.Pots;
using ZaldeDex.Constants;
using System.Data;

using Wrapper;
using ZaldeDex.Sessions.EventArg;
using ZaldeDex.Entities;

namespace ZaldeDex.Sessions
{
    /// <summary>
    /// Interaction logic for SessionPropWPF.xaml
    /// </summary>
    public partial class SessionPropWPF : BasicSessionPropWPF
    {
        // fields      
        bool m_selected = false;
        /// <summary>
        /// Mirrors the btnMaximized toggle and is applied to every pot through the Minimized
        /// property.
        /// </summary>
        bool m_minimized = false;

        public event EventHandler SelectionChanged;

        /// <summary>
        /// Data format name that a drag source must use for gMain_DragEnter and gMain_Drop to
        /// accept its payload.
        /// </summary>
        const string c_dragDropKey = "data";
        /// <summary>
        /// Blocks btnRemove_Click from running twice while its confirmation or delete task is
        /// pending. It is cleared when the user declines, when Remove fails, or when the delete
        /// callback finishes.
        /// </summary>
        bool m_ignoreAction = false;
        // constructor
        public SessionPropWPF() // mandatory
        {
            // Must run first, because Localize and the holder registration below use controls and
            // members it sets up.
            this.InitializeComponent();
            Localize();

            // Registers SessionHolder in the base holder table under the sessions-table key.
            m_holders[Constants.NetSpkTable.ELLELIX_SEST_SESSIONS_hash] = SessionHolder;
            MasterPot = new MasterPotWPF(); // mandatory
            // The master pot is docked before any normal pot and is not wired to
            // pot_ChangeSelection.
            AddPot(MasterPot);
        }
        public void Localize()
        {
            // Each label's Tag holds the text key, and its Content is replaced with the localized
            // string.
            lblTitle.Content = CommonUtils.National.GetText((String)(lblTitle.Tag));
            lblFade.Content = CommonUtils.National.GetText((String)(lblFade.Tag));
            lblChannel.Content = CommonUtils.National.GetText((String)(lblChannel.Tag));
            lblPriority.Content = CommonUtils.National.GetText((String)(lblPriority.Tag));

            // menus
            foreach (MenuItem mi in cmMenu.Items)
                mi.Header = CommonUtils.National.GetText((String)(mi.Tag));

            tbMinimizeMaximize.Text = CommonUtils.National.GetText((String)(tbMinimizeMaximize.Tag));
            tbMoveUp.Text = CommonUtils.National.GetText((String)(tbMoveUp.Tag));
            tbMoveDown.Text = CommonUtils.National.GetText((String)(tbMoveDown.Tag));
            tbRemoveSession.Text = CommonUtils.National.GetText((String)(tbRemoveSession.Tag));
        }        
        #region over-ridden functions of base class

        public override void Initialize(DataRow drv, DataRow drvVol, DataRow drvInfo)
        {
            // Only the session row is loaded; the volume and info rows are not used by this panel.
            SessionHolder.SetData(drv);
        }

        protected override void SessionHolder_DataChanged(object sender, EventArgs args) // prop
        {
            base.SessionHolder_DataChanged(sender, args);

            DataRow dr = SessionHolder.Row;
            // A deleted row's current values cannot be read, so the display is left as it was.
            if (dr.RowState == DataRowState.Deleted) return;
            tbSessionIdValue.Text = dr.GetDecimal(SIndices.SessionId).ToString();
            tbSessionName.Text = Freeride ? "Freeride session" : dr.GetString(SIndices.pName);
            // A stored priority below 1 is shown as 1; for example, 0 displays as 1.
            iudPriority.Value = Math.Max(dr.GetDecimalAndInt(SIndices.Priority), 1);
            // Channels are stored zero-based and shown one-based, so stored 0 displays as 1;
            // iudChannel_ValueChanged subtracts the 1 again.
            iudChannel.Value = dr.GetDecimalAndInt(SIndices.Channel) + 1;
            nudFade.Value = dr.GetDecimalAndInt(SIndices.MasterFadeTime);
        }

        public override void AddNormalPot(SessionPotWPF pot)
        {
            AddPot(pot);
            // Only normal pots report selection to this panel; RemovePot detaches the same
            // handler.
            pot.ChangeSelection += new SessionPotWPF.ChangeSelectionDelegate(pot_ChangeSelection);
        }
    
        public override bool CheckPot(decimal id)
        {
            // Matches on the pot's session source id and returns on the first hit; the foreach
            // cast expects every child to be a SessionPotWPF.
            foreach (SessionPotWPF pot in dpPots.Children)
            {
                if (pot.Cfg.sessionSourceId == id)
                    return true;
            }
            return false;
        }

        #endregion
        


        private void AddPot(SessionPotWPF pot)
        {
            // In a DockPanel, each child docked Right sits left of the earlier ones, so the master
            // pot stays rightmost.
            DockPanel.SetDock(pot, Dock.Right);
            dpPots.Children.Add(pot);
            // Back-reference to this panel; RemovePot clears it.
            pot.Prop = this;
        }

        public override SessionPotWPF CreatePot(DataRow drv, Dictionary<decimal, DbAssignSession.SessionSource>[] sources, Wrapper.DbWpfView view)
        {
            SessionPotWPF pot = null;
            DbAssignSession.SessionSource source = null;

            string potType = drv.GetString(SSIndices.Type);
            drv.GetBool(SSIndices.Flags_ACTIVE);

            // The type text selects both the slot in sources and the pot class. HW uses slot 0,
            // the playlist types 1, USER and FREE_RIDE 2, VIRTUAL_INPUT 3, PORT(S) 4, RADIO(S) 5,
            // GEN_VIEW 6, COMMON_SRC 7, MIKE 8 and SPEAKER 9. For example, "RADIO" looks in
            // sources[5] and builds a RadioPotWPF.
            switch (potType)
            {
                case "HW":
                    {
                        // A pot is built only when the row's Id is in the matching dictionary;
                        // otherwise pot stays null and the method returns null.
                        if (sources[0].TryGetValue((decimal)drv[SSIndices.Id], out source))
                            pot = new HWPotWPF();
                        break;
                    }
                case "REMOTE_PLAY_LIST":
                case "LOCAL_PLAY_LIST":
                case "PLAY_LIST":
                    {
                        if (sources[1].TryGetValue((decimal)drv[SSIndices.Id], out source))
                            pot = new MP3PlayListPotWPF();
                        break;
                    }
                     case "GEN_VIEW":
                    {
                        if (sources[6].TryGetValue((decimal)drv[SSIndices.Id], out source))
                            pot = new MP3PlayListPotWPF();
                        break;
                    }
                case "VIRTUAL_INPUT":
                    {
                        if (sources[3].TryGetValue((decimal)drv[SSIndices.Id], out source))
                            pot = new VirtualPotWPF();
                        break;
                    }
                case "PORT":
                case "PORTS":
                    {
                        if (sources[4].TryGetValue((decimal)drv[SSIndices.Id], out source))
                            pot = new VirtualPotWPF();
                        break;
                    }
                case "RADIO":
                case "RADIOS":
                    {
                        if (sources[5].TryGetValue((decimal)drv[SSIndices.Id], out source))
                            pot = new RadioPotWPF();
                        break;
                    }
                case "USER":
                case "FREE_RIDE":
                    {
                        if (sources[2].TryGetValue((decimal)drv[SSIndices.Id], out source))
                            pot = new VirtualPotWPF();
                        break;
                    }
                case "COMMON_SRC":
                    {
                        if (sources[7].TryGetValue((decimal)drv[SSIndices.Id], out source))
                            pot = new VirtualPotWPF();
                        break;
                    }
                case "MIKE":
                    {
                        if (sources[8].TryGetValue((decimal)drv[SSIndices.Id], out source))
                            pot = new VirtualPotWPF();
                        break;
                    }
                case "SPEAKER":
                    {
                        if (sources[9].TryGetValue((decimal)drv[SSIndices.Id], out source))
                            pot = new VirtualPotWPF();
                        break;
                    }
                default:
                    // Unrecognized type texts also yield null.
                    break;
            }
            if (pot != null)
            {
                // A new pot takes the panel's current minimized state before it is configured.
                pot.Minimized = Minimized;
                SessionPotWPFCfg _cfg = new SessionPotWPFCfg((decimal)drv[SSIndices.SessionId],
                            (decimal)drv[SSIndices.Id], (decimal)drv[SSIndices.SourceId], potType,
                            source, drv, view);
                // The configuration, which carries the source, the row and the view, is assigned
                // before Init is called.
                pot.Cfg = _cfg;
                pot.Init();
            }
            return pot;
        }

        public void RemovePot(SessionPotWPF pot)
        {
            // Delegate removal matches target and method, so this new delegate detaches the
            // handler that AddNormalPot attached.
            pot.ChangeSelection -= new SessionPotWPF.ChangeSelectionDelegate(pot_ChangeSelection);
            pot.Prop = null;
            dpPots.Children.Remove(pot);
        }

        /// <summary>
        /// Rebuilds the pot order and the expanded bitmask from the pots' current docking order.
        /// Position i becomes bit i, so pots expanded at positions 0 and 2 give a flag of 5.
        /// </summary>
        public void UpdateConfiguration()
        {
            m_cfg.minimized = Minimized;
            m_cfg.potOrder.Clear();
            m_cfg.expandedPotsFlag = 0;

            for (int i = 0; i < Pots.Count; i++)
            {
                // The as-cast expects every child to be a SessionPotWPF.
                SessionPotWPF _pot = Pots[i] as SessionPotWPF;
                m_cfg.potOrder.Add(_pot.Cfg.sessionSourceId);
                m_cfg.ExpandPot(i, _pot.PotDataContext.Expanded);
            }
        }
        // functions regarding getting and setting members

        public bool Expanded
        {
            get
            {
                // btnMinimize's handlers change the same visibility, so this property reflects
                // that toggle as well.
                return dpPots.Visibility == Visibility.Visible;
            }
            set
            {
                dpPots.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public override UIElementCollection Pots
        {
            get
            {
                // This is the live child collection, so index order is docking order, with the
                // master pot at index 0.
                return dpPots.Children;
            }
        }
        public bool Selected
        {
            get
            {
                return m_selected;
            }
            set
            {
                // Only a real change acts. Deselecting also clears every pot's selection, then the
                // border color is switched and SelectionChanged is raised.
                if (m_selected != value)
                {
                    m_selected = value;
                    if (!m_selected) UnselectAllPots();
                    bdSession.BorderBrush = m_selected ? new SolidColorBrush(System.Windows.Media.Color.FromRgb(9, 157, 220)) : new SolidColorBrush(System.Windows.Media.Color.FromRgb(160, 160, 160));

                    OnSelectionChanged();
                }
            }
        }
        public void Minimize(bool minimize)
        {
            // Only flips the toggle; btnMaximized's Checked or Unchecked handler then sets
            // Minimized, and through it every pot.
            btnMaximized.IsChecked = minimize;
        }
        public override void Scale(int factor)
        {
            dpPots.LayoutTransform = GetScaleTransform(factor);
        }
        public bool Minimized
        {
            get
            {
                return m_minimized;
            }
            set
            {
                // Reapplied to all pots even when the value is unchanged.
                m_minimized = value;
                MinimizeOrMaximizeAllPots();
            }
        }
        private void MinimizeOrMaximizeAllPots()
        {
            foreach (SessionPotWPF pot in Pots)
                pot.Minimized = m_minimized;
        }
        /// <summary>
        /// True moves the panel toward index 0 and false toward the end; at the edge nothing
        /// happens. Example: moving up from index 2 removes the panel and reinserts it at 1.
        /// </summary>
        private void MoveUpDown(bool direction)
        {
            // Works only when the parent is a Panel; otherwise the call does nothing.
            Panel parent = Parent as Panel;
            if (parent != null)
            {
                int index = parent.Children.IndexOf(this);
                int pos = direction ? 0 : parent.Children.Count - 1;
                int step = direction ? -1 : 1;
                if (index == pos) return;
                parent.Children.Remove(this);
                parent.Children.Insert(index + step, this);
            }
        }
        private void UnselectAllPots()
        {
            foreach (SessionPotWPF pot in dpPots.Children)
                if (pot.Selected) pot.Selected = false;
        }
        private void UnselectAllPotsExcept(SessionPotWPF exceptPot)
        {
            foreach (SessionPotWPF pot in dpPots.Children)
                if (pot.Selected && pot != exceptPot) pot.Selected = false;
        }

        /// <summary>
        /// Shows the name dialog prefilled with m_cfg.name. While the entered name belongs to
        /// another session and differs from the current name, it warns and asks again; Cancel
        /// leaves everything unchanged. On success, the label, the configuration and the row's
        /// pName are all updated.
        /// </summary>
        private void Rename()
        {
            string nameString = m_cfg.name;
            System.Windows.Point p = lblSessionName.PointToScreen(new System.Windows.Point(0,0));
            System.Drawing.Point wp = new System.Drawing.Point((int)p.X, (int)p.Y);
            DbStdName usernamedialog = new DbStdName();
            usernamedialog.SelectTextWhenDoubleClick = true;
            System.Windows.Forms.DialogResult result = usernamedialog.ShowDialog(false, nameString, "SESS_RENAME_CAPTION", "SESS_RENAME", true); 
            // The text is read whatever the result, but it is used only when the result is OK.
            nameString = usernamedialog.textBox1.Text;
            if (result == System.Windows.Forms.DialogResult.OK && nameString != null)
            {
                ELLELIX_SEST_SESSIONS_Entity sessionEntity = new ELLELIX_SEST_SESSIONS_Entity(SessionHolder.Row);
                // The filter excludes this session's own row, so its current name is not counted
                // as a duplicate.
                string where_clause = String.Format("{0} <> {1}", ELLELIX_SEST_SESSIONS.SessionId.ColumnName, sessionEntity.SessionId);
                while (ZaldeDex.Common.Utils.NameExists(nameString, "ELLELIX_SEST_SESSIONS", "pName", where_clause) && nameString != m_cfg.name)
                {
                    MessageBox.Show(string.Format(CommonUtils.National.GetText("DLG_NAME_ALREADY_EXISTS"), nameString));
                    // Only Cancel aborts the re-prompt; any other result checks the new text
                    // again.
                    if (usernamedialog.ShowDialog(false, nameString) == System.Windows.Forms.DialogResult.Cancel)                        
                        return;
                    nameString = usernamedialog.textBox1.Text;
                }
                tbSessionName.Text = nameString;
                m_cfg.name = nameString;
                // SafeRowSet drops the write if a database load is in progress.
                SessionHolder.SafeRowSet(SIndices.pName, nameString);
            }
        }

        // functions regarding firing new events
        protected void OnSelectionChanged()
        {
            // Raised only from the Selected setter, after the border has been updated.
            if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }

        // handlers
        void pot_ChangeSelection(object sender, ChangeSelectionEventArgs args)
        {
            // The panel sets the pot's selection itself. A single select clears the other pots,
            // while a multi-selection keeps them.
            args.Pot.Selected = args.Select;
            if (args.Select && !args.MultiSelection)
            {
                UnselectAllPotsExcept(args.Pot);
            }
        }        
        private void UserControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // PreviewMouseLeftButtonDown tunnels, so a left click anywhere in the panel, including
            // on a pot, selects the panel first.
            Selected = true;
            this.Focus();
        }        
        private void gMain_DragEnter(object sender, DragEventArgs e)
        {
            // Refuses the drag when the "data" format is missing or when the event source is the
            // handling element itself; otherwise the effects stay as they were.
            if (!e.Data.GetDataPresent(c_dragDropKey) || sender == e.Source)
                e.Effects = DragDropEffects.None;            
        }
        private void gMain_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(c_dragDropKey))
            {
                // The as-cast gives null if the payload is not a List<object>; the objects are
                // passed with this session's id.
                List<object> objects = e.Data.GetData(c_dragDropKey) as List<object>;
                SessionOperation.InsertSources(Cfg.id, objects);
            }
        }
        
       
        private void btnRemove_Click(object sender, RoutedEventArgs e) // prop
        {
            if (m_ignoreAction) return;
                        
            m_ignoreAction = true;
            string stateString = CommonUtils.National.GetText("SESS_REMOVESESSION");
            string stateStringCaption = CommonUtils.National.GetText("SESS_REMOVESESSION_CAPTION");
            MessageBoxResult msgResult = MessageBox.Show(stateString, stateStringCaption, MessageBoxButton.YesNo, MessageBoxImage.Warning);
            // Remove runs only after the user answers Yes; if it returns false, the guard is
            // cleared.
            if (msgResult == MessageBoxResult.Yes && Remove())
            {
                // Deletion runs as the "DeleteSession" task with this session's id. Its callback
                // checks the save state, then deselects the panel and releases the guard.
                DbXmlExecutor.Execute("DeleteSession",
                    delegate(DbXmlTask task)
                    {
                        if (!DbMain.CheckSaved(false, false))
                            throw new Exception("Error occured while checking that database is saved!");

                        Selected = false;
                        m_ignoreAction = false;
                        
                    }, new object[] { m_cfg.id, false });
            }
            else
                m_ignoreAction = false;
        }
        
        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            MoveUpDown(false);
        }              
        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            MoveUpDown(true);
        }
        private void btnMinimize_Checked(object sender, RoutedEventArgs e)
        {
            // Hides the whole pot dock without touching Minimized, which instead minimizes each
            // pot through btnMaximized.
            dpPots.Visibility = Visibility.Collapsed;
        }        
        private void btnMinimize_Unchecked(object sender, RoutedEventArgs e)
        {
            dpPots.Visibility = Visibility.Visible;
        }
        private void lblSessionName_MouseDoubleClick(object sender, MouseButtonEventArgs e) // prop
        {
            Rename();
        }       
        
        private void sessionProp_ContextMenuOpening(object sender, ContextMenuEventArgs e) // prop
        {            
            // Counts the selected pots, so "remove pots" is offered only when at least one is
            // selected.
            int num = this.Pots.Cast<SessionPotWPF>().Count(pot => pot.Selected);
            miRemovePots.Visibility = num > 0 ? Visibility.Visible : Visibility.Collapsed;
            // When no menu item is visible, marking the event handled keeps the empty menu from
            // opening.
            e.Handled = cmMenu.Items.Cast<UIElement>().Count(menu => menu.Visibility == Visibility.Visible) == 0;
        }
        private void miRemovePots_Click(object sender, RoutedEventArgs e)
        {
            // ToList finishes the selection query before any pot's Remove runs.
            this.Pots.Cast<SessionPotWPF>().Where(pot => pot.Selected).ToList().ForEach(pot => pot.Remove());
        }
        
        private void miRenameSession_Click(object sender, RoutedEventArgs e) // prop
        {
            Rename();
        }                
        private void sessionProp_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Selecting on right-button down makes this panel the selected one before its context
            // menu opens.
            Selected = true;            
        }

        private void iudChannel_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e) // prop
        {
            if (iudChannel.Value.HasValue)
            {
                // Converts back to zero-based: a shown channel of 3 is stored as 2.
                SessionHolder.SafeRowSet(SIndices.Channel, iudChannel.Value.Value - 1);
            }
        }

        private void iudPriority_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e) // prop
        {
            if (iudPriority.Value.HasValue)
            {
                // Priority is stored exactly as shown.
                SessionHolder.SafeRowSet(SIndices.Priority, iudPriority.Value.Value);
            }
        }

        private void btnMaximized_Checked(object sender, RoutedEventArgs e)
        {
            Minimized = true;
        }

        private void btnMaximized_Unchecked(object sender, RoutedEventArgs e)
        {
            Minimized = false;
        }

        private void nudFade_ValueChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            if (nudFade.Value.HasValue)
            {
                // Fade time is stored exactly as shown.
                SessionHolder.SafeRowSet(SIndices.MasterFadeTime, nudFade.Value.Value);
            }
        }
    }
}
