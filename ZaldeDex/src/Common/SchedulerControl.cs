/*
 * Implements a custom-drawn, button-like block for a scheduler surface, plus a drop-down
 * property-grid editor for picking which of its corners are rounded. Mouse, keyboard, focus and
 * enabled events move the control through a set of button states. Each state change triggers a
 * repaint. Painting happens in two passes: the background pass draws the parent behind the
 * control, fills and outlines the rounded shape, and stores the largest inner rectangle that
 * clears the corners. The foreground pass then places the image and text inside that rectangle,
 * switching to compact layouts as it narrows. Changes to the time interval, slot or section are
 * reported to the owning SchedulerContainer, whose handler can cancel or adjust slot and section
 * changes.
 */
using System;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms.Layout;

namespace ZaldeDex.Common
{
    /// <summary>
    /// Drop-down editor used to choose which corners of the control are rounded
    /// </summary>
    public class RoundCornersEditor : UITypeEditor
    {
        /// <summary>
        /// DropDown makes the property grid show an arrow button, and clicking it routes into
        /// EditValue below.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Shows four check boxes, one per corner, and ORs the checked ones into a new Corners
        /// value. It returns the incoming value untouched when the value is not a Corners, or when
        /// no provider or editor service is available.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Check for the right types
            if (value == null || value.GetType() != typeof(Corners))
                return value;
            // Design-time hosts supply the provider; without one there is no way to show a
            // drop-down.
            if (provider == null)
                return value;

