/*
 * Hosts a vertical panel of session controls, each holding pots, and routes keyboard and mouse
 * input to them. Init registers the database parameters and hands their ids to a DbAssignSession
 * that fills the panel. When that object reports that all data is filled, the saved configuration
 * reorders sessions and pots and restores the selection. A form-level message filter is attached
 * once the outermost control is placed in a form; it tracks modifier keys, turns key presses into
 * mapped UI actions on the selected session and pots, and handles clicks that change session and
 * pot selection. The selected session id is published as the provided parameter "SessionId", and
 * saving the custom configuration records session order and selection, while Clean, run before
 * suspend and dispose, detaches the filter and the static accessor.
 */
using ZaldeDex.Common;
using Utils = ZaldeDex.Common.Utils;
using ZaldeDex.Sessions;
using ZaldeDex.Sessions.Pots;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Wrapper;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.Components;


namespace ZaldeDex.Sessions
{
    /// <summary>
    /// Implements user control for possesions session editing.
    /// </summary>
    public partial class SessionsMain : NetSpkMainView
    {
        /// <summary>
        /// Windows virtual-key codes and window message ids used by the message filter, plus
        /// modifier flags that are ORed into a key code to form the combined key values the action
        /// manager maps.
        /// </summary>
        internal struct Consts
        {
            public const int VK_SHIFT = 0x10;
            public const int VK_CONTROL = 0x11;
            public const int VK_MENU = 0x12;

            /// <summary>
            /// The modifier flags sit above 0xFFFF, so they never overlap a key code; for example
            /// shift plus right arrow gives 0x10000 | 0x27 = 0x10027.
            /// </summary>
            public const int shiftFlag = 0x10000;
            public const int controlFlag = 0x20000;
            public const int altFlag = 0x40000;

            public const int WM_LBUTTONDOWN = 0x0201;
            public const int WM_RBUTTONDOWN = 0x0204;
            public const int WM_KEYDOWN = 0x0100;
            public const int WM_KEYUP = 0x0101;
            public const int WM_MOUSEWHEEL = 0x020A;

            public const int KEY_PGUP = 0x21;
            public const int KEY_PGDOWN = 0x22;
            public const int KEY_LEFT_ARROW = 0x25;
            public const int KEY_UP_ARROW = 0x26;
            public const int KEY_RIGHT_ARROW = 0x27;
            public const int KEY_DOWN_ARROW = 0x28;
            public const int KEY_DELETE = 0x2E;
        }

        /// <summary>
        /// Persisted per-view configuration: the session configurations in display order and the id
        /// of the session to reselect, where -1 means none.
        /// </summary>
        public class SessionsMainCfg : DbCustomItem
        {
            public LinkedList<SessionPropConfig> orderedSessionProps = new LinkedList<SessionPropConfig>();
            public decimal selectedSession = -1;
        }

        /// <summary>
        /// Set by the load and save config handlers; it stays null when no stored item of this type
        /// was supplied, in which case data loading falls back to selecting the first session.
        /// </summary>
        private SessionsMainCfg m_Cfg;

        private DbAssignSession m_sessAss;

        /// <summary>
        /// Shared by all instances so the static InsertSession can reach the database; it is set at
        /// the end of Init and cleared by Clean, so it holds the accessor of whichever instance did
        /// either last.
        /// </summary>
        static DbAccessor sm_accessor = null;

        /// <summary>
        /// Provides access the selected session.
        /// </summary>
        public SessionProp SelectedSession
        {
            get { return m_selectedSession; }
            // Only a real change raises SelectedSessionChanged and republishes the session id, so
            // assigning the same session again, including null over null, does nothing.
            protected set
            {
                if( m_selectedSession != value )
                {
                    m_selectedSession = value;

                    if( SelectedSessionChanged != null )
                        SelectedSessionChanged(this, new EventArgs());

                    // UpdateSessionPar ignores null, so clearing the selection raises the event
                    // but publishes no new id here.
                    UpdateSessionPar();
                }
            }
        }

        /// <summary>
        /// Manages key mappings.
        /// </summary>
        private UIActionsManager m_uiActionsManager;

        /// <summary>
        /// Represents actions mapping to keys.
        /// </summary>
        private Dictionary<string, IUIAction> m_uiActions = new Dictionary<string, IUIAction>();

