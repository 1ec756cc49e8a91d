/*
 * Draws a month grid by hand: a header row with the month name, the year and previous/next arrows,
 * a row of two-letter day names, and six week rows that start on Monday. NameFrom supplies month
 * and day names, taking them from DayTexts/MonthTexts (looked up through National.GetText when
 * IsNationalized is set) or else from National.Culture. Mouse clicks on days and arrow keys go
 * through Select, which sets SelectedDate, moves the view to that month and raises DateChanged.
 * The header arrows change only m_Month. Every property setter and each language change invalidate
 * the control, so OnPaint rebuilds the whole picture from the fields.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>
    /// A month calendar whose month and day names come from the language texts: DayTexts
    /// (Monday..Sunday) and MonthTexts (January..December) are text keys when IsNationalized is
    /// set, plain texts otherwise; without them the names of National.Culture are used. The
    /// header arrows change the month; clicking a day selects it and raises DateChanged.
    /// </summary>
    public class NationalCalendar : Control
    {
        /// <summary>
        /// Counts the month-title row and the day-name row. CellSize divides the height into
        /// HeaderRows + Rows = 8 rows, and grid row indices are offset by this value.
        /// </summary>
        private const int HeaderRows = 2;
        /// <summary>
        /// Six weeks always fit a month: one that starts on a Sunday and has 31 days needs 6
        /// leading days + 31 = 37 of the 42 cells.
        /// </summary>
        private const int Rows = 6;

        private DateTime m_SelectedDate = DateTime.Today;
        /// <summary>
        /// Always the 1st of the shown month; it can differ from the selected date's month after
        /// the header arrows are used.
        /// </summary>
        private DateTime m_Month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        private string[] m_DayTexts;
        private string[] m_MonthTexts;
        private bool m_IsNationalized;
        private BorderStyle m_BorderStyle = BorderStyle.None;

        public event DateRangeEventHandler DateChanged;

        public NationalCalendar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                     | ControlStyles.UserPaint, true);
            BackColor = SystemColors.Window;
            // Dispose removes this handler, so the event no longer holds a reference to a disposed
            // control.
            National.OnLanguageChanged += National_OnLanguageChanged;
        }

        public DateTime SelectedDate
        {
            get { return m_SelectedDate; }
            set
            {
                // The time of day is dropped so the equality checks in OnPaint against grid dates,
                // which are all at midnight, can match.
                m_SelectedDate = value.Date;
                // Moving the view along with the date lets arrow keys cross month boundaries.
                m_Month = new DateTime(value.Year, value.Month, 1);
                Invalidate();
            }
        }

        public string[] DayTexts
        {
            get { return m_DayTexts; }
            set { m_DayTexts = value; Invalidate(); }
        }

        public string[] MonthTexts
        {
            get { return m_MonthTexts; }
            set { m_MonthTexts = value; Invalidate(); }
        }

        public bool IsNationalized
        {
            get { return m_IsNationalized; }
            set { m_IsNationalized = value; Invalidate(); }
        }

        public BorderStyle BorderStyle
        {
            get { return m_BorderStyle; }
            set { m_BorderStyle = value; Invalidate(); }
        }

        private string NameFrom(string[] texts, int index, string fallback)
        {
            // A null or too short array falls back to the culture's name. Callers only pass
            // indices 0..11 or 0..6.
            if (texts == null || index >= texts.Length)
            {
                return fallback;
            }
            return m_IsNationalized ? National.GetText(texts[index]) : texts[index];
        }

        private string MonthName(int month)
        {
            return NameFrom(m_MonthTexts, month - 1, National.Culture.DateTimeFormat.GetMonthName(month));
        }

        /// <summary>Day 0 = Monday.</summary>
        private string DayName(int day)
        {
            // Converts the Monday-based index to DayOfWeek, where Sunday is 0: day 0 gives 1
            // (Monday) and day 6 gives 7 % 7 = 0 (Sunday).
            return NameFrom(m_DayTexts, day, National.Culture.DateTimeFormat.GetAbbreviatedDayName((DayOfWeek)((day + 1) % 7)));
        }

        private SizeF CellSize
        {
            // Float sizes spread the columns over the full width, for example 200 / 7 = 28.57 per
            // column. CellRect rounds each cell on its own.
            get { return new SizeF(ClientSize.Width / 7f, ClientSize.Height / (float)(Rows + HeaderRows)); }
        }

        /// <summary>The date shown in the first cell: the Monday on or before the 1st.</summary>
        private DateTime FirstShown
        {
            // (DayOfWeek + 6) % 7 is the number of days since Monday. If the 1st is a Wednesday
            // (3), (3 + 6) % 7 = 2 and the grid starts two days earlier. If it is a Sunday (0),
            // the grid starts six days earlier.
            get { return m_Month.AddDays(-(((int)m_Month.DayOfWeek + 6) % 7)); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            SizeF cell = CellSize;
            Rectangle header = new Rectangle(0, 0, ClientSize.Width, (int)cell.Height);
            g.FillRectangle(SystemBrushes.ActiveCaption, header);
            // The title spans the whole header; the arrows are drawn over its first and last cell,
            // the ones OnMouseDown treats as click targets.
            TextRenderer.DrawText(g, MonthName(m_Month.Month) + " " + m_Month.Year, Font, header, SystemColors.ActiveCaptionText,
                                  TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            TextRenderer.DrawText(g, "<", Font, new Rectangle(0, 0, (int)cell.Width, (int)cell.Height), SystemColors.ActiveCaptionText,
                                  TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            TextRenderer.DrawText(g, ">", Font, new Rectangle((int)(cell.Width * 6), 0, (int)cell.Width, (int)cell.Height),
                                  SystemColors.ActiveCaptionText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

            for (int d = 0; d < 7; d++)
            {
                Rectangle r = CellRect(d, 1);
                string name = DayName(d);
                // Names are cut to at most two characters to fit a cell.
                TextRenderer.DrawText(g, name.Length > 2 ? name.Substring(0, 2) : name, Font, r, SystemColors.GrayText,
                                      TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }

            DateTime date = FirstShown;
            for (int row = 0; row < Rows; row++)
            {
                // date advances with each column, so the 42 cells walk six weeks forward from
                // FirstShown.
                for (int col = 0; col < 7; col++, date = date.AddDays(1))
                {
                    Rectangle r = CellRect(col, row + HeaderRows);
                    // Days of the neighbouring months fill the grid in grey.
                    Color color = date.Month == m_Month.Month ? ForeColor : SystemColors.GrayText;
                    // When today is also the selected date, the selection fill takes the place of
                    // the outline.
                    if (date == m_SelectedDate)
                    {
                        g.FillRectangle(SystemBrushes.Highlight, r);
                        color = SystemColors.HighlightText;
                    }
                    else if (date == DateTime.Today)
                    {
                        // Width and height are reduced by one so the right and bottom edges of the
                        // outline fall inside the cell.
                        g.DrawRectangle(SystemPens.Highlight, r.X, r.Y, r.Width - 1, r.Height - 1);
                    }
                    TextRenderer.DrawText(g, date.Day.ToString(), Font, r, color,
                                          TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
            }

            // The border is drawn last so it lies over the cells.
            if (m_BorderStyle == BorderStyle.FixedSingle)
            {
                ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.WindowFrame, ButtonBorderStyle.Solid);
            }
            else if (m_BorderStyle == BorderStyle.Fixed3D)
            {
                ControlPaint.DrawBorder3D(g, ClientRectangle, Border3DStyle.Sunken);
            }
        }

        private Rectangle CellRect(int col, int row)
        {
            SizeF cell = CellSize;
            return Rectangle.Round(new RectangleF(col * cell.Width, row * cell.Height, cell.Width, cell.Height));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Taking the focus lets later arrow keys reach OnKeyDown.
            Focus();
            SizeF cell = CellSize;
            // Clamped so an X at or beyond the right edge maps to the last column.
            int col = Math.Min(6, (int)(e.X / cell.Width));
            int row = (int)(e.Y / cell.Height);
            // Clicks between the arrows, on the day-name row or below the grid do nothing.
            if (row == 0)
            {
                if (col == 0)
                {
                    ShowMonth(m_Month.AddMonths(-1));
                }
                else if (col == 6)
                {
                    ShowMonth(m_Month.AddMonths(1));
                }
            }
            else if (row >= HeaderRows && row < HeaderRows + Rows)
            {
                // Row 3, column 2 gives (3 − 2) * 7 + 2 = 9 days after FirstShown. A grey day of
                // another month is selected too, and the view moves to its month.
                Select(FirstShown.AddDays((row - HeaderRows) * 7 + col));
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Left/Right move one day and Up/Down one week. Any other key gives 0 and is left
            // unhandled.
            int days = e.KeyCode == Keys.Left ? -1 : e.KeyCode == Keys.Right ? 1 : e.KeyCode == Keys.Up ? -7 : e.KeyCode == Keys.Down ? 7 : 0;
            if (days != 0)
            {
                Select(m_SelectedDate.AddDays(days));
                e.Handled = true;
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            // Arrow keys would otherwise be taken for focus navigation and never reach OnKeyDown.
            return key == Keys.Left || key == Keys.Right || key == Keys.Up || key == Keys.Down || base.IsInputKey(keyData);
        }

        private void ShowMonth(DateTime month)
        {
            // Only the view changes; SelectedDate stays as it is and DateChanged is not raised.
            m_Month = month;
            Invalidate();
        }

        private void Select(DateTime date)
        {
            SelectedDate = date;
            if (DateChanged != null)
            {
                // The range starts and ends on the same single date.
                DateChanged(this, new DateRangeEventArgs(date, date));
            }
        }

        private void National_OnLanguageChanged(string lang_id)
        {
            // Names are looked up while painting, so a repaint is enough to show the new language.
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            National.OnLanguageChanged -= National_OnLanguageChanged;
            base.Dispose(disposing);
        }
    }
}