            //  grab a reference to the editor service from the service provider we were supplied
            IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // context.Instance is cast to SchedulerControl below, so this editor only works for
            // properties on that control.
            if (editorService != null)
            {
                //  initialize the control we want to display in the drop down
                CheckedListBox corners = new CheckedListBox();

                //  CheckedListBox has a border on all sides - we'd rather have this flat
                corners.BorderStyle = BorderStyle.None;

                //  single clicks should toggle the check state
                corners.CheckOnClick = true;

                //  add the possible corner values as options
                corners.Items.Add("TopLeft", (((SchedulerControl)context.Instance).RoundCorners & Corners.TopLeft) == Corners.TopLeft);
                // Each box starts checked when its flag is already set, e.g. RoundCorners =
                // TopLeft | BottomRight starts with the first and last boxes checked.
                corners.Items.Add("TopRight", (((SchedulerControl)context.Instance).RoundCorners & Corners.TopRight) == Corners.TopRight);
                corners.Items.Add("BottomLeft", (((SchedulerControl)context.Instance).RoundCorners & Corners.BottomLeft) == Corners.BottomLeft);
                corners.Items.Add("BottomRight", (((SchedulerControl)context.Instance).RoundCorners & Corners.BottomRight) == Corners.BottomRight);

                //  instruct the editor service to show the control as a dropdown
                editorService.DropDownControl(corners);
                
                //  build the result flag value
                Corners result = Corners.None;
                // DropDownControl blocks until the drop-down closes, so CheckedItems now holds the
                // user's final choice; none checked yields Corners.None.
                foreach (Object item in corners.CheckedItems)
                {
                    // The item strings are parsed back as Corners member names, so they must match
                    // the enum names exactly; TopLeft and BottomRight checked gives TopLeft |
                    // BottomRight.
                    result = (result | (Corners)Enum.Parse(typeof(Corners), item.ToString()));
                }
                // The list box is only needed until its checked items are read, so it is disposed
                // before returning.
                corners.Dispose();

                //  close the editor service
                editorService.CloseDropDown();
                // The property grid assigns this value back to the property, which runs the
                // RoundCorners setter and repaints.
                return result;
            }
            return value;
        }
    }

    /// <summary>
    /// A Control that paints itself like a button and acts as an IButtonControl, and also serves as
    /// an ISchedulerControl placed and resized by a SchedulerContainer.
    /// </summary>
    public class SchedulerControl : System.Windows.Forms.Control, IButtonControl, ISchedulerControl
    {
        private DialogResult m_DialogResult;
        private bool m_IsDefault;
        /// <summary>
        /// Base colour of the border gradient drawn while Highlite is true.
        /// </summary>
        private Color m_HighLiteColor = Color.Red;
        /// <summary>
        /// Flags choosing which horizontal ends of the highlight border show the full
        /// HighliteColor.
        /// </summary>
        private SchedulerControlGradientEnum highliteType;
        private Color m_BorderColor = Color.Black;
        /// <summary>
        /// Base colour from which every background shade in OnPaintBackground is derived.
        /// </summary>
        private Color m_DarkBackColor = Color.Black;
        private Corners m_RoundCorners;
        private int m_CornerRadius = 8;
        /// <summary>
        /// Current interaction state; read by the paint code and compared against currentState to
        /// decide whether to repaint.
        /// </summary>
        private CustomButtonState m_ButtonState = CustomButtonState.Normal;
        private ImageList m_ImageList = null;
        private ContentAlignment m_ImageAlign = ContentAlignment.MiddleCenter;
        private ContentAlignment m_TextAlign = ContentAlignment.MiddleCenter;
        private int m_ImageIndex = -1;
        /// <summary>
        /// True between a Space key-down and key-up; while set, mouse movement cannot replace the
        /// Pressed state with Hot.
        /// </summary>
        private bool keyPressed = false;
        /// <summary>
        /// Semi-transparent white (alpha 160) used to wash over the content area when focused.
        /// </summary>
        private Brush focusBrush = new SolidBrush(Color.FromArgb(160, Color.White));
        /// <summary>
        /// Inner area clear of the rounded corners, recomputed on every background paint and read
        /// by the image, text and focus drawing that follows.
        /// </summary>
        private Rectangle contentRect;
        /// <summary>
        /// Chooses which dimension ForcedSize leaves alone.
        /// </summary>
        private ISchedulerControlDirection m_zoomInvariant;
        [Browsable(false)]
        private bool highlite = false;
        /// <summary>
        /// -1 is the starting section before any section is assigned.
        /// </summary>
        private decimal sectionId = decimal.MinusOne;
        private decimal slot = 0M;
        [Browsable(false)]
        private TimeInterval interval;
        /// <summary>
        /// State at the last invalidate; lets OnStateChange skip repaints when the state did not
        /// actually change.
        /// </summary>
        private CustomButtonState currentState = CustomButtonState.Normal;
        public SchedulerControl()
        {
            // UserPaint with AllPaintingInWmPaint and DoubleBuffer sends all drawing through
            // OnPaintBackground and OnPaint on one buffered surface; ResizeRedraw repaints on
            // resize so the rounded path and content rectangle follow the new size.
            SetStyle(ControlStyles.SupportsTransparentBackColor
                | ControlStyles.StandardClick | ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint | ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.DoubleBuffer, true);
            // Starts as a zero-length interval at the current time; the subscription below makes
            // later edits of Start, End, Period or SetInterval reach the scheduler.
            interval = new TimeInterval(DateTime.Now, DateTime.Now);
            interval.Changed += new EventHandler<TimeInterval.TimeIntervalChangeArgs>(interval_Changed);
        }

        /// <summary>
        /// Asks the owning scheduler to reposition or resize this control after its interval
        /// changed; without a scheduler the change is only stored.
        /// </summary>
        private void interval_Changed(object sender, TimeInterval.TimeIntervalChangeArgs e)
        {
            if (Scheduler != null)
            {
                Scheduler.RecomputeControl(this);
            }
        }

        #region Fields & Properties
        /// <summary>
        /// Values not defined in the DialogResult enum are silently ignored rather than rejected.
        /// </summary>
        [Category("Behavior"), DefaultValue(typeof(System.Windows.Forms.DialogResult), "None"), Description("The dialog result produced in a modal form by clicking the button.")]
        public System.Windows.Forms.DialogResult DialogResult
        {
            get
            {
                return this.m_DialogResult;
            }
            set
            {
                if (Enum.IsDefined(typeof(System.Windows.Forms.DialogResult), value))
                {
                    this.m_DialogResult = value;
                }
            }
        }

        /// <summary>
        /// Records whether the control is the form's default button and always invalidates, even
        /// when the value did not change.
        /// </summary>
        public void NotifyDefault(bool value)
        {
            if (this.m_IsDefault != value)
            {
                this.m_IsDefault = value;
            }

            this.Invalidate();
        }

        /// <summary>
        /// Raises Click via the base implementation, bypassing this class's OnClick override and
        /// its Pressed check; does nothing when the control cannot be selected, e.g. when disabled
        /// or hidden.
        /// </summary>
        public void PerformClick()
        {
            if (base.CanSelect)
            {
                base.OnClick(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Lets the scheduler request a size while ZoomInvariant protects one dimension, e.g. Size
        /// 100x20, ForcedSize = 200x40 with Horizontal gives 100x40, with Vertical gives 200x20 and
        /// with None gives 200x40.
        /// </summary>
        [Browsable(false)]
        public Size ForcedSize
        {
            get { return Size; }
            set
            {
                switch (m_zoomInvariant)
                {
                    case ISchedulerControlDirection.None: Size = value; break;
                    case ISchedulerControlDirection.Horizontal: Size = new Size(Size.Width, value.Height); break;
                    case ISchedulerControlDirection.Vertical: Size = new Size(value.Width, Size.Height); break;
                }
            }
        }

        /// <summary>
        /// Which dimension ForcedSize must preserve; see ForcedSize for how each value is applied.
        /// </summary>
        [Browsable(true)]
        public ISchedulerControlDirection ZoomInvariant
        {
            set { m_zoomInvariant = value; }
            get { return m_zoomInvariant; }
        }

        [Browsable(true)]
        public Color HighliteColor
        {
            set
            {
                m_HighLiteColor = value; Invalidate();
            }
            get { return m_HighLiteColor; }
        }

        /// <summary>
        /// Only a real change goes through OnHighlite, so assigning the same value does not
        /// repaint.
        /// </summary>
        public bool Highlite
        {
            set { if (value != highlite) OnHighlite(value); }
            get { return highlite; }
        }

        /// <summary>
        /// Repaints only when the flags change; read by the highlight-border blend in
        /// OnPaintBackground.
        /// </summary>
        [Browsable(false)]
        public SchedulerControlGradientEnum HighliteType
        {
            get { return highliteType; }
            set { if (value != highliteType) { highliteType = value; Invalidate(); } }
        }

        [Browsable(false)]
        public Point ForcedLocation
        {
            get { return Location; }
            set { Location = value; }
        }

        [Browsable(false)]
        public string ActionName { get; set; }
        [Browsable(false)]
        public ScheduleRepeatEnum Schedule { get; set; }
        public TimeInterval Interval
        {
            get { return interval; }
        }

        /// <summary>
        /// A new slot is first offered to the scheduler through SectionChangeArgs; the section
        /// stays the same and only the slot fields differ.
        /// </summary>
        public decimal Slot
        {
            get { return slot; }
            set
            {
                if (slot == value)
                    return;

                // Old and proposed section are both the current section, so a handler can tell
                // this is a slot-only change.
                SchedulerContainer.SectionChangeArgs args = new SchedulerContainer.SectionChangeArgs(sectionId, sectionId);
                args.oldSlot = slot;
                args.proposedSlot = value;
                if (Scheduler != null)
                {
                    Scheduler.OnControlSectionChange(this, args);
                }
                // The stored slot is args.proposedSlot after the handler ran, not necessarily the
                // value assigned; with no scheduler it stays the assigned value.
                if (!args.cancel)
                {
                    this.slot = args.proposedSlot;
                }
            }
        }

        /// <summary>
        /// Section changes go through the same scheduler handshake as Slot: the handler sees old
        /// and proposed section ids and can set cancel.
        /// </summary>
        [Browsable(true)]
        public decimal SchedulerSectionId
        {
            get
            {
                return this.sectionId;
            }
            set
            {
                if (this.sectionId == value)
                    return;

                SchedulerContainer.SectionChangeArgs args = new SchedulerContainer.SectionChangeArgs(this.sectionId, value);
                if (Scheduler != null)
                {
                    Scheduler.OnControlSectionChange(this, args);
                }
                if (!args.cancel)
                {
                    // Takes args.proposedValue as it stands after the handler returns, rather than
                    // the assigned value.
                    sectionId = args.proposedValue;
                }
            }
        }

        /// <summary>
        /// The container this control reports to; while null, interval, slot and section changes
        /// are applied without notifying anyone.
        /// </summary>
        [Browsable(false)]
        public SchedulerContainer Scheduler
        {
            get;
            set;
        }

        [Browsable(false)]
        public CustomButtonState ButtonState
        {
            get { return this.m_ButtonState; }
        }

        [Category("Appearance"), Description("Defines the color used for border to draw.")]
        public Color BorderColor
        {
            get { return this.m_BorderColor; }
            set
            {
                if (this.m_BorderColor == value)
                {
                    return;
                }

                this.m_BorderColor = value;
                this.Invalidate();
            }
        }

        [Category("Appearance"), Description("Defines the color used for background gradient.")]
        public Color DarkBackColor
        {
            get { return this.m_DarkBackColor; }
            set
            {
                if (this.m_DarkBackColor == value)
                {
                    return;
                }

                this.m_DarkBackColor = value;
                this.Invalidate();
            }
        }

        [Category("Appearance"), DefaultValue(8), Description("Defines the radius of the controls RoundedCorners.")]
        public int CornerRadius
        {
            get { return this.m_CornerRadius; }
            set
            {
                if (this.m_CornerRadius == value)
                {
                    return;
                }

                this.m_CornerRadius = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Size a new instance gets before any Size is set.
        /// </summary>
        protected override Size DefaultSize
        {
            get { return new Size(75, 23); }
        }

        [Browsable(false)]
        public bool IsDefault
        {
            get { return this.m_IsDefault; }
        }

        [Category("Appearance"), DefaultValue(typeof(ImageList), null), Description("The image list to get the image to display in the face of the control.")]
        public ImageList ImageList
        {
            get { return this.m_ImageList; }
            set
            {
                this.m_ImageList = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// -1 means no image; any index outside the image list is skipped when drawing rather than
        /// throwing.
        /// </summary>
        [Category("Appearance"), DefaultValue(-1), TypeConverter(typeof(ImageIndexConverter)), Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design", typeof(UITypeEditor)), Description("The index of the image in the image list to display in the face of the control.")]
        public int ImageIndex
        {
            get { return this.m_ImageIndex; }
            set
            {
                this.m_ImageIndex = value;
                this.Invalidate();
            }
        }

        [Category("Appearance"), DefaultValue(typeof(ContentAlignment), "MiddleCenter"), Description("The alignment of the image that will be displayed in the face of the control.")]
        public ContentAlignment ImageAlign
        {
            get { return this.m_ImageAlign; }
            set
            {
                // Undefined values throw instead of being stored, so the alignment switch in
                // DrawImage always sees a real ContentAlignment.
                if (!Enum.IsDefined(typeof(ContentAlignment), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(ContentAlignment));
                }

                if (this.m_ImageAlign == value)
                {
                    return;
                }

                this.m_ImageAlign = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Flags consumed by SchedulerHelpers.RoundRectangle, together with CornerRadius, to build
        /// the outline path; edited in the designer through RoundCornersEditor.
        /// </summary>
        [Category("Appearance"), DefaultValue(typeof(Corners), "None"), Description("Gets/sets the corners of the control to round."), Editor(typeof(RoundCornersEditor), typeof(UITypeEditor)), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Corners RoundCorners
        {
            get { return this.m_RoundCorners; }
            set
            {
                if (this.m_RoundCorners == value)
                {
                    return;
                }

                this.m_RoundCorners = value;
                this.Invalidate();
            }
        }

        [Category("Appearance"), DefaultValue(typeof(ContentAlignment), "MiddleCenter"), Description("The alignment of the text that will be displayed in the face of the control.")]
        public ContentAlignment TextAlign
        {
            get { return this.m_TextAlign; }
            set
            {
                if (!Enum.IsDefined(typeof(ContentAlignment), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(ContentAlignment));
                }

                if (this.m_TextAlign == value)
                {
                    return;
                }

                this.m_TextAlign = value;
                this.Invalidate();
            }
        }
        #endregion
        #region Control Operational methods, Event overrides

        /// <summary>
        /// Space behaves like a held mouse button: it marks the control Pressed and sets keyPressed
        /// so mouse moves cannot override the state until key-up.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.KeyCode == Keys.Space)
            {
                this.keyPressed = true;
                this.m_ButtonState = CustomButtonState.Pressed;
            }

            this.OnStateChange(EventArgs.Empty);
        }

        /// <summary>
        /// Releasing Space clicks only if the control is still Pressed, then returns to Focused and
        /// clears keyPressed.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (e.KeyCode == Keys.Space)
            {
                if (this.ButtonState == CustomButtonState.Pressed)
                {
                    this.PerformClick();
                }

                this.keyPressed = false;
                this.m_ButtonState = CustomButtonState.Focused;
            }

            this.OnStateChange(EventArgs.Empty);
        }

        /// <summary>
        /// Hovering shows Hot unless a Space press is in progress.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            if (!this.keyPressed)
            {
                this.m_ButtonState = CustomButtonState.Hot;
            }

            this.OnStateChange(EventArgs.Empty);
        }

        /// <summary>
        /// Leaving drops back to Focused or Normal depending on keyboard focus, again unless a
        /// Space press is in progress.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            if (!this.keyPressed)
            {
                if (this.Focused)
                {
                    this.m_ButtonState = CustomButtonState.Focused;
                }
                else
                {
                    this.m_ButtonState = CustomButtonState.Normal;
                }
            }

            this.OnStateChange(EventArgs.Empty);
        }

        /// <summary>
        /// Only the left button presses the control, and it takes focus first, so OnGotFocus sets
        /// Focused before the state becomes Pressed.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Left)
            {
                this.Focus();
                this.m_ButtonState = CustomButtonState.Pressed;
            }

            this.OnStateChange(EventArgs.Empty);
        }

        /// <summary>
        /// Any button release returns the state to Focused.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.m_ButtonState = CustomButtonState.Focused;
            this.OnStateChange(EventArgs.Empty);
        }

        /// <summary>
        /// Dragging with the left button inside the bounds keeps the control Pressed; moving
        /// outside or without the button shows Hot, unless keyPressed holds the state, in which
        /// case it returns before any repaint.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (new Rectangle(Point.Empty, this.Size).Contains(e.X, e.Y) && e.Button == MouseButtons.Left)
            {
                this.m_ButtonState = CustomButtonState.Pressed;
            }
            else
            {
                if (this.keyPressed)
                {
                    return;
                }

                this.m_ButtonState = CustomButtonState.Hot;
            }

            this.OnStateChange(EventArgs.Empty);
        }

        /// <summary>
        /// Focus sets the Focused state and marks the control as default, which also invalidates
        /// it.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.m_ButtonState = CustomButtonState.Focused;
            this.NotifyDefault(true);
        }

        /// <summary>
        /// Gives up the default flag only when focus moved to the form itself, not to another
        /// control on it.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Form form = this.FindForm();

            if (form != null)
            {
                if (form.Focused)
                {
                    this.NotifyDefault(false);
                }
            }

            this.m_ButtonState = CustomButtonState.Normal;
        }

        /// <summary>
        /// Disabled is a state of its own; DrawImage and DrawText switch to the disabled rendering
        /// when Enabled is false.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (this.Enabled)
            {
                this.m_ButtonState = CustomButtonState.Normal;
            }
            else
            {
                this.m_ButtonState = CustomButtonState.Disabled;
            }
            this.OnStateChange(EventArgs.Empty);
        }

        /// <summary>
        /// Click is only raised when the current state is Pressed; PerformClick then raises it
        /// through base.OnClick, so the event is not raised twice.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (this.ButtonState == CustomButtonState.Pressed)
            {
                this.Focus();
                this.PerformClick();
            }
        }

        /// <summary>
        /// Double clicks are handled like single clicks, each raising Click once through
        /// PerformClick when Pressed.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            if (this.ButtonState == CustomButtonState.Pressed)
            {
                this.Focus();
                this.PerformClick();
            }
        }

        /// <summary>
        /// A matching mnemonic in Text raises Click directly without checking the button state.
        /// </summary>
        protected override bool ProcessMnemonic(char charCode)
        {
            if (Control.IsMnemonic(charCode, this.Text))
            {
                base.OnClick(EventArgs.Empty);
                return true;
            }

            return base.ProcessMnemonic(charCode);
        }

        /// <summary>
        /// Text is drawn in OnPaint, so every change needs a repaint.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            this.Invalidate();
        }
        #endregion

        #region Paint Methods
        /// <summary>
        /// Fakes transparency by painting the parent into this control's area, then draws the
        /// rounded background and border and derives contentRect for the foreground pass.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // The container saves the graphics state so the translation below can be undone before
            // this control's own drawing.
            GraphicsContainer gContainer = pevent.Graphics.BeginContainer();
            Rectangle paintArea = this.Bounds;
            // Shifting by -Left, -Top maps the parent's coordinates onto this control, so the
            // parent's background and paint land exactly behind it.
            pevent.Graphics.TranslateTransform(-this.Left, -this.Top);
            PaintEventArgs e = new PaintEventArgs(pevent.Graphics, paintArea);
            this.InvokePaintBackground(this.Parent, e);
            this.InvokePaint(this.Parent, e);

            pevent.Graphics.ResetTransform();
            pevent.Graphics.EndContainer(gContainer);
            // Anti-aliasing is set after EndContainer so that restoring the saved state does not
            // reset it.
            pevent.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            Color backColorHigh, backColorLow;
            Color backColorHighTemp = SchedulerHelpers.DarkenColor(this.m_DarkBackColor, 10);
            Color backColorLowTemp = this.m_DarkBackColor;
            Color borderColorHighLight = SchedulerHelpers.LightenColor(this.m_DarkBackColor, 50);
            Color borderColorLowLight = SchedulerHelpers.LightenColor(this.m_DarkBackColor, 60);
            // Only Hot gets a real gradient, from a 50-point lighter shade at the top to a
            // 10-point darker shade at the bottom; Pressed and the other states use DarkBackColor
            // at both ends and so fill solid.
            if (this.ButtonState == CustomButtonState.Hot)
            {
                backColorLow = borderColorHighLight;
                backColorHigh = backColorHighTemp;
            }
            else
            {
                if (this.ButtonState == CustomButtonState.Pressed)
                {
                    backColorLow = this.m_DarkBackColor;
                    backColorHigh = this.m_DarkBackColor;
                }
                else
                {
                    backColorLow = this.m_DarkBackColor;
                    backColorHigh = backColorLowTemp;
                }
            }

            Rectangle rEntire = this.ClientRectangle;
            GraphicsPath path = SchedulerHelpers.RoundRectangle(rEntire, this.CornerRadius, this.RoundCorners);
            // Vertical mode runs from backColorLow at the top edge to backColorHigh at the bottom.
            LinearGradientBrush brush = new LinearGradientBrush(rEntire, backColorLow, backColorHigh, LinearGradientMode.Vertical);

            // A two-point blend from factor 0 to 1 keeps the colour change linear over the height.
            Blend nb = new Blend();
            nb.Positions = new[] { 0.0F, 1.0F };
            nb.Factors = new[] { 0.0F, 1.0F };
            brush.Blend = nb;
            pevent.Graphics.FillPath(brush, path);
            brush.Dispose();

            // The highlight draws a 3-pixel border with a horizontal gradient between
            // HighliteColor and a faint (alpha 50) border colour; otherwise a 1-pixel plain border
            // is drawn.
            if (this.highlite)
            {
                Color borderTemp = Color.FromArgb(50, this.m_BorderColor);
                LinearGradientBrush lbrush = new LinearGradientBrush(rEntire, this.m_HighLiteColor, borderTemp, LinearGradientMode.Horizontal);
                Blend nb2 = new Blend();
                nb2.Positions = new[] { 0.0F, 0.25f, 0.75f, 1.0F };
                int start = 0;
                int end = 0;
                // A factor of 0 yields the gradient's start colour (full highlight) and 1 its end
                // colour (faint border); Start and End choose which ends stay highlighted.
                if ((highliteType & SchedulerControlGradientEnum.Start) == SchedulerControlGradientEnum.Start)
                    start = 0; 
                else
                    start = 1;

                if ((highliteType & SchedulerControlGradientEnum.End) == SchedulerControlGradientEnum.End)
                    end = 0;
                else
                    end = 1;

                // With only Start set the factors are {0, 1, 1, 1}, so the left edge is full
                // HighliteColor fading to the faint border by a quarter of the width while the
                // right edge stays faint; both flags highlight both ends.
                nb2.Factors = new[] { start, 1.0F, 1.0F, end };

                lbrush.Blend = nb2;
                Pen p2 = new Pen(lbrush, 3f);
                pevent.Graphics.DrawPath(p2, path);
                p2.Dispose();
            }
            else
            {
                Pen p = new Pen(this.m_BorderColor);
                pevent.Graphics.DrawPath(p, path);
                p.Dispose();
            }

            // Shrinks the rectangle one pixel per side until all four corners lie inside the
            // rounded path, or the rectangle collapses.
            bool visible = false;
            while (!visible && (rEntire.Width >= 1 && rEntire.Height >= 1))
            {
                visible = (path.IsVisible(rEntire.Left, rEntire.Top)
                       && path.IsVisible(rEntire.Right, rEntire.Top)
                       && path.IsVisible(rEntire.Left, rEntire.Bottom)
                       && path.IsVisible(rEntire.Right, rEntire.Bottom));
                // The shrink happens after the test, so the stored rectangle ends one pixel per
                // side inside the first one whose corners fit.
                rEntire.Inflate(-1, -1);
            }
            // OnPaint runs after this pass, so image and text always use the rectangle computed
            // for the current size and corners.
            this.contentRect = rEntire;

        }

        /// <summary>
        /// Image and text are drawn on top of the background from OnPaintBackground, both
        /// positioned inside contentRect.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            this.DrawImage(e.Graphics);
            this.DrawText(e.Graphics);
            base.OnPaint(e);
        }

        protected override void OnParentBackColorChanged(EventArgs e)
        {
            base.OnParentBackColorChanged(e);
            this.Invalidate();
        }

        protected override void OnParentBackgroundImageChanged(EventArgs e)
        {
            base.OnParentBackgroundImageChanged(e);
            this.Invalidate();
        }

        /// <summary>
        /// Draws nothing without an image list or with an index outside it; otherwise it picks a
        /// position from ImageAlign, or from the narrow-width mode, and draws the image, greyed out
        /// when disabled.
        /// </summary>
        private void DrawImage(Graphics g)
        {
            if (this.ImageList == null)
            {
                return;
            }

            // -1 is the 'no image' default and is checked before the general range test.
            if (this.ImageIndex == -1)
            {
                return;
            }

            if (this.ImageIndex < 0 || this.ImageIndex >= this.ImageList.Images.Count)
            {
                return;
            }

            Image temp = this.ImageList.Images[this.ImageIndex];
            Point pt = Point.Empty;

            ContentAlignment align = ImageAlign;
            DrawModeEnum mode = DrawMode;
            // Narrow controls ignore ImageAlign: Slim centres the image and Small puts it
            // bottom-centre, leaving the space above for text.
            if (mode == DrawModeEnum.Slim)
                align = ContentAlignment.MiddleCenter;
            if (mode == DrawModeEnum.Small)
                align = ContentAlignment.BottomCenter;
            switch (align)
            {
                case ContentAlignment.TopLeft:
                    {
                        pt.X = this.contentRect.Left;
                        pt.Y = this.contentRect.Top;
                        break;
                    }

                case ContentAlignment.TopCenter:
                    {
                        // Centre alignments use the whole control size rather than contentRect,
                        // e.g. Width 75 and a 16-pixel image give X = (75 - 16) / 2 = 29.
                        pt.X = (this.Width - temp.Width) / 2;
                        pt.Y = this.contentRect.Top;
                        break;
                    }

                case ContentAlignment.TopRight:
                    {
                        // Edge alignments use contentRect so the image stays clear of rounded
                        // corners.
                        pt.X = this.contentRect.Right - temp.Width;
                        pt.Y = this.contentRect.Top;
                        break;
                    }

                case ContentAlignment.MiddleLeft:
                    {
                        pt.X = this.contentRect.Left;
                        pt.Y = (this.Height - temp.Height) / 2;
                        break;
                    }

                case ContentAlignment.MiddleCenter:
                    {
                        pt.X = (this.Width - temp.Width) / 2;
                        pt.Y = (this.Height - temp.Height) / 2;
                        break;
                    }

                case ContentAlignment.MiddleRight:
                    {
                        pt.X = this.contentRect.Right - temp.Width;
                        pt.Y = (this.Height - temp.Height) / 2;
                        break;
                    }

                case ContentAlignment.BottomLeft:
                    {
                        pt.X = this.contentRect.Left;
                        pt.Y = this.contentRect.Bottom - temp.Height;
                        break;
                    }

                case ContentAlignment.BottomCenter:
                    {
                        pt.X = (this.Width - temp.Width) / 2;
                        pt.Y = this.contentRect.Bottom - temp.Height;
                        break;
                    }

                case ContentAlignment.BottomRight:
                    {
                        pt.X = this.contentRect.Right - temp.Width;
                        pt.Y = this.contentRect.Bottom - temp.Height;
                        break;
                    }
            }

            // Shifting one pixel right and down while pressed gives the pushed-in look; DrawText
            // does the same.
            if (this.ButtonState == CustomButtonState.Pressed)
            {
                pt.Offset(1, 1);
            }

            // Enabled controls draw through the image list; disabled ones draw a greyed copy over
            // BackColor.
            if (this.Enabled)
            {
                this.ImageList.Draw(g, pt, this.ImageIndex);
                return;
            }
            else
            {
                ControlPaint.DrawImageDisabled(g, temp, pt.X, pt.Y, this.BackColor);
            }

        }

        /// <summary>
        /// Layout modes chosen from the content width: Slim hides text, Small stacks a
        /// bottom-centred image with bottom-centred text, Normal honours the alignment properties.
        /// </summary>
        enum DrawModeEnum
        {
            None,
            Slim,
            Small,
            Normal
        }

        /// <summary>
        /// Width below 18 is Slim, 18 to 45 is Small, 46 and up is Normal; e.g. width 30 gives
        /// Small. Before the first background paint contentRect is empty, so the mode reads Slim.
        /// </summary>
        DrawModeEnum DrawMode
        {
            get
            {
                
                if (contentRect.Width < smallConstan)
                {
                    if (contentRect.Width < slimConstan)
                        return DrawModeEnum.Slim;
                    return DrawModeEnum.Small;
                }
                return DrawModeEnum.Normal;
            }
        }

        /// <summary>
        /// Draws Text inside contentRect on a single line with alignment from TextAlign, or
        /// bottom-centre when Small; Slim draws no text at all.
        /// </summary>
        private void DrawText(Graphics g)
        {
            SolidBrush b = new SolidBrush(ForeColor);
            RectangleF rect = contentRect;

            if (!this.Enabled)
            {
                b.Color = SystemColors.GrayText;
            }

            // NoWrap keeps the text on one line and NoClip lets it spill past the rectangle rather
            // than being cut.
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip);
            if (this.ShowKeyboardCues)
            {
                format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
            }
            else
            {
                format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
            }
            
            DrawModeEnum mode = DrawMode;
            switch (mode)
            {
                // Slim controls are too narrow for text, so only the image is shown.
                case DrawModeEnum.Slim: return;
                case DrawModeEnum.Small:
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Far;
                    break;
                case DrawModeEnum.Normal:
                    switch (this.TextAlign)
                    {
                        case ContentAlignment.TopLeft:
                            {
                                format.Alignment = StringAlignment.Near;
                                format.LineAlignment = StringAlignment.Near;
                                break;
                            }

                        case ContentAlignment.TopCenter:
                            {
                                format.Alignment = StringAlignment.Center;
                                format.LineAlignment = StringAlignment.Near;
                                break;
                            }

                        case ContentAlignment.TopRight:
                            {
                                format.Alignment = StringAlignment.Far;
                                format.LineAlignment = StringAlignment.Near;
                                break;
                            }

                        case ContentAlignment.MiddleLeft:
                            {
                                format.Alignment = StringAlignment.Near;
                                format.LineAlignment = StringAlignment.Center;
                                break;
                            }

                        case ContentAlignment.MiddleCenter:
                            {
                                format.Alignment = StringAlignment.Center;
                                format.LineAlignment = StringAlignment.Center;
                                break;
                            }

                        case ContentAlignment.MiddleRight:
                            {
                                format.Alignment = StringAlignment.Far;
                                format.LineAlignment = StringAlignment.Center;
                                break;
                            }

                        case ContentAlignment.BottomLeft:
                            {
                                format.Alignment = StringAlignment.Near;
                                format.LineAlignment = StringAlignment.Far;
                                break;
                            }

                        case ContentAlignment.BottomCenter:
                            {
                                format.Alignment = StringAlignment.Center;
                                format.LineAlignment = StringAlignment.Far;
                                break;
                            }

                        case ContentAlignment.BottomRight:
                            {
                                format.Alignment = StringAlignment.Far;
                                format.LineAlignment = StringAlignment.Far;
                                break;
                            }
                    }
                    break;
            }
            // Same one-pixel pressed offset as the image so both move together.
            if (this.ButtonState == CustomButtonState.Pressed)
            {
                rect.Offset(1, 1);
            }

            if (this.Enabled)
            {
                g.DrawString(this.Text, this.Font, b, rect, format);
                return;
            }

            // Disabled text is drawn in the standard engraved style based on BackColor.
            ControlPaint.DrawStringDisabled(g, this.Text, this.Font, this.BackColor, rect, format);

        }

        /// <summary>
        /// Washes the content area, grown by 2 pixels per side, with the translucent focus brush
        /// when the control is focused.
        /// </summary>
        private void DrawFocus(Graphics g)
        {
            Rectangle rectfocus = this.contentRect;
            rectfocus.Inflate(2, 2);
            if (this.Focused || this.m_ButtonState == CustomButtonState.Focused)
            {
                g.FillRectangle(this.focusBrush, rectfocus);
            }
        }

        #endregion

        /// <summary>
        /// Stores the highlight flag and repaints; the border style follows in OnPaintBackground.
        /// </summary>
        protected void OnHighlite(bool value)
        {
            highlite = value;
            Invalidate();
        }
        /// <summary>
        /// Width thresholds in pixels for the DrawMode property.
        /// </summary>
        private const int smallConstan = 46;
        private const int slimConstan = 18;
        /// <summary>
        /// Repaints only when ButtonState differs from the last state repainted, so repeated mouse
        /// moves in the same state do not invalidate.
        /// </summary>
        private void OnStateChange(EventArgs e)
        {
            if (this.ButtonState == currentState)
            {
                return;
            }

            this.currentState = this.ButtonState;
            this.Invalidate();
        }
        #region ISchedulerControl Members


        /// <summary>
        /// Explicit interface members forward to Control's own Name and Visible so the scheduler
        /// can use them through ISchedulerControl.
        /// </summary>
        string ISchedulerControl.Name
        {
            get
            {
                return this.Name;
            }
            set
            {
                this.Name = value;
            }
        }

        bool ISchedulerControl.Visible
        {
            get
            {
                return this.Visible;
            }
            set
            {
                this.Visible = value;
            }
        }

        #endregion
    }
}