        // occurs when master pot for selected session goes up or down
        // subscribers then knows which SessionProp is selected, which one was previously selected
        public EventHandler SelectedSessionPotChanged = null;
        [Browsable(true)]
        public EventHandler SessionLoaded;
        /// <summary>
        /// Represents last selected session. No need to keep track of other item.
        /// </summary>
        private SessionProp m_selectedSession;
        // occurs when user selects another session
        public event EventHandler SelectedSessionChanged;
        // control key is pressed
        private bool shiftKey = false;
        private bool ctrlKey = false;
        private bool altKey = false;
        /// <summary>
        /// Combined modifier flags from Consts, ORed with a virtual-key code before each action
        /// lookup.
        /// </summary>
        private int sysKeys = 0;

        // dictionay whith lists of selected pots for each session (for multi-pot-operations)
        Dictionary<SessionPot, SessionProp> m_selectedPots = new Dictionary<SessionPot, SessionProp>();
        private CommonUtils.GrabComponent grabComponent1;
        private ImageList imageList1;
        /// <summary>
        /// Holds the SessionProp controls; its child order is the display order that
        /// SetDataFinished restores and the save handler stores.
        /// </summary>
        public FlowLayoutPanel flowLayoutPanel1;
        private IContainer components;


        /// <summary>
        /// Default cntructor for the component.
        /// </summary>
        public SessionsMain()
        {
            // Declares SessionsMainCfg as this view's custom configuration type, which the load
            // and save handlers cast the stored item to.
            AddCustomConfig(typeof(SessionsMainCfg), false);

            InitializeComponent();
            // The backing field already starts null, so this assignment raises no
            // SelectedSessionChanged event.
            SelectedSession = null;

            // BeforeSuspend is attached here while BeforeDispose is attached in
            // InitializeComponent; both lead to Clean.
            BeforeSuspend += SessionsMain_BeforeSuspend;
            
            // AutoSave is switched on while this view exists and switched off again in Clean.
            AdminMain.AutoSave = true;
        }

        #region Destructor

        void SessionsMain_BeforeSuspend()
        {
            Clean();
        }

        void SessionsMain_BeforeDispose()
        {
            Clean();
        }

        ~SessionsMain()
        {
            // Cleanup runs on suspend and dispose; the finalizer thread must not touch UI or shared state.
        }

        /// <summary>
        /// Undoes what Init and the constructor set up: auto-save, the static accessor, the
        /// selection and the message filter subscription, and records which session was selected.
        /// </summary>
        private void Clean()
        {
            AdminMain.AutoSave = false;

            // Clearing the static accessor makes InsertSession do nothing until an instance runs
            // Init again.
            sm_accessor = null;

            // The id is read before the next line clears the selection; read afterwards it would
            // always be -1.
            decimal selectedSessionId = (SelectedSession != null) ? SelectedSession.Cfg.id : -1;
            SelectedSession = null;

            // Detaches from the same form-level filter that parent_ParentChanged subscribed to;
            // without a form nothing is detached.
            IMessageFilterExt mf = FindForm() as IMessageFilterExt;
            if(mf != null)
                mf.PreFilterMessageOccured -= mf_PreFilterMessageOccured;

            // Stores the remembered id so a later SetDataFinished can reselect it; with nothing
            // selected it stores -1, which later selects the first session.
            if(m_Cfg != null)
                m_Cfg.selectedSession = selectedSessionId;
        }

        #endregion Destructor

