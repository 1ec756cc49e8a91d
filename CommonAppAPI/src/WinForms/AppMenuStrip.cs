/*
 * Command menu items carry their AppMainForm and two AppMode bit masks. SetAppMainForm must walk
 * the menu tree before any command is clicked, because each command's OnClick calls straight into
 * AppMainForm. On a mode change, the visibility and enabled passes recurse through every
 * drop-down. Each command item is shown or enabled when its mask shares at least one bit with the
 * mode.
 */
using System;
using System.Windows.Forms;

namespace CommonAppAPI.WinForms
{
    /// <summary>
    /// Main menu of the application. Its command items (CmdStripMenuItem) are shown and enabled
    /// by the application mode (AppMode bits) AppMainForm passes on every mode change.
    /// </summary>
    public class AppMenuStrip : MenuStrip
    {
        /// <summary>
        /// A menu item that knows its AppMainForm and the modes (AppMode bits) in which it is
        /// visible and enabled.
        /// </summary>
        public class CmdStripMenuItem : ToolStripMenuItem
        {
            private AppMainForm m_AppMainForm = null;
            /// <summary>
            /// Both masks default to AppMode.All, so an item is shown and enabled in every mode
            /// unless its masks are narrowed.
            /// </summary>
            private int m_VisibleModes = AppMode.All;
            private int m_EnabledModes = AppMode.All;

            public AppMainForm AppMainForm
            {
                get { return m_AppMainForm; }
                set { m_AppMainForm = value; }
            }

            public int VisibleModes
            {
                get { return m_VisibleModes; }
                set { m_VisibleModes = value; }
            }

            public int EnabledModes
            {
                get { return m_EnabledModes; }
                set { m_EnabledModes = value; }
            }
        }

        public class TraceLoadFromFile : CmdStripMenuItem
        {
            public TraceLoadFromFile()
            {
                Tag = "MENU_TRACE_LOAD_FROM_FILE";
            }

            protected override void OnClick(EventArgs e)
            {
                // base.OnClick runs first, so any Click handlers on the item run before the
                // command.
                base.OnClick(e);
                // AppMainForm is null until SetAppMainForm has reached this item.
                AppMainForm.LoadTraceFromFile();
            }
        }

        public class TraceAppendFromFile : CmdStripMenuItem
        {
            public TraceAppendFromFile()
            {
                Tag = "MENU_TRACE_APPEND_FROM_FILE";
            }

            protected override void OnClick(EventArgs e)
            {
                base.OnClick(e);
                AppMainForm.AppendTraceFromFile();
            }
        }

        public class TraceSaveToFile : CmdStripMenuItem
        {
            public TraceSaveToFile()
            {
                Tag = "MENU_TRACE_SAVE_TO_FILE";
            }

            protected override void OnClick(EventArgs e)
            {
                base.OnClick(e);
                AppMainForm.SaveTraceToFile();
            }
        }

        public class TraceAnalyzer : CmdStripMenuItem
        {
            public TraceAnalyzer()
            {
                Tag = "MENU_TRACE_ANALYZER";
            }

            protected override void OnClick(EventArgs e)
            {
                base.OnClick(e);
                AppMainForm.ShowTraceAnalyzer();
            }
        }

        /// <summary>
        /// Gives every command item below items (sub-menus included) its AppMainForm.
        /// </summary>
        public void SetAppMainForm(AppMainForm appMainForm, ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                if (item is CmdStripMenuItem)
                {
                    ((CmdStripMenuItem)item).AppMainForm = appMainForm;
                }
                // This check is separate from the one above, so a command item that also has
                // sub-items gets its form and its children are still visited.
                if (item is ToolStripDropDownItem)
                {
                    SetAppMainForm(appMainForm, ((ToolStripDropDownItem)item).DropDownItems);
                }
            }
        }

        public void SetItemsVisibility(int mode)
        {
            // Public entry point; the recursion starts at the strip's top-level Items.
            SetItemsVisibility(Items, mode);
        }

        public void SetItemsEnabled(int mode)
        {
            SetItemsEnabled(Items, mode);
        }

        private static void SetItemsVisibility(ToolStripItemCollection items, int mode)
        {
            foreach (ToolStripItem item in items)
            {
                if (item is CmdStripMenuItem)
                {
                    // The item is visible when the masks overlap. For example, VisibleModes 0b0101
                    // with mode 0b0100 gives 0b0100, so the item shows; with mode 0b0010 the
                    // result is 0, so it hides.
                    item.Visible = (((CmdStripMenuItem)item).VisibleModes & mode) != 0;
                }
                if (item is ToolStripDropDownItem)
                {
                    SetItemsVisibility(((ToolStripDropDownItem)item).DropDownItems, mode);
                }
            }
        }

        private static void SetItemsEnabled(ToolStripItemCollection items, int mode)
        {
            foreach (ToolStripItem item in items)
            {
                if (item is CmdStripMenuItem)
                {
                    // Same overlap test against EnabledModes; an item can be visible but disabled
                    // when only its VisibleModes matches the mode.
                    item.Enabled = (((CmdStripMenuItem)item).EnabledModes & mode) != 0;
                }
                if (item is ToolStripDropDownItem)
                {
                    SetItemsEnabled(((ToolStripDropDownItem)item).DropDownItems, mode);
                }
            }
        }
    }
}
