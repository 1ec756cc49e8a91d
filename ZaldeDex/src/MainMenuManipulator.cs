/*
 * Drives the main menu's buttons from the navigator's logic structure and keeps button selection,
 * the open view and history navigation in step. Fill binds level-0 definitions to existing buttons
 * by text, groups child definitions under their level-0 parent, and records nodes that GetNode
 * searches when Prev or Next return a history item. A selection made by the user reaches
 * SetButton, which starts a 1 ms timer; the tick opens the selected button's view through SetAct
 * and stores it as the start view. The m_Filling flag and temporary unsubscription keep selection
 * changes made in code from re-entering these handlers. Per-button preferences are XML-serialized
 * to a file in the storage's config folder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Wrapper;

using System.Xml.Serialization;
using CommonUtils;
using CommonUtils.Navigator;
using CommonAppAPI;

namespace ZaldeDex
{
    public class MainMenuManipulator: CommonManipulator
    {
        MainMenuButtonsManager m_Buttons;
        /// <summary>
        /// Child definitions of each bound level-0 button, rebuilt by Fill; GetNode indexes it with
        /// every non-null node, and each such node was added here in Fill.
        /// </summary>
        Dictionary<MainMenuButton, List<CommonControlDef>> m_SubButtons;
        /// <summary>
        /// Lookup table for GetNode in structure order; a level-0 definition with no button of the
        /// same text still gets an entry, with a null node.
        /// </summary>
        List<NodeDef> m_Nodes;
        SelectedButtonsPref m_SelButtonsPref;
        AppStorage m_SelButtonsStorage;

        Wrapper.WrapperVoidDel m_SaveDel, m_UndoDel;
        /// <summary>
        /// True while Fill runs, so both selection callbacks ignore the changes Fill makes itself.
        /// </summary>
        bool m_Filling;

        // Timer for delay before execute program

        Timer m_ButtonDelay;


        public MainMenuManipulator(CommonNavigator navigator, 
            Wrapper.WrapperVoidDel saveDel, Wrapper.WrapperVoidDel undoDel,             
            AppStorage storage, MainMenuButtonsManager buttons, LogicStructure structure)
            : base(navigator)
        {
            m_Filling = false;

            // A 1 ms WinForms timer defers opening a view until the selection change has finished;
            // Start on a timer that is already enabled does not restart it, so several SetButton
            // calls before the tick give one tick that uses the last stored button.
            m_ButtonDelay = new Timer();
            m_ButtonDelay.Tick += new EventHandler(t_Tick);
            m_ButtonDelay.Interval = 1;
            m_ButtonDelay.Enabled = false;

            SetLogicStructureControl(structure);

            m_Buttons = buttons;
            m_Buttons.SelectedButtonChanged += new ThreeStateButtonsManager.SelectedButtonChangedDel(m_Buttons_SelectedButtonChanged); ;
            m_Buttons.BeforeSelectedButtonChanged += new ThreeStateButtonsManager.BeforeSelectedButtonChangedDel(m_Buttons_BeforeSelectedButtonChanged); ;

            m_SubButtons = new Dictionary<MainMenuButton,List<CommonControlDef>>();
            m_Nodes = new List<NodeDef>();

            m_SaveDel = saveDel;
            m_UndoDel = undoDel;

            // The folder must exist before LoadSettings reads, and SaveSettings writes, the
            // preferences file inside it.
            if (!System.IO.Directory.Exists(storage.GetConfigPath()))
            {
                System.IO.Directory.CreateDirectory(storage.GetConfigPath());
            }

            m_SelButtonsStorage = storage;
            
            // Storage must be assigned before this call, because the file path comes from it.
            this.LoadSettings();
        }
        
        public MainMenuButtonsManager ButtonManager
        {
            get { return m_Buttons; }
        }

        private void LoadSettings()
        {
            Serializer.Deserialize<SelectedButtonsPref>(
                m_SelButtonsStorage.GetConfigFilePath(m_SelButtonsIniFileName), ref m_SelButtonsPref);
        }

        /// <summary>
        /// Not called in this class; the owner calls it to persist the button preferences.
        /// </summary>
        public void SaveSettings()
        {
            Serializer.Serialize<SelectedButtonsPref>(
                m_SelButtonsStorage.GetConfigFilePath(m_SelButtonsIniFileName), m_SelButtonsPref);
        }

        /// <summary>
        /// abort is set to false and never to true, so the change always goes ahead; the handler
        /// only decides whether pending database changes are saved or undone before a sessions view
        /// is entered. The target's Def must be a DbBasicViewDef, or the cast throws.
        /// </summary>
        void m_Buttons_BeforeSelectedButtonChanged(ref bool abort, Control beforeButton, Control afterButton)
        {
            if (m_Filling)
                return;

            abort = false;

            MainMenuButton afterBtn = afterButton as MainMenuButton;
            if (afterBtn != null && afterBtn.CheckState == CheckState.Checked && afterBtn.Def != null)
            {
                // Only these two view keys trigger the prompt; any other checked button passes
                // straight through.
                if (((DbBasicViewDef)afterBtn.Def).m_Text == "TREE_SESSIONS" || 
                    ((DbBasicViewDef)afterBtn.Def).m_Text == "TREE_SESSIONS_WPF")
                {
                    if (DbMain.HasChanges(true))
                    {
                        DbYesNoTaskDialog dlg = new DbYesNoTaskDialog("COMMON_APP_NAME", "SESSIONS_NEED_SAVE_DB_HEADER", "SESSIONS_NEED_SAVE_DB_TEXT", true);
                        // Cancel runs the undo delegate and any other result runs the save
                        // delegate; in both cases the selection still changes.
                        if (dlg.ShowDialog() == DialogResult.Cancel)
                        {
                            m_UndoDel();
                            return;
                        }
                        else m_SaveDel();
                    }
                }
            }
        }

        void m_Buttons_SelectedButtonChanged(Control button)
        {
            // Fill sets m_Filling while it changes the selection and then calls SetButton itself
            // once, so this guard prevents a second delayed open.
            if (m_Filling)
                return;

            SetButton(button);
        }
                    
        /// <summary>
        /// Entry of m_Nodes: the type and parameter of a level-0 definition and its button, or null
        /// when no button carries its text.
        /// </summary>
        private class NodeDef
        {
            public Type m_Type;
            public object m_Parameter;
            public object m_Node;
            
            public NodeDef(Type type, object parameter, object node)
            {
                m_Parameter = parameter;
                m_Type = type;
                m_Node = node;
            }
        }

        /// <summary>
        /// List item that GetNode returns for a matching child definition; its text is the
        /// localized m_Text when that is not empty.
        /// </summary>
        public class SubNode : ListViewItem
        {
            public CommonControlDef m_Def;
            public SubNode(CommonControlDef def)
            {
                if (def == null)
                    throw new ArgumentNullException("Parameter 'def' cannot be null.");

                m_Def = def;
                if (!string.IsNullOrEmpty(def.m_Text))
                    this.Text = National.GetText(def.m_Text);
            }
        }

        /// <summary>
        /// The public parameterless constructors on these preference classes let XmlSerializer
        /// create them; defaults are empty strings and an empty sub node.
        /// </summary>
        [Serializable()]
        public class SelectedSubNodeDef
        {
            public string m_Text;
            public string m_Par;

            public SelectedSubNodeDef()
            {
                m_Text = "";
                m_Par = "";
            }

            public SelectedSubNodeDef(string text, string par)
            {
                m_Text = text;
                m_Par = par;
            }
        }

        [Serializable()]
        public class SelectedBtnDef
        {
            public string m_Text;
            public SelectedSubNodeDef m_SubNode;

            public SelectedBtnDef()
            {
                m_Text = "";
                m_SubNode = new SelectedSubNodeDef();
            }

            /// <summary>
            /// Refill passes null here, so the entries it adds have no sub node.
            /// </summary>
            public SelectedBtnDef(string text, SelectedSubNodeDef def)
            {
                m_Text = text;
                m_SubNode = def;
            }
        }

        [Serializable()]
        public class SelectedButtonsPref
        {
            public List<SelectedBtnDef> m_SelectedButtonsDefs;

            public SelectedButtonsPref()
            {
                m_SelectedButtonsDefs = new List<SelectedBtnDef>();
            }

            /// <summary>
            /// Linear search returning the first entry with exactly this text, or null.
            /// </summary>
            public SelectedBtnDef Get(string text)
            {
                foreach (SelectedBtnDef def in m_SelectedButtonsDefs)
                {
                    if (def.m_Text == text)
                        return def;
                }

                return null;
            }

            /// <summary>
            /// Only level-0 definitions count, matched by text.
            /// </summary>
            private bool Contains(SelectedBtnDef seldef, CommonControlDef[] defs)
            {
                foreach (CommonControlDef def in defs)
                {
                    if (def.m_Level == 0 &&
                        def.m_Text == seldef.m_Text)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Syncs the stored list with the navigator's level-0 definitions: adds an entry for
            /// each new text, then drops entries with no level-0 match. Example: stored A and X
            /// with structure A and B gives A, X, B after the first loop and A, B after the second.
            /// </summary>
            public void Refill(CommonNavigator navigator)
            {
                if (navigator == null)
                    return;

                CommonControlDef[] defs = navigator.GetLogicStructure();

                foreach (CommonControlDef def in defs)
                {
                    if (def.m_Level == 0)
                    {
                        if (Get(def.m_Text) == null)
                        {
                            m_SelectedButtonsDefs.Add(new SelectedBtnDef(def.m_Text, null));
                        }
                    }
                }

                // Iterates backwards so removing an entry does not shift the ones still to visit.
                for (int i = m_SelectedButtonsDefs.Count - 1; i > -1; i--)
                {
                    SelectedBtnDef seldef = m_SelectedButtonsDefs[i];
                    if (!Contains(seldef, defs))
                    {
                        m_SelectedButtonsDefs.Remove(seldef);
                    }
                }
            }
        }

        // for file selected button
        static string m_SelButtonsIniFileName = "OutlookButtonMng.xml";

        #region "Fill"

        /// <summary>
        /// Matches a saved sub node to a definition by text; for a DbBasicViewDef the parameter
        /// must also match by ToString, a null parameter matching an empty string, so parameter 5
        /// matches "5". Other definition types match on text alone. sel_btn.m_SubNode must not be
        /// null.
        /// </summary>
        private bool Compare(SelectedBtnDef sel_btn, CommonControlDef def)
        {
            if (sel_btn.m_SubNode.m_Text == def.m_Text)
            {
                if (def is DbBasicViewDef)
                {
                    DbBasicViewDef viewDef = (DbBasicViewDef)def;
                    if (viewDef.m_Parameter == null && sel_btn.m_SubNode.m_Par == "")
                        return true;

                    return viewDef.m_Parameter != null && viewDef.m_Parameter.ToString() == sel_btn.m_SubNode.m_Par;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Same parameter rule as Compare: the parameter's ToString, or an empty string when it is
        /// null or the definition is not a DbBasicViewDef.
        /// </summary>
        private string GetParString(CommonControlDef def)
        {
            if (def is DbBasicViewDef)
            {
                DbBasicViewDef viewDef = (DbBasicViewDef)def;
                if (viewDef.m_Parameter != null)
                    return viewDef.m_Parameter.ToString();

                return "";
            }

            return "";
        }

        /// <summary>
        /// Looks up the saved entry keyed by the selected button's Tag string; null when nothing is
        /// selected, the Tag is not a string, or no entry has that text.
        /// </summary>
        private SelectedBtnDef GetSelOutlBtn()
        {
            if (m_Buttons.SelectedButton != null)
            {
                // Nahrat ostatni vybrane tlacitko v outlooku pro danou polozku stromu.
                string tag = m_Buttons.SelectedButton.Tag as string;
                if (tag != null)
                {
                    return m_SelButtonsPref.Get(tag);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns without changing state when the navigator has no structure. Otherwise rebuilds
        /// m_SubButtons and m_Nodes, binds level-0 definitions to buttons found by text, and picks
        /// the start button: the one whose string Tag equals startUserControlText, else the button
        /// at index 0. Two level-0 definitions bound to the same button make the dictionary Add
        /// throw.
        /// </summary>
        public override void Fill(string startUserControlText, ItemCreator createItem)
        {
            // odstraneni jiz drive vyplnenych polozek
            CommonControlDef[] controlDefs = m_Navigator.GetLogicStructure();
            if (controlDefs == null)
                return;

            // !!! preventing double call from selected changed call back !!!
            m_Filling = true;

            // procisteni uzlu
            m_SubButtons.Clear();
            m_Nodes.Clear();

            // nastaveni ulozenych
            m_SelButtonsPref.Refill(m_Navigator);

            // prebrani definic controlu
            ThreeStateButton startUserControlBtn = null;

            Dictionary<CommonControlDef, MainMenuButton> dictLevel0 = new Dictionary<CommonControlDef, MainMenuButton>();

            foreach (CommonControlDef def in controlDefs)
            {
                // zalozeni uzlu(tlacitek)
                if (def.m_Level == 0)
                {
                    MainMenuButton current = m_Buttons.GetButton(def.m_Text) as MainMenuButton;
                    if (current != null && def.m_Level == 0)
                    {
                        current.Def = def;
                        if ((current.Tag != null) && (current.Tag is string) &&
                            ((string)current.Tag == startUserControlText))
                            startUserControlBtn = current;

                        m_SubButtons.Add(current, new List<CommonControlDef>());
                        dictLevel0.Add(def, current);
                    }


                    // definice zadanych promenych polozek (uzel)
                    // jde o jakykoliv typ uzlu
                    if (def is DbBasicViewDef)
                    {
                        // The node is the bound button, or null when none was found; GetNode skips
                        // the child search for null nodes.
                        m_Nodes.Add(new NodeDef(def.m_Type, ((DbBasicViewDef)def).m_Parameter, current));
                    }
                    else if (def != null)
                    {
                        m_Nodes.Add(new NodeDef(def.m_Type, null, current));
                    }
                }
                else
                {
                    // zalozeni dalsich podpolozek (tlacitek => subsub...)
                    // naplneni tlacitek v rozbalenych tlacitcich
                    CommonControlDef parentDef = CommonControlDef.GetParentDef(controlDefs, def);
                    MainMenuButton parentBtn = null;
                    // Only children whose parent is a bound level-0 definition are kept; a
                    // definition whose parent sits at level 1 or deeper finds no entry and is
                    // dropped.
                    if (dictLevel0.TryGetValue(parentDef, out parentBtn))
                    {
                        List<CommonControlDef> defs = null;
                        if (m_SubButtons.TryGetValue(parentBtn, out defs))
                        {
                            defs.Add(def);
                        }
                    }
                }
            }

            if (startUserControlBtn == null)
                startUserControlBtn = m_Buttons[0] as MainMenuButton;

            // The handlers ignore this selection change because m_Filling is still true; SetButton
            // then starts the delayed open explicitly.
            SetSelButton(startUserControlBtn);
            SetButton(startUserControlBtn);

            m_Filling = false;
        }

        /// <summary>
        /// Stops the timer first so it fires once per Start. The null checks use the stored
        /// m_Button, but the definition opened is taken from the manager's current selection and
        /// cast to DbBasicViewDef; its text is kept as the start view in the app preferences.
        /// </summary>
        void t_Tick(object sender, EventArgs e)
        {
            m_ButtonDelay.Stop();

            // akce po disable - interval.
            MainMenuButton btn = m_Button as MainMenuButton;
            if (btn != null && btn.Def != null)
            {
                DbBasicViewDef def = (DbBasicViewDef)((MainMenuButton)m_Buttons.SelectedButton).Def;
                this.SetAct(def);

                // ulozeni posledniho stavu.
                AppMain.m_AppPref.m_StartView = def.m_Text;
            }
        }

        Control m_Button;

        void SetButton(Control button)
        {
            m_Button = button;
            m_ButtonDelay.Start();
        }

        public void Clear()
        {
            m_Navigator.CloseActControl();
        }

        /// <summary>
        /// A null button also closes the active control through Clear.
        /// </summary>
        public void SetSelButton(ThreeStateButton btn)
        {
            m_Buttons.SelectedButton = btn;
            if (btn == null)
                Clear();
        }

        public override void SelectedUserControlChanged(CommonControlDef def)
        {
            SetAct(def);
        }

        /// <summary>
        /// Closes the current control before opening the one for def, then rebuilds the logic
        /// structure from def's type, parameter and jump parameter; def must be a DbBasicViewDef
        /// whenever a structure exists.
        /// </summary>
        private void SetAct(CommonControlDef def)
        {
            this.m_Navigator.CloseActControl();
            m_Navigator.SetActControl(def);
            if (this.m_Navigator.LogicStructure != null)
            {
                LogicStructure logicstr = this.m_Navigator.LogicStructure;
                CommonControlDef[] list = DbBasicViewDef.GetStructure(
                    this.m_Navigator.GetLogicStructure(),
                    def.m_Type,
                    ((DbBasicViewDef)def).m_Parameter,
                    ((DbBasicViewDef)def).m_JumpParameter
                );
                logicstr.Set(list);
            }
        }

        /// <summary>
        /// Finds what represents a view of the given type: a level-0 button if its node matches,
        /// else a new SubNode for a matching child of a bound button, with parent set to that
        /// button. With useParameter the parameter must match by Equals, except that child
        /// definitions other than DbBasicViewDef match on type alone. Nodes are tried in Fill
        /// order, and a node's own match is checked before its children.
        /// </summary>
        private object GetNode(Type type, object parameter, bool useParameter, ref MainMenuButton parent)
        {
            foreach (NodeDef nd in m_Nodes)
            {
                // Reset for each node so a parent left by an earlier node without a match is not
                // returned.
                parent = null;
                if (nd.m_Type == type)
                {
                    if (!useParameter)
                        return nd.m_Node;
                    else if (Equals(nd.m_Parameter, parameter))
                        return nd.m_Node;
                }

                if (nd.m_Node != null)
                {
                    foreach (CommonControlDef def in m_SubButtons[(MainMenuButton)nd.m_Node])
                    {
                        parent = (MainMenuButton)nd.m_Node;
                        if (def.m_Type == type)
                        {
                            if (!useParameter)
                                return new SubNode(def);
                            else if (def is DbBasicViewDef && !object.Equals(((DbBasicViewDef)def).m_Parameter, parameter))
                                continue;
                            else
                                return new SubNode(def);
                        }
                    }
                }
            }

            parent = null;
            return null;
        }

        /// <summary>
        /// Rebuilds the logic structure for a history item from its control's type, plus its
        /// parameter when it is a DbBasicViewHistoryItem; no jump parameter is passed.
        /// </summary>
        void SetActStructure(CommonStateItem item)
        {
            if (m_Navigator.LogicStructure != null)
            {
                if (item is DbBasicViewHistoryItem)
                {
                    LogicStructure log = m_Navigator.LogicStructure;
                    CommonControlDef[] list = DbBasicViewDef.GetStructure(
                        m_Navigator.GetLogicStructure(),
                        item.m_UserControl.GetType(),
                        ((DbBasicViewHistoryItem)item).m_Parameter,
                        null
                    );
                    log.Set(list);
                }
                else if (item != null)
                {
                    LogicStructure log = m_Navigator.LogicStructure;
                    CommonControlDef[] list = DbBasicViewDef.GetStructure(
                        m_Navigator.GetLogicStructure(),
                        item.m_UserControl.GetType(),
                        null,
                        null
                    );
                    log.Set(list);
                }
            }
        }

        /// <summary>
        /// Restores a history item without reopening it: selects the matching button, or the parent
        /// of a matching child, then updates the structure. Nothing changes when no node matches.
        /// </summary>
        private void SetAct(CommonStateItem item)
        {
            if (item == null)
                return;

            MainMenuButton parent = null;
            object node = null;
            if (item is DbBasicViewHistoryItem)
                node = GetNode(item.m_UserControl.GetType(), ((DbBasicViewHistoryItem)item).m_Parameter, true, ref parent);
            else if (item != null)
                node = GetNode(item.m_UserControl.GetType(), null, false, ref parent);
            if (node != null)
            {
                if (node is MainMenuButton)
                {
                    // Detaching the handler around the assignment keeps the change from starting
                    // the delayed open, which would close the control just restored; a new
                    // delegate with the same target and method removes the subscribed one. The
                    // before-change handler still runs.
                    m_Buttons.SelectedButtonChanged -= new ThreeStateButtonsManager.SelectedButtonChangedDel(m_Buttons_SelectedButtonChanged);
                    m_Buttons.SelectedButton = (ThreeStateButton)(MainMenuButton)node;
                    m_Buttons.SelectedButtonChanged += new ThreeStateButtonsManager.SelectedButtonChangedDel(m_Buttons_SelectedButtonChanged);
                }
                else if (node is SubNode && parent != null)
                {
                    m_Buttons.SelectedButtonChanged -= new ThreeStateButtonsManager.SelectedButtonChangedDel(m_Buttons_SelectedButtonChanged);
                    m_Buttons.SelectedButton = (ThreeStateButton)parent;
                    m_Buttons.SelectedButtonChanged += new ThreeStateButtonsManager.SelectedButtonChangedDel(m_Buttons_SelectedButtonChanged);
                }
                SetActStructure(item);
            }
        }

        /// <summary>
        /// Steps back in the base history and reflects the returned item; a null item does nothing.
        /// </summary>
        public void Prev()
        {
            SetAct(base.Prev());
        }

        public void Next()
        {
            SetAct(base.Next());
        }
        #endregion
    }
}