        #region Init
        // Init function of this user control that initialize all DB stuff
        public override void Init()
        {
            base.Init();

            // add DB assignement
            int nId_sessionProps = AddNeededPar("ELLELIX_SEST_SESSIONS");
            int nId_sessionSources = AddNeededPar("ELLELIX_SEST_SESSIONS_SOURCES");
            int nId_sessionProps_info = AddNeededPar("ELLELIX_SEST_SESSIONS_INFO");
            int nId_sessionSources_info = AddNeededPar("ELLELIX_SEST_SESSIONS_SOURCES_INFO");
            int nId_sessionDests = AddNeededPar("ELLELIX_SEST_SESSIONS_DESTS");

            int nId_volSessionSources = AddVolatilePar("ELLELIX_SEST_SESSIONS_SOURCES_VOL");
            int nId_volSessionProps = AddVolatilePar("ELLELIX_SEST_SESSIONS_VOL");

            int nId_hwContES = AddNeededPar("ELLELIX_SEST_HW_SOURCES");
            int nId_playList = AddNeededPar("ELLELIX_SEST_PLAY_LISTS");
            // Playlist files are requested ordered by Priority ascending.
            int nId_playListFiles = AddNeededPar("ELLELIX_SEST_PLAY_LISTS_FILES", "", "", "", "Priority ASC");
            int nId_genContView = AddNeededPar("ELLELIX_SEST_GEN_VIEWS");
            int nId_genContViewFiles = AddNeededPar("ELLELIX_SEST_GEN_VIEW_FILES");
            
            int nId_swMixerUser = AddNeededPar("ELLELIX_SRVT_USERS");
            int nId_swMixerVirtualIn = AddNeededPar("ELLELIX_SRVT_VIRTUAL_INPUTS");
            int nId_swMixerPort = AddNeededPar("ELLELIX_SRVT_PORTS");

            int nId_conn = AddNeededPar("MEDIA_NET_SOURCE");

            int nId_Speakers = AddNeededPar("ELLELIX_SRVT_SPEAKERS");
            int nId_Terminals = AddNeededPar("ELLELIX_SRVT_GROUPS");

            // The ids are handed over by position, so this argument order must match the
            // DbAssignSession constructor, not the order of the calls above.
            // SelectedSessionPotChanged and SessionLoaded are delegate values taken as they are at
            // this moment; handlers added to those fields after Init do not reach the assignment
            // object, so subscribers must attach before Init.
            m_sessAss = new DbAssignSession(
                this,
                flowLayoutPanel1,
                SelectedSessionPotChanged,
                SessionPropSelectionChangeHandler,
                SessionLoaded,
                nId_sessionProps,
                nId_volSessionProps,
                nId_sessionSources,
                nId_volSessionSources,
                nId_hwContES,
                nId_playList,
                nId_playListFiles,
                nId_swMixerUser,
                nId_swMixerVirtualIn,
                nId_swMixerPort,
                nId_conn,
                nId_genContView,
                nId_genContViewFiles,
                nId_sessionProps_info,
                nId_sessionSources_info,
                nId_sessionDests,
                nId_Speakers,
                nId_Terminals
                );

            // Restores the saved order and selection once the assignment reports that all data is
            // filled.
            m_sessAss.SetDataFinished += sessAss_SetDataFinished;

            AddAssign(m_sessAss);

            // place mouse action filter on controling (main) dialog
            Control ctrl = this;
            // Walks up to the outermost control; the message filter needs the form, which exists
            // only once that control gets a parent, as detected in parent_ParentChanged.
            while(ctrl.Parent != null)
                ctrl = ctrl.Parent;

            ctrl.ParentChanged += parent_ParentChanged;

            // Reuses the application-wide key mapping when one already exists.
            InitializeActionManager();
            
            // Published last, so InsertSession can use the accessor only once the rest of Init has
            // run.
            sm_accessor = Accessor;
        }

        // when all data filled from staion, set session properties order, expand state and pot rder and expandstate acording saved configuration
        void sessAss_SetDataFinished(object sender, EventArgs e)
        {
            if(m_Cfg != null)
            {
                // i is the next panel position to fill; it follows the saved order and skips saved
                // ids that no longer have a control.
                int i = 0;
                foreach(SessionPropConfig spc in m_Cfg.orderedSessionProps)
                {
                    SessionProp sp = m_sessAss.GetSesionProp(spc.id);
                    if(sp != null)
                    {
                        // When more saved entries resolve than the panel has children, the extra
                        // ones are counted but not moved.
                        if(i < flowLayoutPanel1.Controls.Count)
                        {
                            flowLayoutPanel1.Controls.SetChildIndex(sp, i++);
                            // The saved configuration object replaces the control's own, so its
                            // expand state and pot order come from storage.
                            sp.Cfg = spc;
                            sp.Expand = spc.expanded;

                            int j = 0;
                            // j counts pots placed so far and is incremented before IsFlagSet, so
                            // the expand flag index is 1-based: the first pot in potOrder goes to
                            // position 0 and reads flag 1, the second goes to position 1 and reads
                            // flag 2.
                            foreach(decimal potId in spc.potOrder)
                            {
                                SessionPot pot = m_sessAss.GetSesionPot(potId);
                                if(pot != null)
                                {
                                    sp.flowLayoutPanel1.Controls.SetChildIndex(pot, j);
                                    pot.ExpandState = spc.IsFlagSet(++j)
                                        ? SessionPot.ExpandType.StandByExpanded
                                        : SessionPot.ExpandType.StandBy;
                                }
                            }

                            // The master pot is then forced to position 0, pushing the reordered
                            // pots down by one.
                            sp.flowLayoutPanel1.Controls.SetChildIndex(sp.MasterPot, 0);
                        }
                        else
                            i++;
                    }
                }

                // A stored id of -1 selects the first session; an id no longer present selects
                // nothing.
                SelectSessionById(m_Cfg.selectedSession, true);
            }
            else
                SelectSessionById(-1, true);
        }
        #endregion Init

