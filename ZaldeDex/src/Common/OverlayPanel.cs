using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ZaldeDex.Common;

namespace ZaldeDex.Common
{
	/// <summary>This is a user panel that can be easily used to display html page inside form
	/// -Background can be easily changed to make panel blend inside forms
	/// -Clicks on fragment links in the HTML (href='#name') can also be handled with an event handler</summary>
	public class OverlayPanel : UserControl
    {
        public delegate void OverlayClickHandler(object sender, OverlayPanelEventArgs args);

        public interface ICreateParams
        {
            Control Control { get; set; }
            string Text { get; set; }
            OverlayClickHandler ClickHandler { get; set; }

            OverlayPanel CreatePanel();
            int GetHash();
        }

        public class CreateParams<T> : ICreateParams where T : OverlayPanel, new()
        {
            int hash;

            public Control Control { get; set; }
            public string Text { get; set; }
            public OverlayClickHandler ClickHandler { get; set; }

            public CreateParams(Control control, string text, OverlayClickHandler clickHandler)
            {
                Control = control;
                // Variables are substituted here, so values set through Init after construction do
                // not reach this text.
                Text = ReplaceVars(text);
                ClickHandler = clickHandler;
            }

            public OverlayPanel CreatePanel()
            {
                hash = OverlayPanel.GetHash(Control);
                OverlayPanel panel = new T();
                panel.InitPanel(Control, hash, Text, ClickHandler);
                return panel;
            }

            public int GetHash()
            {
                // Stays 0 until CreatePanel runs. Before that the hash is computed from the
                // control's current parent chain, so Create's lookup and its later storage agree.
                return (hash == 0) ? OverlayPanel.GetHash(Control) : hash;
            }
        }

