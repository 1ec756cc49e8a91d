/*
 * Hosts a sources list, a session view and a destinations tree side by side, and lets the user
 * assign sources and destinations to the selected session. Actions appear as context links, each
 * with an action and an optional enabling predicate. They are built once in
 * SessionsManager_SetContextLinks and shown both as links and in contextMenuStrip1. Selection,
 * focus and menu-opening events all call RefreshLinksRequest, which defers the link update to the
 * next Application.Idle. Dragging from the sources list or the tree onto the session view calls
 * the same insert methods as the links. Init must run after construction to create m_assSessDest,
 * and the visibility of the two side panels is saved and restored through SessionsManagerCfg.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using NetSpkAppCommon;
using Wrapper;
using ZaldeDex.Common;
using Utils = ZaldeDex.Common.Utils;
using ZaldeDex.Sources;
using ZaldeDex.Speakers;
using CommonUtils;
using CommonUtils.ContextLinks;
using CommonUtils.Components;
using ZaldeDex.ContextLinks;
using CommonUtils.GraphicsUtils;
using System.Drawing;

namespace ZaldeDex.Sessions.Manager
{
	public partial class SessionsManager : NetSpkMainView
	{
        /// <summary>
        /// Saved settings for the two side panels: the left one holds the sources list and the
        /// right one the destinations tree. Both default to true, so a new config shows both
        /// panels.
        /// </summary>
        public class SessionsManagerCfg : DbCustomItem
        {
            public bool leftWingVisible;
            public bool rightWingVisible;

            public SessionsManagerCfg() : base()
            {
                leftWingVisible = true;
                rightWingVisible = true;
            }
        }


        /// <summary>
        /// Created in Init rather than in the constructor because it needs the index returned by
        /// speakersTree1.AddNeededPar. It stays null until Init has run, and the two destination
        /// predicates check for that.
        /// </summary>
        AssignSessionDestinations m_assSessDest;
		
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="SessionsManager"/> class.
		/// </summary>
		public SessionsManager() 
            : base()
		{
            // Registers the config type whose instances reach SessionsManager_LoadCustomConfig and
            // SessionsManager_SaveCustomConfig, the handlers wired in InitializeComponent.
            AddCustomConfig(typeof(SessionsManagerCfg), false);
            
            InitializeComponent();

            // Only sessionsMain1 is a direct child of this view; the sources list and the speakers
            // tree are registered as children of sessionsMain1.
            AddChildView(sessionsMain1);
            sessionsMain1.AddChildView(sourcesList1, "SESSIONS");
            sessionsMain1.AddChildView(speakersTree1);
            // After a session loads, its parameter is refreshed and link case 0 is switched in;
            // that is the only case SessionsManager_SetContextLinks defines.
            sessionsMain1.SessionLoaded = delegate(object o, EventArgs e)
            {
                sessionsMain1.UpdateSessionPar();
                this.SwitchLinks(0);
            };
            

            // Publishes SessionId to the parent, starting at -1m; the Begin/End pair wraps the
            // single initial update.
            AddProvidedParFromParent("SessionId");
            ProvidedUpdateBegin();
            SetProvidedPar("SessionId", -1m);
            ProvidedUpdateEnd();

			// splitter conditions   
	        splitContainer1.Panel1MinSize = 200;
	        // Dragging cannot make either side panel narrower than 200 pixels, but the toggle
	        // buttons can still collapse it completely.
	        splitContainer2.Panel2MinSize = 200;

            // Context links
            ContextLinks.SetContextLinks += new WrapperVoidDel(SessionsManager_SetContextLinks);

            // events binding
            sourcesList1.View.SelectedIndexChanged += RefreshLinksDefaultEvent;
            // Every selection source goes through the same deferred refresh, so a burst of changes
            // updates the links only once. SelectedSessionPotChanged is assigned rather than added
            // to, which replaces any earlier handler.
            speakersTree1.TreeView.AfterSelect += RefreshLinksDefaultEvent;
            sessionsMain1.SelectedSessionChanged += RefreshLinksDefaultEvent;
            sessionsMain1.SelectedSessionPotChanged = RefreshLinksDefaultEvent;

            speakersTree1.BorderStyle = BorderStyle.None;

            // With big icons, the list from CloneImageList gets ImageSize 24x24 to match
            // ItemHeight 24. Otherwise the small list is used as it is, with 16-pixel rows.
            if (AdminMain.m_localSettings.m_destinationsTreeShowBigIcons)
            {
                speakersTree1.extendedTreeView1.ImageList = AdminMain.CloneImageList(AdminMain.SpeakersListLargeImages);
                speakersTree1.extendedTreeView1.ItemHeight = 24;
                speakersTree1.extendedTreeView1.ImageList.ImageSize = new System.Drawing.Size(24, 24);
            }
            else
            {
                speakersTree1.extendedTreeView1.ItemHeight = 16;
                speakersTree1.extendedTreeView1.ImageList = AdminMain.SpeakersListSmallImages;
            }
           
            speakersTree1.extendedTreeView1.ContextMenuStrip = contextMenuStrip1;

            sourcesList1.SmallImageList = AdminMain.SourcesListSmallImages;
            sourcesList1.LargeImageList = AdminMain.SourcesListLargeImages;
		}

        /// <summary>
        /// Re-sorts the assignment tree alphanumerically, ascending, every time it finishes loading
        /// data; this handler is subscribed in Init.
        /// </summary>
        void AssignTreeView_SetDataFinished(object sender, EventArgs e)
        {
            speakersTree1.AssignTreeView.SortASCAplhanum();
        }

        void RefreshLinksDefaultEvent(object sender, EventArgs e)
        {
            this.RefreshLinksRequest();
        }

        #region NetSpkMainView implementation

        /// <summary>
        /// AddNeededPar returns an int that becomes the config argument of
        /// AssignSessionDestinations. The same object is then both attached as the tree's DB assign
        /// and added to its assign list.
        /// </summary>
        public override void Init()
        {
		    base.Init();
            int destConfig = speakersTree1.AddNeededPar("ELLELIX_SEST_SESSIONS_DESTS",
                                                        "",
                                                        "",
                                                        "SessionId=Par(SessionId)",
                                                        "");
            m_assSessDest = new AssignSessionDestinations(
                                    speakersTree1,
                                    speakersTree1,
                                    destConfig);
            speakersTree1.AttachDbAssign(m_assSessDest);
            speakersTree1.AddAssign(m_assSessDest);
            speakersTree1.AssignTreeView.SetDataFinished += AssignTreeView_SetDataFinished;
        }

        #endregion // NetSpkMainView implementation

        #region Destinations+Tags+Groups for Session methods

        /// <summary>
        /// The collapsed states these buttons toggle are what SessionsManager_SaveCustomConfig
        /// stores as visibility flags.
        /// </summary>
        private void toggleSources_Click(object sender, EventArgs e)
        {
            this.splitContainer1.Panel1Collapsed = !this.splitContainer1.Panel1Collapsed;
        }

        private void toggleDestinations_Click(object sender, EventArgs e)
        {
            this.splitContainer2.Panel2Collapsed = !this.splitContainer2.Panel2Collapsed;
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.splitContainer1.Panel1Collapsed = !this.splitContainer1.Panel1Collapsed;
        }

        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.splitContainer2.Panel2Collapsed = !this.splitContainer2.Panel2Collapsed;
        }

        /// <summary>
        /// Does nothing when no session is selected. Otherwise it passes the session id and the
        /// tree to SpeakersStatics, and Done is called when the DbXmlTask completes.
        /// </summary>
        private void InsertDestinationsToSession()
        {
            if (sessionsMain1.SelectedSession != null)
            {
                SpeakersStatics.InsertSelectedRecordsToSession(sessionsMain1.SelectedSession.Cfg.id, speakersTree1.TreeView, Done);
            }
        }

        /// <summary>
        /// Completion callback shared by insert and remove. It refreshes the links immediately
        /// instead of waiting for Idle, then calls DbMain.CheckSaved.
        /// </summary>
        private void Done(DbXmlTask task)
        {
            this.RefreshLinks();
            DbMain.CheckSaved();
        }


        private void RemoveDestinationsFromSession()
        {
            if (sessionsMain1.SelectedSession != null)
            {
                SpeakersStatics.DeleteSelectedRecordsFromSession(sessionsMain1.SelectedSession.Cfg.id, speakersTree1.TreeView, Done);
            }
        }

        /// <summary>
        /// Next is read before RemoveFirst detaches the current head node, so the walk can continue
        /// after each pot is unlinked from the selection and removed.
        /// </summary>
        private void RemoveSelectedSessionsPot()
        {
            if (sessionsMain1.SelectedSession == null) return;
            var sel = sessionsMain1.SelectedSession.SelectedPots;
            for (var i = sel.First; i != null; )
            {
                var pot = i.Value;
                i = i.Next;
                sel.RemoveFirst();
                pot.Remove();
            }
        }

        private bool IsSessionPotSelected()
        {
            if (this.sessionsMain1.SelectedSession == null) return false;
            return this.sessionsMain1.SelectedSession.SelectedPots.Count > 0;
        }

        private void InsertSourcesToSession()
        {
            if (sessionsMain1.SelectedSession != null)
            {
                sourcesList1.InsertSelectedToSession(sessionsMain1.SelectedSession.Cfg.id);
            }
        }

        /// <summary>
        /// In the format, {0} is the number of selected source items and {1} is the selected
        /// session's name.
        /// </summary>
        private string PrintSourcesToSessions(string format)
        {
            return string.Format(format, sourcesList1.View.SelectedItems.Count.ToString(), sessionsMain1.SelectedSession.Cfg.name);
        }

        /// <summary>
        /// Takes its count from m_assSessDest and passes an empty string as {1} when no session is
        /// selected; the not-associated variant below works the same way.
        /// </summary>
        private string PrintAssDestinationsToSessions(string format)
        {
            var format2 = format;
            var count = m_assSessDest.SelectedDestinationsCount;
            return string.Format(format2, count.associatedDestCount.ToString(),
                sessionsMain1.SelectedSession != null ? sessionsMain1.SelectedSession.Cfg.name : "");
        }

        private string PrintNotAssDestinationsToSessions(string format)
        {
            var format2 = format;
            var count = m_assSessDest.SelectedDestinationsCount;
            return string.Format(format2, count.notAssociatedDestCount.ToString(),
                sessionsMain1.SelectedSession != null ? sessionsMain1.SelectedSession.Cfg.name : "");
        }

        /// <summary>
        /// All four conditions must hold: the sources view has focus, at least one item is
        /// selected, GetSessionAssociatedSelectedSources is positive, and a session is selected.
        /// </summary>
        private bool IsAtLeastSourceAndSessionSelected()
        {
            return focusDetector1.Focused == sourcesList1.View &&
                   sourcesList1.View.SelectedItems.Count > 0 &&
                   sourcesList1.GetSessionAssociatedSelectedSources() > 0 &&
                   sessionsMain1.SelectedSession != null;
        }

        /// <summary>
        /// True only when exactly one node is selected, that node is a DbAssignTreeNode, and its Id
        /// is -1. With two nodes selected, selNode is null and the result is false.
        /// </summary>
        private bool IsAllSpeakersNodeSelected()
        {
            var selNode = speakersTree1.TreeView.SelectedNodes.Count == 1 ? speakersTree1.TreeView.SelectedNodes[0] as
                AssignSpeakersTree.DbAssignTreeNode : null;
            if (selNode == null) return false;
            return selNode.Id == -1;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||. Once focus is outside the sources view and
        /// m_assSessDest exists, the result is true when (associated count &gt; 0 and a session is
        /// selected) or the all-speakers node is selected. For example, count 0 with no session but
        /// that node selected still gives true.
        /// </summary>
        private bool IsAtLeastAssociatedDestinationAndSessionSelected()
        {
            if (m_assSessDest == null || focusDetector1.Focused == sourcesList1.View) return false;
            return m_assSessDest.SelectedDestinationsCount.associatedDestCount > 0 &&
                   sessionsMain1.SelectedSession != null || IsAllSpeakersNodeSelected();
        }

        /// <summary>
        /// Stricter than the associated variant: the speakers tree itself must have focus.
        /// </summary>
        private bool IsAtLeastNotAssociatedDestinationAndSessionSelected()
        {
            if (m_assSessDest == null || focusDetector1.Focused != speakersTree1.TreeView) return false;
            return m_assSessDest.SelectedDestinationsCount.notAssociatedDestCount > 0 && sessionsMain1.SelectedSession != null;
        }


        /// <summary>
        /// Renaming is offered only when a session is selected and neither side list has focus.
        /// </summary>
        private bool IsSessionForRename()
        {
            return sessionsMain1.SelectedSession != null
                   && focusDetector1.Focused != sourcesList1.View
                   && focusDetector1.Focused != speakersTree1.TreeView;
        }


        /// <summary>
        /// Set while Application_Idle is subscribed, so repeated requests subscribe the handler
        /// only once.
        /// </summary>
        private bool m_idleRegistered;

        /// <summary>
		/// Refreshes the links request.
		/// </summary>
		public void RefreshLinksRequest()
		{
			// this will means, that function is not called one more time, when known, so can be called once...
			if (!m_idleRegistered)
			{
				m_idleRegistered = true;
				Application.Idle += Application_Idle;
			}
		}

        /// <summary>
        /// Unsubscribes and clears the flag before refreshing, so a request made during
        /// RefreshLinks registers again for the next idle.
        /// </summary>
        void Application_Idle(object sender, EventArgs e)
        {
            Application.Idle -= Application_Idle;
            m_idleRegistered = false;
            this.RefreshLinks();
        }

        private void RefreshLinks()
        {
            this.UpdateLinks();
            this.UpdateLinkTexts();
        }
        

        /// <summary>
        /// Runs when ContextLinks raises SetContextLinks. Each LinkDef pairs a resource key and
        /// icon with an action and an enabling predicate, except the insert-empty-session link,
        /// which has no predicate. The one case, number 0, is added both as a links switch and onto
        /// contextMenuStrip1's items.
        /// </summary>
        void SessionsManager_SetContextLinks()
        {
            var collection = new ContextLinksCollection()
            {
                new LinkDef("SPKS_INSERT_SPEAKERS_TO_SESSION", Properties.Resources.context_add,
                InsertDestinationsToSession, IsAtLeastNotAssociatedDestinationAndSessionSelected),
                new LinkDef("SPKS_DELETE_SPEAKERS_FROM_SESSION", Properties.Resources.context_delete,
                RemoveDestinationsFromSession, IsAtLeastAssociatedDestinationAndSessionSelected),
                 new LinkDef("SRCS_INS_SEL_SRC_INTO_SEST_FORMAT", Properties.Resources.context_add,
                InsertSourcesToSession, IsAtLeastSourceAndSessionSelected),
                new LinkDef("SESS_POT_REMOVE", Properties.Resources.context_delete,
                RemoveSelectedSessionsPot, IsSessionPotSelected),
                new LinkDef("SESS_INSERT_EMPTY_SESSION", Properties.Resources.context_create, () => SessionsMain.InsertSession(OnInsertSessionDone)),
                new LinkDef("SESS_RENAME_SESSION", Properties.Resources.context_rename,
                    () => sessionsMain1.SelectedSession.RenameSession(), IsSessionForRename)
            };
            var cases = new CaseDef[] { new CaseDef(0, collection) };
            this.AddLinksSwitch(cases[0]);
            this.AddLinksSwitch(contextMenuStrip1.Items, cases);
        }

        /// <summary>
        /// Reads the new session's id from the task and throws if DbMain.CheckSaved returns false;
        /// otherwise it selects the new session.
        /// </summary>
        void OnInsertSessionDone(DbXmlTask task)
        {
            decimal ret = (decimal)task.GetVar("InsertSessionRetID", true);
            if (!DbMain.CheckSaved())
            {
                throw new Exception("FUUUUUUUUCK!");
            }
            if (sessionsMain1 != null)
            {
                sessionsMain1.SelectSessionById(ret, true);
            }
        }


        #endregion // Destinations+Tags+Groups for Session methods

        /// <summary>
        /// Opening the menu only queues a refresh, which then runs on the next idle.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            RefreshLinksRequest();
        }

        /* SessionsMain/Sessions DragDrop */

        private void ddSources_Drag(Control sender, ref CommonUtils.DragDropHelper.DragArg arg)
        {
            // The drag payload is the items under the mouse position in the sources view; the
            // designer sets the drag threshold to 5.
            arg.data = Utils.GetDragDropItems(arg.mouseArgs.Location, sourcesList1.View);
        }

        private void ddDestinations_Drag(Control sender, ref CommonUtils.DragDropHelper.DragArg arg)
        {
            arg.data = Utils.GetDragDropItems(arg.mouseArgs.Location, speakersTree1.TreeView);           
        }

        /// <summary>
        /// The drop goes to the session under the pointer, or to the selected session when none is
        /// hit, and disabled sessions are ignored. Selecting the target first matters because both
        /// insert methods read SelectedSession. The source control decides which insert runs.
        /// </summary>
        private void ddSessions_Drop(Control sender, ref CommonUtils.DragDropHelper.DragDropArg arg)
        {
            var hit = sessionsMain1.HitTest(arg.mouseArgs.Location);
            if (hit == null) hit = sessionsMain1.SelectedSession;
            if (hit != null && hit.Enabled)
            {
                sessionsMain1.SelectSessionById(hit.Cfg.id, true);
                if (arg.source == speakersTree1.TreeView)
                {
                    InsertDestinationsToSession();
                }
                else if (arg.source == sourcesList1.View)
                {
                    InsertSourcesToSession();
                }
            }
        }

        /// <summary>
        /// Marks the focused side panel by swapping in the focused group-box image: the sources
        /// list's own skinned background or this view's skinnedBackground2. Any other focus resets
        /// both. Links are refreshed even when focus did not change.
        /// </summary>
        private void focusDetector1_FocusChanged(object sender, FocusDetectorEventArgs fe)
        {
            if (fe.focused != fe.previouslyFocused)
            {
                if (fe.focused == sourcesList1.View)
                {
                    sourcesList1.skinnedBackground1.SourceImage = Properties.Resources.groupbox1_focused;
                    skinnedBackground2.SourceImage = Properties.Resources.groupbox1;
                }
                else if (fe.focused == speakersTree1.TreeView)
                {
                    sourcesList1.skinnedBackground1.SourceImage = Properties.Resources.groupbox1;
                    skinnedBackground2.SourceImage = Properties.Resources.groupbox1_focused;
                }
                else
                {
                    sourcesList1.skinnedBackground1.SourceImage = Properties.Resources.groupbox1;
                    skinnedBackground2.SourceImage = Properties.Resources.groupbox1;
                }
            }
            RefreshLinksRequest();
        }

        /// <summary>
        /// A panel is collapsed exactly when its stored visibility flag is false; the save handler
        /// below writes the inverse back.
        /// </summary>
        private void SessionsManager_LoadCustomConfig(DbCustomItem CustomItem)
        {
            var cust = (SessionsManagerCfg)CustomItem;
            splitContainer1.Panel1Collapsed = !cust.leftWingVisible;
            splitContainer2.Panel2Collapsed = !cust.rightWingVisible;
        }

        private void SessionsManager_SaveCustomConfig(DbCustomItem CustomItem)
        {
            var cust = ((SessionsManagerCfg)CustomItem);
            cust.leftWingVisible = !splitContainer1.Panel1Collapsed;
            cust.rightWingVisible = !splitContainer2.Panel2Collapsed;
        }

	}
}