        #region Update Actions and Keys

        /// <summary>
        /// Default key bindings, built only when no shared mapping exists; the id strings are the
        /// same ones DefineActions registers its actions under.
        /// </summary>
        private void MakeUIActionList()
        {
            // 131149 = 0x20000 (controlFlag) + 77, so ctrl with key 77 mutes the session, while
            // key 77 alone, on the next line, mutes pots.
            m_uiActionsManager.MapAction(
                /*virtual key & modifiers*/ 131149 /*ctrl+M*/, 
                "ELLELIX_ACTIONS_SESSION_MUTE"/*id of action string*/);

            m_uiActionsManager.MapAction(77, "ELLELIX_ACTIONS_SESSION_POT_MUTE");

            #region session pots
            m_uiActionsManager.MapAction(Consts.KEY_DELETE,                     "ELLELIX_ACTIONS_SESSION_POT_REMOVE");

            m_uiActionsManager.MapAction(Consts.KEY_UP_ARROW,                   "ELLELIX_ACTIONS_SESSION_POT_VOLUME_INCREMENT_SMALL");
            m_uiActionsManager.MapAction(Consts.KEY_DOWN_ARROW,                 "ELLELIX_ACTIONS_SESSION_POT_VOLUME_DECREMENT_SMALL");
            m_uiActionsManager.MapAction(Consts.KEY_PGUP,                       "ELLELIX_ACTIONS_SESSION_POT_VOLUME_INCREMENT_BIG");
            m_uiActionsManager.MapAction(Consts.KEY_PGDOWN,                     "ELLELIX_ACTIONS_SESSION_POT_VOLUME_DECREMENT_BIG");

            m_uiActionsManager.MapAction(Consts.KEY_RIGHT_ARROW,                "ELLELIX_ACTIONS_SESSION_POT_BALANCE_INCREMENT_SMALL");
            m_uiActionsManager.MapAction(Consts.KEY_LEFT_ARROW,                 "ELLELIX_ACTIONS_SESSION_POT_BALANCE_DECREMENT_SMALL");
            // With shift held the balance keys use the big steps; plain arrows use the small ones.
            m_uiActionsManager.MapAction(Consts.shiftFlag | Consts.KEY_RIGHT_ARROW, "ELLELIX_ACTIONS_SESSION_POT_BALANCE_INCREMENT_BIG");
            m_uiActionsManager.MapAction(Consts.shiftFlag | Consts.KEY_LEFT_ARROW, "ELLELIX_ACTIONS_SESSION_POT_BALANCE_DECREMENT_BIG");
            #endregion
        }

        /// <summary>
        /// When a mapping exists and its sessions manager is not empty, every instance shares that
        /// one manager. Otherwise a default manager is built and a new AdminActionMappingPref
        /// replaces whatever AdminMain held.
        /// </summary>
        private void InitializeActionManager()
        {
            if(AdminMain.m_UserActionMapping == null || AdminMain.m_UserActionMapping.m_SessionsUIManager.IsEmpty())
            {
                m_uiActionsManager = new UIActionsManager();
                MakeUIActionList();

                AdminMain.m_UserActionMapping = new AdminActionMappingPref();
                AdminMain.m_UserActionMapping.m_SessionsUIManager = m_uiActionsManager;
            }
            else
                m_uiActionsManager = AdminMain.m_UserActionMapping.m_SessionsUIManager;
        }