        // Initialize objects to avoid repeated allocation on every use object
        private static string htmlFormatStringBegin = "<html><head><title></title><style type=\"text/css\">body{font-family:arial,sans-serif; font-size:12px; " +
                                                 "background:url(\"file://[[RESOURCE_PATH]]/overlay_bg.jpg\") left top no-repeat;}img{ " +
                                                 "border: 1px solid Gray;}#outer {height: 100%; overflow: hidden; position: relative; width: 100%;}#outer[id] {display: table; position: static;}" +
                                                 "#middle {position: absolute; top: 50%; width: 100%; text-align: center;}#middle[id] {display: table-cell; vertical-align: middle; position: static;}" +
                                                 "#inner {position: relative; top: -50%; text-align: left;}#inner {width: 50%; margin-left: auto; margin-right: auto;}</style></head><body>" +
                                                 "<div id=\"outer\"><div id=\"middle\"><div id=\"inner\">";
        private static string htmlFormatStringEnd = "</div></div></div></body></html>";
        internal static Dictionary<string,string> vars = new Dictionary<string,string>();
        internal static Regex regex = new Regex("\\[\\[\\w+\\]\\]", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        private OverlayClickHandler OnLinkClick;
        private Control m_overlaidControl;
        private int m_hash;
        private IContainer components;
        private WebBrowser webBrowser1;

        static OverlayPanel()
        {
            Init(Path.GetDirectoryName(Application.ExecutablePath).Replace('\\', '/') + "/Html_resources");
        }

		public static void Init(string resourcesPath)
        {
            vars["resource_path"] = resourcesPath;
            // The shared header is rewritten in place. Once its placeholder is gone, later calls
            // change only vars, which affects text passed to later CreateParams.
            htmlFormatStringBegin = ReplaceVars(htmlFormatStringBegin);
        }
        
        /// <summary>
        /// Each pass takes the first [[name]] match, looks up the name in lower case, replaces
        /// every occurrence of it, and then scans again. The first unknown name stops the loop, so
        /// it and every later placeholder are left as written.
        /// </summary>
        private static string ReplaceVars(string text)
        {
            string source = text;
            MatchCollection matches = regex.Matches(source);

            while (matches.Count > 0)
            {
                // handle captures
                System.Collections.IEnumerator enumerator = matches.GetEnumerator();
                enumerator.MoveNext();
                Match match = enumerator.Current as Match;
                string v = match.Value.Substring(2, match.Length - 4).ToLower();
                string varvalue;
                if (vars.TryGetValue(v, out varvalue))
                {
                    source = source.Replace(match.Value, varvalue);
                }
                else
                {
                    break;
                }

                // get new matches
                matches = regex.Matches(source);
            }

            return source;
        }


        #region Initialization
        public OverlayPanel()
		{
			InitializeComponent();
            Disposed += new EventHandler(OverlayPanel_Disposed);
		}

        void OverlayPanel_Disposed(object sender, EventArgs e)
        {
            m_panels.Remove((int)(sender as OverlayPanel).Tag);

        }

		private void InitPanel(Control control, int hash, string text, OverlayClickHandler clickHandler)
        {
            m_hash = hash;
            webBrowser1.DocumentText = htmlFormatStringBegin + text + htmlFormatStringEnd;
            OnLinkClick = clickHandler;

            m_overlaidControl = control;
        }

        /// <summary>
        /// Keys a panel by the Name of the control and of every parent up to the root, each
        /// followed by "-". A control "grid" in "tab1" in "MainForm" hashes "grid-tab1-MainForm-".
        /// Controls with the same name chain therefore share one panel. A null control gives 0.
        /// </summary>
        private static int GetHash(Control control)
        {
            if (control != null)
            {
                StringBuilder sb = new StringBuilder();
                for (Control c = control; c != null; c = c.Parent)
                {
                    sb.Append(c.Name);
                    sb.Append("-");
                }

                return sb.ToString().GetHashCode();
            }
            else
            {
                return 0;
            }
        }
        #endregion

        #region Late creation code

        static Dictionary<Control, LinkedList<ICreateParams>> aspirantControls = new Dictionary<Control, LinkedList<ICreateParams>>();

        public static void Create(ICreateParams createParams)
        {
            if (createParams == null || createParams.Control == null)
                throw new NullReferenceException("CreateParams null reference!");

            // A control not yet on a form is queued until its topmost parent's parent changes.
            if (createParams.Control.FindForm() == null)
            {
                AddToAspirants(createParams);
            }
            else
            {
                OverlayPanel panel = null;

                // An existing panel for the same name chain is reused and re-hooked, and its HTML
                // is not reloaded.
                if (!m_panels.TryGetValue(createParams.GetHash(), out panel))
                {
                    panel = createParams.CreatePanel();
                    int hash = createParams.GetHash();
                    m_panels[hash] = panel;
                    // The Disposed handler reads this Tag to remove the panel from m_panels.
                    panel.Tag = hash;
                }

                panel.Hook(createParams.Control);
                panel.SetVisibility(true);
            }
        }

        private static void AddToAspirants(ICreateParams createParams)
        {
            var nameCtl = Utils.FindTopmostParent(createParams.Control);
            LinkedList<ICreateParams> createparams;

            if (aspirantControls.TryGetValue(nameCtl, out createparams))
            {
                aspirantControls[nameCtl].AddLast(createParams);
            }
            else
            {
                createparams = new LinkedList<ICreateParams>();
                aspirantControls[nameCtl] = createparams;
                createparams.AddLast(createParams);
            }

            // Unsubscribing first keeps a single handler however many params are queued for the
            // same control.
            nameCtl.ParentChanged -= LateCreationOfOverlayPanel;
            nameCtl.ParentChanged += LateCreationOfOverlayPanel;
        }


        /// <summary>This callback handles creation of OverlayPanel when we switch from one Control to another Control
        /// Logic here is little bit tricky. We do not have direct call from outside world about the availibility of Control.FindForm() function
        /// We only know that we tried to bind an OverlayPanel on a control and it is not possible to find form on that control 
        /// because its topmost parent is not yet placed on a form.
        /// So we hook the ParentChanged event of that topmost parent, keep the CreateParams until it becomes the child of some Form
        /// and then try to create overlayPanel again.</summary>
        private static void LateCreationOfOverlayPanel(object sender, EventArgs e)
        {
            LinkedList<ICreateParams> createparams;
            Control nameCtl = sender as Control;

            if (aspirantControls.TryGetValue(nameCtl, out createparams))
            {
                // The entry is removed and the handler detached before retrying. Create or
                // AddToAspirants can then queue these params again without duplicating the entry.
                aspirantControls.Remove(nameCtl);

                nameCtl.ParentChanged -= LateCreationOfOverlayPanel;
                if (nameCtl.FindForm() == null)
                {
                    // binding failed because of something else - ie disposing controls..
                    // we need to leave this aspirant there but we need to find another topmost parent
                    Utils.FindTopmostParent(nameCtl);

                    // and do the late creation with new topmost that is not yet inserted on the 
                    // dialog, but hopefully in the future
                    foreach (var c in createparams)
                    {
                        AddToAspirants(c);
                    }
                }
                else
                {
                    // good, the binding succeeded..
                    foreach (var c in createparams)
                    {
                        Create(c);
                    }
                }
            }
        }

        #endregion

        private static Dictionary<int, OverlayPanel> m_panels = new Dictionary<int, OverlayPanel>();

        public static void Create<T>(Control control, string text, OverlayClickHandler clickHandler) where T : OverlayPanel, new()
        {
            Create(new CreateParams<T>(control, text, clickHandler));
        }

        /// <summary>
        /// A null control or an unknown name chain does nothing.
        /// </summary>
        public static void Hide(Control control)
        {
            OverlayPanel panel = null;
            int hash = GetHash(control);

            if (control != null && m_panels.TryGetValue(hash, out panel))
            {
                panel.SetVisibility(false);
            }
        }

        public void Delete()
        {
            UnHook();
            m_panels.Remove(m_hash);
            SetVisibility(false);
        }

        private void SetVisibility(bool showPanel)
        {
            Form form = FindForm();

            if (showPanel)
            {
                // The panel must be in front of its sibling, the overlaid control, to cover it.
                BringToFront();
                Show();

                Location = m_overlaidControl.Location;
                Size = m_overlaidControl.Size;
                BorderStyle = BorderStyle.FixedSingle;
                // Set last so the panel stays hidden while the overlaid control is hidden, even
                // after Show.
                Visible = m_overlaidControl.Visible;
            }
            else
            {
                // Detached from the overlaid control, so it no longer shows again with it; it stays
                // parented, so it is disposed with its view.
                UnHook(true);
                Hide();
                // A hidden panel is forgotten, so the next Create for this control builds a new
                // one.
                m_panels.Remove(m_hash);
            }
        }

        private void UnHook(bool keepParent = false)
        {
            if (m_overlaidControl == null) return;

            m_overlaidControl.VisibleChanged -= m_overlaidControl_VisibleChanged;
            m_overlaidControl.SizeChanged -= m_overlaidControl_SizeChanged;
            m_overlaidControl.LocationChanged -= m_overlaidControl_LocationChanged;

            if (!keepParent && m_overlaidControl.Parent != null)
            {
                m_overlaidControl.Parent.Controls.Remove(this);
            }
        }

        private void Hook(Control overlaidControl)
        {
            // Detaches from any previously overlaid control, so a reused panel never holds two
            // sets of handlers or two parents.
            UnHook();

            m_overlaidControl = overlaidControl;
            if (m_overlaidControl != null)
            {
                // The panel joins the overlaid control's parent, so copying its Location and Size
                // lines the two up in the same coordinates. Create only gets here once FindForm
                // succeeded, so a parent exists.
                m_overlaidControl.Parent.Controls.Add(this);
                m_overlaidControl.VisibleChanged += m_overlaidControl_VisibleChanged;
                m_overlaidControl.SizeChanged += m_overlaidControl_SizeChanged;
                m_overlaidControl.LocationChanged += m_overlaidControl_LocationChanged;
            }
        }

        private void m_overlaidControl_LocationChanged(object sender, EventArgs e)
        {
            Location = m_overlaidControl.Location;
        }

        private void m_overlaidControl_SizeChanged(object sender, EventArgs e)
        {
            Size = m_overlaidControl.Size;
        }

        private void m_overlaidControl_VisibleChanged(object sender, EventArgs e)
        {
            Visible = m_overlaidControl.Visible;
        }

        private void webBrowser1_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // Loading DocumentText also raises Navigated. Only a URL whose fragment starts with
            // "#" is reported, and the handler receives the name without the "#".
            string fragment = e.Url.Fragment;

            if (fragment.StartsWith("#") && OnLinkClick != null)
            {
                OnLinkClick(sender, new OverlayPanelEventArgs(this, m_overlaidControl, fragment.Substring(1)));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.AllowWebBrowserDrop = false;
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScriptErrorsSuppressed = true;
            this.webBrowser1.ScrollBarsEnabled = false;
            this.webBrowser1.Size = new System.Drawing.Size(150, 150);
            this.webBrowser1.TabIndex = 1;
            this.webBrowser1.WebBrowserShortcutsEnabled = false;
            this.webBrowser1.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.webBrowser1_Navigated);
            // 
            // OverlayPanel
            // 
            this.Controls.Add(this.webBrowser1);
            this.Name = "OverlayPanel";
            this.ResumeLayout(false);

        }

		/// <summary> Parameter for OverlayClick event.  Easy to extend with more info in the future (pass more info back to caller) </summary>
       	public class OverlayPanelEventArgs : EventArgs
		{
			public OverlayPanel overlayPanel;
			public Control control;
			public string linkText;

			public OverlayPanelEventArgs(OverlayPanel overlayPanel, Control control, string linkText)
			{
				this.control = control;
				this.overlayPanel = overlayPanel;
				this.linkText = linkText;
			}
		}
    }
}
