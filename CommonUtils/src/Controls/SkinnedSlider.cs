/*
 * Draws a knot image, or a plain button when none is set, over the control's background, and maps
 * between Value and the knot's pixel position. Every change of m_Value goes through SetValue,
 * whether it comes from the property, the range setters, the mouse, the wheel or the arrow keys.
 * SetValue clamps the value, repaints, and raises ValueChanged unless the value is unchanged or
 * IgnoreChangeEvent suppresses changes made by code. KnotCenter turns Value into pixels for
 * OnPaint and ValueAt turns a mouse point back into a Value; both use TrackLength, so they agree
 * on one track.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>
    /// Slider drawn with images: the background image is the track and KnotImage the knot. The
    /// knot's centre moves between KnotOffset pixels from either end of the control (bottom to
    /// top when Vertical) and sits PerpendicularKnotOffset pixels from the left (top) edge.
    /// Pressing the mouse moves the knot to it and dragging moves it further; the wheel and the
    /// arrow keys move it in twentieths of the range.
    /// </summary>
    public class SkinnedSlider : Control
    {
        /// <summary>
        /// Which Value changes don't raise ValueChanged: Nothing - every change raises it; Any -
        /// a Value set by code raises nothing, only the user's moves do.
        /// </summary>
        public enum IgnoreChangeEventEnum
        {
            Nothing,
            Any
        }

        public event EventHandler ValueChanged;

        private int m_Value;
        private int m_MinimumValue;
        private int m_MaximumValue = 100;
        private Image m_KnotImage;
        private int m_KnotOffset;
        private int m_PerpendicularKnotOffset;
        private bool m_Vertical;
        /// <summary>
        /// Set by a left press and cleared on mouse up; while set, every mouse move repositions the
        /// knot.
        /// </summary>
        private bool m_Dragging;
        private IgnoreChangeEventEnum m_IgnoreChangeEvent = IgnoreChangeEventEnum.Nothing;

        public SkinnedSlider()
        {
            // ResizeRedraw repaints on resize because KnotCenter depends on Width or Height.
            // Selectable lets the Focus() call in OnMouseDown take keyboard focus for the arrow
            // keys.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.Selectable, true);
        }

        [DefaultValue(0)]
        public int Value
        {
            get { return m_Value; }
            set { SetValue(value, false); }
        }

        [DefaultValue(0)]
        public int MinimumValue
        {
            get { return m_MinimumValue; }
            set
            {
                // Raising the minimum above the maximum drags the maximum along before the value
                // is re-clamped. For example, range 0..100, Value 40 and MinimumValue = 150 give
                // range 150..150 and Value 150, which raises ValueChanged only under
                // IgnoreChangeEvent.Nothing.
                m_MinimumValue = value;
                if (m_MaximumValue < value)
                    m_MaximumValue = value;
                SetValue(m_Value, false);
                Invalidate();
            }
        }

        [DefaultValue(100)]
        public int MaximumValue
        {
            get { return m_MaximumValue; }
            set
            {
                m_MaximumValue = value;
                if (m_MinimumValue > value)
                    m_MinimumValue = value;
                SetValue(m_Value, false);
                Invalidate();
            }
        }

        [DefaultValue(null)]
        public Image KnotImage
        {
            get { return m_KnotImage; }
            set { m_KnotImage = value; Invalidate(); }
        }

        [DefaultValue(0)]
        public int KnotOffset
        {
            get { return m_KnotOffset; }
            set { m_KnotOffset = value; Invalidate(); }
        }

        [DefaultValue(0)]
        public int PerpendicularKnotOffset
        {
            get { return m_PerpendicularKnotOffset; }
            set { m_PerpendicularKnotOffset = value; Invalidate(); }
        }

        [DefaultValue(false)]
        public bool Vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; Invalidate(); }
        }

        public IgnoreChangeEventEnum IgnoreChangeEvent
        {
            get { return m_IgnoreChangeEvent; }
            set { m_IgnoreChangeEvent = value; }
        }

        private void SetValue(int value, bool by_user)
        {
            // Clamping happens before the comparison, so a request that clamps to the current
            // value is dropped with no repaint and no event, e.g. an Up key at the maximum.
            value = Math.Max(m_MinimumValue, Math.Min(m_MaximumValue, value));
            if (value == m_Value)
                return;
            m_Value = value;
            Invalidate();
            if (ValueChanged != null && (by_user || m_IgnoreChangeEvent == IgnoreChangeEventEnum.Nothing))
                ValueChanged(this, EventArgs.Empty);
        }

        private int TrackLength
        {
            // The pixels the knot centre can travel: the length minus KnotOffset at both ends,
            // never below 1 so ValueAt can divide by it. For example, Width 200 and KnotOffset 10
            // give 180.
            get { return Math.Max(1, (m_Vertical ? Height : Width) - 2 * m_KnotOffset); }
        }

        /// <summary>Position of the knot's centre along the track, in client pixels.</summary>
        private int KnotCenter
        {
            get
            {
                int range = m_MaximumValue - m_MinimumValue;
                // Computed in long so that (Value - Min) * TrackLength cannot overflow int; an
                // empty range puts the knot at the start. For example, range 0..100, Value 50 and
                // TrackLength 180 give along 90, a centre at 100 when horizontal, or at Height -
                // 10 - 90 when vertical, since the vertical track grows upward.
                int along = range == 0 ? 0 : (int)((long)(m_Value - m_MinimumValue) * TrackLength / range);
                return m_Vertical ? Height - m_KnotOffset - along : m_KnotOffset + along;
            }
        }

        private int ValueAt(Point point)
        {
            // The inverse of KnotCenter; the clamp makes presses beyond either end give Minimum or
            // Maximum.
            int along = m_Vertical ? Height - m_KnotOffset - point.Y : point.X - m_KnotOffset;
            along = Math.Max(0, Math.Min(TrackLength, along));
            long range = m_MaximumValue - m_MinimumValue;
            // Adding TrackLength / 2 before dividing rounds to the nearest value. For example,
            // range 0..100, TrackLength 180 and along 91 give (9100 + 90) / 180 = 51.
            return m_MinimumValue + (int)((range * along + TrackLength / 2) / TrackLength);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_KnotImage == null)
            {
                // Without an image, a 6-pixel button centred on KnotCenter spans the track, inset
                // by PerpendicularKnotOffset on both sides.
                Rectangle knot = m_Vertical
                    ? new Rectangle(m_PerpendicularKnotOffset, KnotCenter - 3, Width - 2 * m_PerpendicularKnotOffset, 6)
                    : new Rectangle(KnotCenter - 3, m_PerpendicularKnotOffset, 6, Height - 2 * m_PerpendicularKnotOffset);
                ControlPaint.DrawButton(e.Graphics, knot, ButtonState.Normal);
                return;
            }
            // The image is centred on KnotCenter only along the track; across it, its left or top
            // edge sits at PerpendicularKnotOffset.
            int x = m_Vertical ? m_PerpendicularKnotOffset : KnotCenter - m_KnotImage.Width / 2;
            int y = m_Vertical ? KnotCenter - m_KnotImage.Height / 2 : m_PerpendicularKnotOffset;
            e.Graphics.DrawImage(m_KnotImage, x, y, m_KnotImage.Width, m_KnotImage.Height);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Focus lets the arrow keys reach OnKeyDown afterwards, and mouse capture keeps
                // moves and the release arriving outside the control while dragging; the knot
                // jumps to the press point at once.
                Focus();
                m_Dragging = true;
                Capture = true;
                SetValue(ValueAt(e.Location), true);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (m_Dragging)
                SetValue(ValueAt(e.Location), true);
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (m_Dragging)
            {
                m_Dragging = false;
                Capture = false;
            }
            base.OnMouseUp(e);
        }

        private int Step
        {
            // One twentieth of the range, at least 1: range 0..100 steps by 5, and range 0..10
            // steps by 1 because 10 / 20 is 0.
            get { return Math.Max(1, (m_MaximumValue - m_MinimumValue) / 20); }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Only the sign of Delta counts, so each wheel event moves exactly one Step.
            SetValue(m_Value + Math.Sign(e.Delta) * Step, true);
            base.OnMouseWheel(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            // Arrow keys would otherwise move focus between controls; claiming them sends them to
            // OnKeyDown. Masking with KeyCode ignores modifiers, so Shift+Up is claimed too.
            if (key == Keys.Up || key == Keys.Down || key == Keys.Left || key == Keys.Right)
                return true;
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Up and Right increase and Down and Left decrease, which matches the vertical track
            // growing upward.
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Right)
                SetValue(m_Value + Step, true);
            else if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Left)
                SetValue(m_Value - Step, true);
            base.OnKeyDown(e);
        }
    }
}