        // sets users action assignment 
        public static void DefineActions()
        {
            // Registers the delegate behind each action id; muting the session targets SessionProp
            // and every other action targets SessionPot, matching the objects the message filter
            // passes to InvokeAction.
            UIActionsManager.AddActionDefinition<SessionProp>(SessionProp.MuteSession, "ELLELIX_ACTIONS_SESSION_MUTE");

            UIActionsManager.AddActionDefinition<SessionPot>(SessionPot.RemovePot,      "ELLELIX_ACTIONS_SESSION_POT_REMOVE");
            UIActionsManager.AddActionDefinition<SessionPot>(SessionPot.MutePot,        "ELLELIX_ACTIONS_SESSION_POT_MUTE");

            UIActionsManager.AddActionDefinition<SessionPot>(SessionPot.VolumeUpSmall,  "ELLELIX_ACTIONS_SESSION_POT_VOLUME_INCREMENT_SMALL");
            UIActionsManager.AddActionDefinition<SessionPot>(SessionPot.VolumeDownSmall,"ELLELIX_ACTIONS_SESSION_POT_VOLUME_DECREMENT_SMALL");
            UIActionsManager.AddActionDefinition<SessionPot>(SessionPot.VolumeUpBig,    "ELLELIX_ACTIONS_SESSION_POT_VOLUME_INCREMENT_BIG");
            UIActionsManager.AddActionDefinition<SessionPot>(SessionPot.VolumeDownBig,  "ELLELIX_ACTIONS_SESSION_POT_VOLUME_DECREMENT_BIG");

            UIActionsManager.AddActionDefinition<SessionPot>(SessionPot.BalanceUpSmall, "ELLELIX_ACTIONS_SESSION_POT_BALANCE_INCREMENT_SMALL");
            UIActionsManager.AddActionDefinition<SessionPot>(SessionPot.BalanceDownSmall,"ELLELIX_ACTIONS_SESSION_POT_BALANCE_DECREMENT_SMALL");
            UIActionsManager.AddActionDefinition<SessionPot>(SessionPot.BalanceUpBig,   "ELLELIX_ACTIONS_SESSION_POT_BALANCE_INCREMENT_BIG");
            UIActionsManager.AddActionDefinition<SessionPot>(SessionPot.BalanceDownBig, "ELLELIX_ACTIONS_SESSION_POT_BALANCE_DECREMENT_BIG");
        }

        #endregion Update Actions and Keys

        #region Event handlers

        void parent_ParentChanged(object sender, EventArgs e)
        {
            // Runs when the outermost control gets a new parent; the filter is attached only if
            // the containing form implements IMessageFilterExt.
            IMessageFilterExt mf = FindForm() as IMessageFilterExt;

            if(mf != null)
                mf.PreFilterMessageOccured += mf_PreFilterMessageOccured;
        }

        /// <summary>
        /// Changes current selected session property.
        /// Enables only one property selected at time.
        /// </summary>
        /// <param name="sessionProp">Session property that lost or gain selection status.</param>
        /// <param name="newValue">True if the given session property has been selected.</param>
        void SessionPropSelectionChangeHandler(SessionProp sessionProp, bool newValue)
        {
            // Only the side gaining selection acts: pot selection is cleared and the previous
            // session loses its flag before the new one is stored, which keeps a single session
            // selected.
            if(newValue)
            {
                DeselectPots();

                if(SelectedSession != null && SelectedSession != sessionProp)
                    SelectedSession.Selected = false;

                SelectedSession = sessionProp;
            }
        }

        #endregion Event handlers

        /// <summary>
        /// Sets system keys(shift, ctrl, alt)
        /// </summary>
        /// <param name="keyIsDown">Is the key pressed?</param>
        /// <param name="wParam">Virtual key code of the message.</param>
        private void SetSysKeys(bool keyIsDown, int wParam)
        {
            // The bool fields follow the key state directly, while sysKeys gains a flag on key
            // down and loses it through XOR on key up, which relies on the matching key down
            // having set it.
            switch(wParam)
            {
                case Consts.VK_SHIFT:
                    shiftKey = keyIsDown;
                    sysKeys = keyIsDown ? sysKeys | Consts.shiftFlag : sysKeys ^ Consts.shiftFlag;
                    break;
                case Consts.VK_CONTROL:
                    ctrlKey = keyIsDown;
                    sysKeys = keyIsDown ? sysKeys | Consts.controlFlag : sysKeys ^ Consts.controlFlag;
                    break;
                case Consts.VK_MENU:
                    altKey = keyIsDown;
                    sysKeys = keyIsDown ? sysKeys | Consts.altFlag : sysKeys ^ Consts.altFlag;
                    break;
                default:
                    //must check, because mouse click or resize occurs after control key is pressed that can't be detected because of foucs on another control (text box for example)
                    if((ModifierKeys & Keys.Shift) == 0 && (ModifierKeys & Keys.Control) == 0 && (ModifierKeys & Keys.Alt) == 0)
                        sysKeys = 0;
                    break;
            }
        }

        private void SetSysKeys()
        {
            // Rebuilds all modifier state from the current keyboard state instead of from tracked
            // key messages; for example ctrl and shift held give 0x20000 | 0x10000 = 0x30000.
            shiftKey = ((ModifierKeys & Keys.Shift)     != 0);
            ctrlKey = ((ModifierKeys & Keys.Control)    != 0);
            altKey = ((ModifierKeys & Keys.Alt)         != 0);

            sysKeys = 0 |
                ((shiftKey  ? Consts.shiftFlag   : 0) |
                (ctrlKey    ? Consts.controlFlag : 0) |
                (altKey     ? Consts.altFlag     : 0));
        }

