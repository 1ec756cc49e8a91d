/*
 * Small WinForms controls and helpers: a painted progress bar, a caption followed by a line with
 * an optional expander box, a Label that changes colour and underlines itself under the mouse, a
 * text/value list item, and a component with an attribute that lets the user drag controls of a
 * FlowLayoutPanel to new positions. The painted controls keep their state in fields and call
 * Invalidate from their setters, so drawing happens in OnPaint. GrabComponent hooks the mouse
 * events of each panel child that GrabAttribute allows, tracks the grabbed control between
 * MouseDown and MouseUp, and reorders the panel's Controls collection on release.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>Bar filled in Color to Progress of Max, over the background (image).</summary>
    public class UniversalProgressBar : Control
    {
        private int m_Progress;
        private int m_Max = 100;
        private Color m_Color = SystemColors.Highlight;
        private BorderStyle m_BorderStyle = BorderStyle.None;

        public UniversalProgressBar()
        {
            // User painting with double buffering; ResizeRedraw repaints the whole bar when its
            // size changes, since the filled width depends on it.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
        }

        [DefaultValue(0)]
        public int Progress
        {
            get { return m_Progress; }
            set
            {
                // Clamped to 0..Max; an unchanged value skips the repaint.
                value = Math.Max(0, Math.Min(m_Max, value));
                if (value == m_Progress)
                    return;
                m_Progress = value;
                Invalidate();
            }
        }

        [DefaultValue(100)]
        public int Max
        {
            get { return m_Max; }
            set
            {
                // A negative Max becomes 0, and Progress is pulled down so it never exceeds Max;
                // with Max 0 no fill is painted.
                m_Max = Math.Max(0, value);
                if (m_Progress > m_Max)
                    m_Progress = m_Max;
                Invalidate();
            }
        }

        public Color Color
        {
            get { return m_Color; }
            set { m_Color = value; Invalidate(); }
        }

        [DefaultValue(BorderStyle.None)]
        public BorderStyle BorderStyle
        {
            get { return m_BorderStyle; }
            set { m_BorderStyle = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle rect = ClientRectangle;
            if (m_BorderStyle == BorderStyle.FixedSingle)
                ControlPaint.DrawBorder(e.Graphics, rect, SystemColors.WindowFrame, ButtonBorderStyle.Solid);
            else if (m_BorderStyle == BorderStyle.Fixed3D)
                ControlPaint.DrawBorder3D(e.Graphics, rect, Border3DStyle.SunkenOuter);
            // Any border takes one pixel on each side away from the fill area.
            if (m_BorderStyle != BorderStyle.None)
                rect.Inflate(-1, -1);
            if (m_Max <= 0 || m_Progress <= 0)
                return;
            // The product is computed in long so rect.Width * Progress cannot overflow int for
            // large values. Example: a 200-pixel bar at Progress 30 of Max 120 fills 200 * 30 /
            // 120 = 50 pixels.
            int width = (int)((long)rect.Width * m_Progress / m_Max);
            using (SolidBrush brush = new SolidBrush(m_Color))
                e.Graphics.FillRectangle(brush, rect.X, rect.Y, width, rect.Height);
        }
    }

    /// <summary>
    /// Caption (Text) followed by a horizontal line. With ShowExpander a +/- box before the
    /// caption (or a click anywhere on it) toggles IsExpanded and raises Expanded.
    /// </summary>
    public class LineSeparator : Control
    {
        /// <summary>
        /// Raised by the IsExpanded setter only when the value actually changes, whether set from
        /// code or by a click.
        /// </summary>
        public event EventHandler Expanded;

        private bool m_IsExpanded = true;
        private bool m_ShowExpander;

        /// <summary>
        /// Side of the +/- box in pixels; the caption starts BoxSize + 4 pixels from the left.
        /// </summary>
        private const int BoxSize = 9;

        public LineSeparator()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }

        [DefaultValue(true)]
        public bool IsExpanded
        {
            get { return m_IsExpanded; }
            set
            {
                if (value == m_IsExpanded)
                    return;
                m_IsExpanded = value;
                Invalidate();
                if (Expanded != null)
                    Expanded(this, EventArgs.Empty);
            }
        }

        [DefaultValue(false)]
        public bool ShowExpander
        {
            get { return m_ShowExpander; }
            set
            {
                m_ShowExpander = value;
                // The hand cursor shows that the whole control reacts to clicks.
                Cursor = value ? Cursors.Hand : Cursors.Default;
                Invalidate();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // The caption is painted here, so new text needs a repaint.
            Invalidate();
        }

        protected override void OnClick(EventArgs e)
        {
            // Any click on the control toggles while the expander is shown, not only a click on
            // the box.
            if (m_ShowExpander)
                IsExpanded = !m_IsExpanded;
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            int middle = Height / 2;
            int x = 0;
            if (m_ShowExpander)
            {
                // The box is centred on the line, and its size is BoxSize - 1 because
                // DrawRectangle draws one pixel beyond width and height. Example: Height 17 gives
                // middle 8 and a box top of 8 - 4 = 4.
                Rectangle box = new Rectangle(0, middle - BoxSize / 2, BoxSize - 1, BoxSize - 1);
                g.FillRectangle(SystemBrushes.Window, box);
                g.DrawRectangle(SystemPens.ControlDark, box);
                g.DrawLine(SystemPens.ControlText, box.X + 2, middle, box.Right - 2, middle);
                // A vertical bar turns the minus into a plus while collapsed.
                if (!m_IsExpanded)
                    g.DrawLine(SystemPens.ControlText, box.X + BoxSize / 2, box.Y + 2, box.X + BoxSize / 2, box.Bottom - 2);
                x = BoxSize + 4;
            }
            if (!string.IsNullOrEmpty(Text))
            {
                Size size = TextRenderer.MeasureText(g, Text, Font);
                TextRenderer.DrawText(g, Text, Font, new Rectangle(x, 0, size.Width, Height), ForeColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
                // The line starts 2 pixels after the caption.
                x += size.Width + 2;
            }
            if (x < Width)
            {
                // A dark line with a light one below it gives an etched look; nothing is drawn
                // when the box and caption fill the width.
                g.DrawLine(SystemPens.ControlDark, x, middle, Width - 1, middle);
                g.DrawLine(SystemPens.ControlLightLight, x, middle + 1, Width - 1, middle + 1);
            }
        }
    }

    /// <summary>Label drawn in NormalColor that turns HooverColor (and underlined) under the mouse.</summary>
    public class LinkLabel : Label
    {
        private Color m_NormalColor = Color.Blue;
        private Color m_HooverColor = Color.Red;
        /// <summary>
        /// Font in use before hovering, restored on leave; null while the mouse is outside.
        /// </summary>
        private Font m_NormalFont;
        /// <summary>
        /// Underlined font kept between hovers and rebuilt only when its family or size no longer
        /// matches the current font.
        /// </summary>
        private Font m_HoverFont;

        public LinkLabel()
        {
            Cursor = Cursors.Hand;
            ForeColor = m_NormalColor;
        }

        public LinkLabel(IContainer container)
            : this()
        {
            if (container != null)
                container.Add(this);
        }

        public Color NormalColor
        {
            get { return m_NormalColor; }
            set
            {
                m_NormalColor = value;
                ForeColor = value;
            }
        }

        public Color HooverColor
        {
            get { return m_HooverColor; }
            set { m_HooverColor = value; }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            if (Enabled)
            {
                // Nothing changes on a disabled label, so the later leave only resets the colour
                // to NormalColor.
                ForeColor = m_HooverColor;
                m_NormalFont = Font;
                if (m_HoverFont == null || m_HoverFont.FontFamily != Font.FontFamily || m_HoverFont.Size != Font.Size)
                    m_HoverFont = new Font(Font, Font.Style | FontStyle.Underline);
                base.Font = m_HoverFont;
            }
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // The colour is reset even when the enter was ignored because the label was disabled.
            ForeColor = m_NormalColor;
            if (m_NormalFont != null)
                base.Font = m_NormalFont;
            m_NormalFont = null;
            base.OnMouseLeave(e);
        }
    }

    /// <summary>Item of a list or combo box: shown text and the value it stands for.</summary>
    public class ListItem
    {
        /// <summary>
        /// Public fields; ToString supplies the text that a ListBox or ComboBox displays.
        /// </summary>
        public string m_Text;
        public object m_Value;

        public override string ToString()
        {
            return m_Text;
        }
    }

    /// <summary>
    /// Opt-out mark for GrabComponent: [Grab(false)] on a control class keeps its controls from
    /// being grabbed and (with DropOnRegistredOnly) from being drop targets.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class GrabAttribute : Attribute
    {
        private bool m_Grabbable;

        public GrabAttribute(bool grabbable)
        {
            m_Grabbable = grabbable;
        }

        public bool Grabbable
        {
            get { return m_Grabbable; }
        }

        internal static bool IsGrabbable(Control control)
        {
            object[] attrs = control.GetType().GetCustomAttributes(typeof(GrabAttribute), true);
            // Controls without the attribute count as grabbable, and with inherit true a subclass
            // picks up its base class's mark.
            return attrs.Length == 0 || ((GrabAttribute)attrs[0]).Grabbable;
        }
    }

    /// <summary>
    /// Lets the user reorder the controls of ControledFlowLayoutPanel: a control is grabbed by
    /// pressing the mouse in its top left GrabArea, a frame (GrabFrameColor, GrabFrameStyle)
    /// shows the control under the mouse, and releasing moves the grabbed control to its place.
    /// With DropOnRegistredOnly it can be dropped only on grabbable controls.
    /// </summary>
    public class GrabComponent : Component
    {
        private FlowLayoutPanel m_Panel;
        private bool m_DropOnRegistredOnly;
        private Size m_GrabArea = new Size(10, 10);
        private Color m_GrabFrameColor = Color.Gray;
        private FrameStyle m_GrabFrameStyle = FrameStyle.Dashed;
        /// <summary>
        /// Control being dragged, set on MouseDown in the grab area and cleared on MouseUp; the
        /// move and up handlers act only for this control.
        /// </summary>
        private Control m_Grabbed;
        /// <summary>
        /// Screen rectangle of the reversible frame now on screen, Empty when none is shown.
        /// </summary>
        private Rectangle m_Frame = Rectangle.Empty;

        public GrabComponent()
        {
        }

        public GrabComponent(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        [DefaultValue(null)]
        public FlowLayoutPanel ControledFlowLayoutPanel
        {
            get { return m_Panel; }
            set
            {
                // Handlers are removed from the old panel and its children before the new panel is
                // hooked, so switching panels leaves no stale subscriptions.
                if (m_Panel != null)
                {
                    m_Panel.ControlAdded -= new ControlEventHandler(Panel_ControlAdded);
                    m_Panel.ControlRemoved -= new ControlEventHandler(Panel_ControlRemoved);
                    foreach (Control control in m_Panel.Controls)
                        Unhook(control);
                }
                m_Panel = value;
                if (m_Panel != null)
                {
                    m_Panel.ControlAdded += new ControlEventHandler(Panel_ControlAdded);
                    m_Panel.ControlRemoved += new ControlEventHandler(Panel_ControlRemoved);
                    foreach (Control control in m_Panel.Controls)
                        Hook(control);
                }
            }
        }

        public bool DropOnRegistredOnly
        {
            get { return m_DropOnRegistredOnly; }
            set { m_DropOnRegistredOnly = value; }
        }

        public Size GrabArea
        {
            get { return m_GrabArea; }
            set { m_GrabArea = value; }
        }

        public Color GrabFrameColor
        {
            get { return m_GrabFrameColor; }
            set { m_GrabFrameColor = value; }
        }

        public FrameStyle GrabFrameStyle
        {
            get { return m_GrabFrameStyle; }
            set { m_GrabFrameStyle = value; }
        }

        private void Panel_ControlAdded(object sender, ControlEventArgs e)
        {
            Hook(e.Control);
        }

        private void Panel_ControlRemoved(object sender, ControlEventArgs e)
        {
            Unhook(e.Control);
        }

        private void Hook(Control control)
        {
            // Children marked [Grab(false)] get no handlers and can never be grabbed.
            if (!GrabAttribute.IsGrabbable(control))
                return;
            control.MouseDown += new MouseEventHandler(Control_MouseDown);
            control.MouseMove += new MouseEventHandler(Control_MouseMove);
            control.MouseUp += new MouseEventHandler(Control_MouseUp);
        }

        private void Unhook(Control control)
        {
            // Removing a handler that was never added has no effect, so marked and unmarked
            // controls are unhooked alike.
            control.MouseDown -= new MouseEventHandler(Control_MouseDown);
            control.MouseMove -= new MouseEventHandler(Control_MouseMove);
            control.MouseUp -= new MouseEventHandler(Control_MouseUp);
        }

        private void Control_MouseDown(object sender, MouseEventArgs e)
        {
            Control control = (Control)sender;
            // Only a left press inside the GrabArea corner (10x10 pixels by default, in the
            // control's own coordinates) starts a drag.
            if (e.Button == MouseButtons.Left && e.X < m_GrabArea.Width && e.Y < m_GrabArea.Height)
            {
                m_Grabbed = control;
                // Capture keeps MouseMove and MouseUp coming to the grabbed control while the
                // pointer is over its siblings.
                control.Capture = true;
                control.Cursor = Cursors.SizeAll;
            }
        }

        private Control TargetAt(Point screen)
        {
            // The screen point is turned into panel coordinates to find the child beneath it; the
            // grabbed control itself and empty panel space give null.
            Point point = m_Panel.PointToClient(screen);
            Control target = m_Panel.GetChildAtPoint(point);
            if (target == null || target == m_Grabbed)
                return null;
            if (m_DropOnRegistredOnly && !GrabAttribute.IsGrabbable(target))
                return null;
            return target;
        }

        private void DrawFrame(Rectangle frame)
        {
            // A reversible frame is erased by drawing it again, so the old frame is redrawn first
            // before the new one appears.
            if (!m_Frame.IsEmpty)
                ControlPaint.DrawReversibleFrame(m_Frame, m_GrabFrameColor, m_GrabFrameStyle);
            m_Frame = frame;
            if (!m_Frame.IsEmpty)
                ControlPaint.DrawReversibleFrame(m_Frame, m_GrabFrameColor, m_GrabFrameStyle);
        }

        private void Control_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_Grabbed == null || sender != m_Grabbed || m_Panel == null)
                return;
            // e.Location is relative to the grabbed control, which holds capture, so it is
            // converted to screen coordinates first.
            Control target = TargetAt(m_Grabbed.PointToScreen(e.Location));
            DrawFrame(target == null ? Rectangle.Empty : m_Panel.RectangleToScreen(target.Bounds));
        }

        private void Control_MouseUp(object sender, MouseEventArgs e)
        {
            if (m_Grabbed == null || sender != m_Grabbed)
                return;
            Control grabbed = m_Grabbed;
            // State is cleared and the frame erased before anything else, so the early return
            // below leaves no frame or capture behind.
            m_Grabbed = null;
            grabbed.Capture = false;
            grabbed.Cursor = Cursors.Default;
            DrawFrame(Rectangle.Empty);
            if (m_Panel == null)
                return;
            Control target = TargetAt(grabbed.PointToScreen(e.Location));
            // The grabbed control takes the target's index and the controls in between shift by
            // one place, after which the panel flows them in the new order. Example: dropping the
            // control at index 4 on index 1 puts it at 1 and moves the old 1-3 to 2-4.
            if (target != null)
                m_Panel.Controls.SetChildIndex(grabbed, m_Panel.Controls.GetChildIndex(target));
        }
    }
}