        private void DeselectPots()
        {
            // Each pot's visual flag is cleared before the map is emptied, so no pot stays
            // highlighted without being tracked.
            foreach(SessionPot pot in m_selectedPots.Keys)
                pot.Selected = false;

            m_selectedPots.Clear();
        }

        /// <summary>
        /// Checks mouse click at the given screen location.
        /// </summary>
        /// <param name="mouseLocation">Mouse location on the screen</param>
        /// <returns></returns>
        public SessionProp HitTest(Point mouseLocation)
        {
            // The point is converted with this control's PointToScreen, so it is taken as relative
            // to this control, and the session under it among the panel's children is returned.
            SessionProp result;
            CheckControlsClick(PointToScreen(mouseLocation), flowLayoutPanel1.Controls, out result);

            return result;
        }

        private bool SessionPropIsActive()
        {
            // True only when the form's active control is a session or a pot itself; a control
            // that is in no form returns false.
            Form parentForm = FindForm();
            return parentForm != null ?
                parentForm.ActiveControl is SessionProp || parentForm.ActiveControl is SessionPot :
                false;
        }

        public void UpdateSessionPar()
        {
            if(SelectedSession != null)
            {
                // The parameter is set between ProvidedUpdateBegin and ProvidedUpdateEnd; with no
                // selection nothing is published.
                ProvidedUpdateBegin();
                SetProvidedPar("SessionId", SelectedSession.Cfg.id);
                ProvidedUpdateEnd();
            }
        }
        /// <summary>
        /// The filter redirects mouse clicks and combinations of mouse clicks with ctrl key to this (SessionsMain) object.
        /// </summary>
        /// <param name="m"></param>
        /// <param name="returnVal"></param>
        private void mf_PreFilterMessageOccured(ref Message m, ref bool returnVal)
        {
            // keyUp is assigned inside the condition below; for WM_KEYDOWN the || short-circuits
            // and it stays false.
            bool keyUp = false;

            // Both parameters are cut to 32 bits; unchecked keeps the cast from throwing when a
            // 64-bit value has high bits set.
            int wParam = unchecked((int)m.WParam.ToInt64());
            int lParam = unchecked((int)m.LParam.ToInt64());

            if(m.Msg == Consts.WM_KEYDOWN || (keyUp = m.Msg == Consts.WM_KEYUP))
            {
                SetSysKeys(!keyUp, wParam);

                // On key up the combined key is first offered to this view itself, before the
                // focus check, so view-level actions fire even while an input control has focus.
                if(keyUp)
                    m_uiActionsManager.InvokeAction(wParam | this.sysKeys, this);

                Control focused = Control.FromHandle(m.HWnd);

                if(focused != null)
                {
                    // Keys typed into these input controls do not reach the session and its pots,
                    // so arrows, Delete and page keys keep their normal editing meaning there.
                    if(focused is ListView ||
                       focused is TreeView ||
                       focused is NumericUpDown ||
                       focused is TextBox ||
                       focused is ListBox ||
                       focused is CheckBox ||
                       focused is CheckedListBox ||
                       focused is ComboBox)
                        return;
                }

                if(SelectedSession != null)
                {
                    // Key down and key up both reach the selected session and every selected pot,
                    // with SessionKeyArgs saying which; returnVal becomes true if any of them
                    // handled the key and stays true if it already was.
                    returnVal |= m_uiActionsManager.InvokeAction(wParam | this.sysKeys, SelectedSession, new SessionKeyArgs(keyUp));
                    foreach(SessionPot pot in m_selectedPots.Keys)
                        returnVal |= m_uiActionsManager.InvokeAction(wParam | this.sysKeys, pot, new SessionKeyArgs(keyUp));
                }
            }
            else if(m.Msg == Consts.WM_LBUTTONDOWN || m.Msg == Consts.WM_RBUTTONDOWN)
            {
                SetSysKeys();
                Control clickTarget = Control.FromHandle(m.HWnd);

                if(clickTarget != null)
                {
                    // Only clicks on this view or its descendants are handled; clicks elsewhere in
                    // the form pass untouched.
                    if(clickTarget == this || Contains(clickTarget))
                    {
                        // lParam holds the click point in the target's client coordinates; in
                        // screen coordinates it can be tested against controls inside any nested
                        // panel.
                        Point wrapperScreenPos = clickTarget.PointToScreen(new Point(Utils.GET_X_LPARAM(lParam), Utils.GET_Y_LPARAM(lParam)));
                        Point clickTargetScreenPos = clickTarget.PointToScreen(clickTarget.ClientRectangle.Location);

                        SessionProp sessionProp;
                        // A click on a free-ride session is treated like a click outside any
                        // session and goes to the else branch.
                        if(CheckControlsClick<SessionProp>(wrapperScreenPos, flowLayoutPanel1.Controls, out sessionProp) && !sessionProp.Freeride)
                        {
                            sessionProp.Selected = true; // selection change from within can't detect
                            Form parentForm = FindForm();
                            if(parentForm != null)
                                parentForm.ActiveControl = sessionProp;

                            SessionPot pot;
                            if(CheckControlsClick<SessionPot>(wrapperScreenPos, sessionProp.flowLayoutPanel1.Controls, out pot))
                            {
                                // ignore right click if the session already has selected pots
                                // ignore right click on master pot
                                if(!(m.Msg == Consts.WM_RBUTTONDOWN && sessionProp.SelectedPots.Count > 0) &&
                                    !pot.GetType().Equals(typeof(Sessions.Pots.MasterPot)))
                                {
                                    // no modifier key is down
                                    if(sysKeys == 0)
                                    {
                                        // Plain click: this pot becomes the only selected pot
                                        // across all sessions.
                                        DeselectPots();
                                        pot.Selected = true;
                                        m_selectedPots[pot] = sessionProp;
                                    }
                                    else
                                    {
                                        // ctrl down -> change current state (select/deselect)
                                        if(ctrlKey)
                                        {
                                            // Ctrl flips this pot's state and keeps the others;
                                            // with only shift or alt held nothing changes.
                                            if(pot.Selected)
                                            {
                                                pot.Selected = false;
                                                m_selectedPots.Remove(pot);
                                            }
                                            else
                                            {
                                                pot.Selected = true;
                                                m_selectedPots[pot] = sessionProp;
                                            }
                                        }
                                    }
                                }
                            }

                            // Publishes the clicked session's id directly, whether or not the
                            // selection changed.
                            ProvidedUpdateBegin();
                            SetProvidedPar("SessionId", sessionProp.Cfg.id);
                            ProvidedUpdateEnd();
                        }
                        else
                        {
                            // Whether a click outside any session clears the selection is a local
                            // setting; when it does, -1 is published as SessionId.
                            if(AdminMain.m_localSettings.m_sessionCanBeDeselected)
                            {
                                DeselectPots();
                                if(SelectedSession != null)
                                    SelectedSession.Selected = false;
                                SelectedSession = null;

                                ProvidedUpdateBegin();
                                SetProvidedPar("SessionId", -1m);
                                ProvidedUpdateEnd();
                            }

                            // Clicking empty panel space focuses the panel, so later key messages
                            // come from it rather than from an input control the filter skips.
                            if(clickTarget == flowLayoutPanel1)
                                flowLayoutPanel1.Focus();
                        }
                    }
                }
            }
        }

        private void SessionsMain_Load(object sender, EventArgs e)
        {
            // Re-applies the Fill docking that InitializeComponent also sets.
            flowLayoutPanel1.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Selects session by given id, no matter what is playing sequencing is,
        /// e.g. can select one and play another sequence.
        /// </summary>
        /// <param name="id">Session id.</param>
        public void SelectSessionById(decimal id, bool select)
        {
            // -1 means no particular session: the first panel child is used if it is a
            // SessionProp, and with an empty panel the selection is cleared.
            if(id == -1)
            {
                if(flowLayoutPanel1.Controls.Count > 0)
                {
                    SessionProp sp = flowLayoutPanel1.Controls[0] as SessionProp;
                    if(sp != null)
                        sp.Selected = select;
                }
                else
                    SelectedSession = null;
            }
            else
            {
                // Every session with a matching id is set, and with select false its flag is
                // cleared instead; an id with no match leaves everything as it is.
                for(int i = 0; i < flowLayoutPanel1.Controls.Count; i++)
                {
                    SessionProp sp = flowLayoutPanel1.Controls[i] as SessionProp;
                    if(sp != null)
                    {
                        if(sp.Cfg.id == id)
                            sp.Selected = select;
                    }
                }
            }
        }

        /// <summary>
        /// Static guard against overlapping inserts; it is set before the name lookup starts and
        /// cleared only in the insert's completion callback or when no accessor exists, so calls in
        /// between return at once without calling insertDone.
        /// </summary>
        static bool ignoreAction = false;
        public static void InsertSession(DbXmlTaskDone insertDone)
        {
            if(ignoreAction)
                return;
            ignoreAction = true;

            if(sm_accessor != null)
            {
                // Asks for a name based on the localized NEW_SESSION text that is not yet used in
                // pName of ELLELIX_SEST_SESSIONS. It then inserts a session with repeat 1,
                // transLimited 0 and free ride off.
                Utils.GetFirstUsableCounteredName(
                    sm_accessor,
                    National.GetText("NEW_SESSION"),
                    "ELLELIX_SEST_SESSIONS",
                    "pName",
                    new Utils.ReturnStringDelegate((string newSessionName) =>
                    {
                        DbXmlExecutor.Execute("InsertSession",
                            new DbXmlTaskDone(
                                (DbXmlTask task) =>
                                {
                                    // insertDone runs before the guard is released.
                                    if(insertDone != null)
                                        insertDone(task);
                                    ignoreAction = false;
                                }),
                            newSessionName/*name*/,
                            1m/*repeat*/,
                            0m/*transLimited*/,
                            AdminMain.m_localSettings.m_listeningInHwId/*listeningInHwId*/,
                            false/*freeRide*/,
                            500m/*masterFadeTime*/);
                    }));
            }
            else
                ignoreAction = false;
        }

        /// <summary>
        /// Loads given custom configuration.
        /// </summary>
        /// <param name="CustomItem">Stored configuration.</param>
        private void SessionsMain_LoadCustomConfig(DbCustomItem CustomItem)
        {
            // A stored item of another type leaves m_Cfg null.
            m_Cfg = CustomItem as SessionsMainCfg;
        }

        /// <summary>
        /// Stores a new configuration for this control.
        /// </summary>
        /// <param name="CustomItem">Stored configuration.</param>
        private void SessionsMain_SaveCustomConfig(DbCustomItem CustomItem)
        {
            m_Cfg = CustomItem as SessionsMainCfg;

            // The list is rebuilt from the panel's current child order, and UpdateCfg refreshes
            // each session's configuration before it is stored.
            m_Cfg.orderedSessionProps.Clear();
            foreach(Control ctrl in this.flowLayoutPanel1.Controls)
            {
                SessionProp sp = ctrl as SessionProp;
                if(sp != null)
                {
                    sp.UpdateCfg();
                    m_Cfg.orderedSessionProps.AddLast(sp.Cfg);
                }
            }

            // With no selection the stored id keeps its earlier value, for example the one Clean
            // wrote.
            if(SelectedSession != null)
                m_Cfg.selectedSession = SelectedSession.Cfg.id;
        }


        /// <summary>
        /// Disposes the components created with the designer container, such as the image list and
        /// grab component, before the base class disposes the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SessionsMain));
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.grabComponent1 = new CommonUtils.GrabComponent(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.mainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.BackColor = System.Drawing.Color.White;
            this.mainPanel.Controls.Add(this.flowLayoutPanel1);
            this.mainPanel.Size = new System.Drawing.Size(915, 730);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.White;
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(915, 730);
            this.flowLayoutPanel1.TabIndex = 1;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // grabComponent1
            // 
            this.grabComponent1.ControledFlowLayoutPanel = this.flowLayoutPanel1;
            this.grabComponent1.DropOnRegistredOnly = true;
            this.grabComponent1.GrabArea = new System.Drawing.Size(10, 10);
            this.grabComponent1.GrabFrameColor = System.Drawing.Color.Gray;
            this.grabComponent1.GrabFrameStyle = System.Windows.Forms.FrameStyle.Thick;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "hw_input_small.png");
            this.imageList1.Images.SetKeyName(1, "play_list_small.png");
            this.imageList1.Images.SetKeyName(2, "virtual_input_small.png");
            this.imageList1.Images.SetKeyName(3, "virtual_input_user_small.png");
            // 
            // SessionsMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Name = "SessionsMain";
            this.Size = new System.Drawing.Size(915, 730);
            this.LoadCustomConfig += new Wrapper.DbBasicView.DbCustomConfigEvent(this.SessionsMain_LoadCustomConfig);
            this.SaveCustomConfig += new Wrapper.DbBasicView.DbCustomConfigEvent(this.SessionsMain_SaveCustomConfig);
            this.BeforeDispose += new Wrapper.WrapperVoidDel(this.SessionsMain_BeforeDispose);
            this.Load += new System.EventHandler(this.SessionsMain_Load);
            this.mainPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
