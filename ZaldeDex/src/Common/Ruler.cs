using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ZaldeDex.Common
{
	/// <summary>
	/// Represent the main class to draw an observable ruler.
	/// </summary>
	public class Ruler : Control, IRuler
	{
		private delegate System.DateTime AddTimeFractionDelegate(DateTime dateTime, double fraction);
		private delegate void GraphicsDelegate(Graphics g);
		private delegate void MouseDelegate(MouseEventArgs e);
		private delegate decimal RoundDelegate(TimeSpan period);

		// Private members

		#region Private variables
		private static int[] subdivisionMap = { 1 ,2, 6, 12 };
		private const decimal rxMinimum = 0.000001M;
		/// <summary>
		/// TimeSpan(1000) is 1000 ticks, or 0.1 ms.
		/// </summary>
		private System.DateTime drawTimeStart = System.DateTime.Now + new TimeSpan(1000); 
		private System.DateTime drawTimeEnd = System.DateTime.Now;
		private TimeSpan oldPeriod = new TimeSpan(0); 

		
		private AddTimeFractionDelegate[] AddFractionMap=
			new AddTimeFractionDelegate []
			{
				(dateTime,fraction)=>dateTime.AddSeconds(fraction),
				(dateTime,fraction)=>dateTime.AddMinutes(fraction),
				(dateTime,fraction)=>dateTime.AddHours(fraction),
				(dateTime,fraction)=>dateTime.AddDays(fraction),
				(dateTime,fraction)=>dateTime.AddDays(fraction)
			};

		private GraphicsPath    rulerPath;
		private GraphicsPath	textPath;
		private decimal Rx = 0.000001M;
		private int guideLine = -1;
		private ViewFormat viewFormat;
		private Cursor	cursorHandOpen;
		private Cursor	cursorHandGrab;
		private decimal minimum = 0;
		private decimal maximum = 0;
		private decimal start = 0;
		private decimal end = 0;
		private decimal ticksOffset = 4.0M;
		private MouseDelegate[] mouseFunctions;
		private bool fixedRuler = false;
		private Font rulerFont;
		private int textHeight = 11;
		private Point old = new Point(0, 0);
		private Color gudelineColor = Color.Cyan;
		private int oldAbsoluteGudeline = -1;
		private GraphicsDelegate RefreshRulerGfx;
		private float drawOffset = 0;
		private float textOffset = 0;
		internal bool suspendRefresh = false;
		private bool needRecompute = false;
		#endregion

		#region Private methods

		/// <summary>
		/// Constructor of ruler
		/// </summary>
		public Ruler()
		{
			RefreshRulerGfx = RefreshRulerGfx_decimal;
			try
			{
				// Loaded by relative path from the current working directory. A missing or invalid
				// file falls back to the hand cursor.
				cursorHandOpen = new Cursor("hand_open.cur");
				cursorHandGrab = new Cursor("hand_grab.cur");
			}
			catch
			{
				cursorHandOpen = Cursors.Hand;
				cursorHandGrab = Cursors.Hand;
			}

			// Indexed by MouseAction values, so the size must cover every value that
			// RaiseMouseAction can receive.
			mouseFunctions = new MouseDelegate[5];
			mouseFunctions[(int)MouseAction.Up] = OnMouseUp;
			mouseFunctions[(int)MouseAction.Down] = OnMouseDown;
			mouseFunctions[(int)MouseAction.Wheel] = OnMouseWheel;
			mouseFunctions[(int)MouseAction.Move] = OnMouseMove;
			mouseFunctions[(int)MouseAction.Click] = OnMouseClick;
			rulerFont = new Font(FontFamily.GenericSansSerif, textHeight, FontStyle.Bold);
		}

		public void OnValuesChanged(object sender,EventArgs e)
		{
			// Clamps against Minimum and Maximum, both 0 by default. Those bounds therefore have
			// to be set before Start or End, or end is held at or below 0.
			start = Math.Max(Minimum, start);
			end = Math.Min(Maximum, end);			
			RefreshGfx();
			if (ValuesChanged != null)
				ValuesChanged(sender, e);
		}

		[Category("Ruler")]
		public event EventHandler ValuesChanged;

		enum DateTimeViewType { Seconds, Minutes, Hours, Days, Months }

		/// <summary>
		/// Fixing or not ruler timelines.
		/// </summary>
		[Browsable(true)]
		[Category("Ruler")]
		public bool FixedRuler
		{
			get { return fixedRuler; }
			set 
			{
				if (fixedRuler != value)
				{
					fixedRuler = value;
				}
			}
		}

		/// <summary>
		/// Set the format of ruler's timelines.
		/// </summary>
		[Browsable(true)]		
		[Category("Ruler")]
		public ViewFormat Format
		{
			get { return viewFormat; }
			set 
			{
				if (viewFormat != value)
				{
					viewFormat = value;
					switch (viewFormat)
					{
						case ViewFormat.DecimalNumber : 
							RefreshRulerGfx = RefreshRulerGfx_decimal;	
							break;
						case ViewFormat.DateTime :
							RefreshRulerGfx = RefreshRulerGfx_datetime;						
							break;							
					}					
					RefreshGfx();
				}
			}
		}

		/// <summary>
		/// Represent the _current_ start value of ruler Timeline.
		/// </summary>
		[Browsable(true)]
		[Category("Ruler")]
		public decimal Start
		{
			get { return start; }
			set { start = value; OnValuesChanged(this,new EventArgs()); }
		}

		/// <summary>
		/// Represent the _current_ end value of ruler Timeline.
		/// </summary>
		[Browsable(true)]
		[Category("Ruler")]
		public decimal End
		{
			get { return end;}
			set { end = value; OnValuesChanged(this,new EventArgs()); }
		}

		/// <summary>
		/// Represent the _current_ period of ruler Timeline.
		/// </summary>
		[Browsable(true)]
		[Category("Ruler")]
		public decimal Period
		{
			get { return end - start;}
			set { end = start + value; OnValuesChanged(this,new EventArgs()); }
		}

		/// <summary>
		/// Represent the _current_ start value (as datetime) of ruler Timeline.
		/// </summary>
		[Browsable(true)]
		[Category("Ruler")]
		public DateTime TimeStart
		{
			get 
			{ 
				DateTime result = System.DateTime.Now;
				try
				{
					// Values are OLE Automation dates, which count days from 30 December 1899.
					// Values out of range fall back to the current time.
					result = DateTime.FromOADate((double)start);
				}
				catch
				{
					result = System.DateTime.Now;
				};
				return result;
			}
			set { Start = (decimal)value.ToOADate(); } 
		}

		/// <summary>
		/// Represent the _current_ end value (as datetime) of ruler Timeline.
		/// </summary>
		[Browsable(true)]
		[Category("Ruler")]
		public DateTime TimeEnd
		{
			get 
			{
				DateTime result = System.DateTime.Now;
				try
				{
					result = DateTime.FromOADate((double)end);
				}
				catch
				{
					result = System.DateTime.Now;
				};
				return result;
			} 
			set { End = (decimal)value.ToOADate(); }
		}

		/// <summary>
		/// Represent the _current_ period value (as timespan) of ruler Timeline.
		/// </summary>
		[Browsable(true)]
		[Category("Ruler")]
		public TimeSpan TimePeriod
		{
			get { return TimeEnd - TimeStart; }
			set { TimeEnd = TimeStart + value; }
		}

		/// <summary>
		/// Set or get the gap range between two ticks.
		/// </summary>
		[Browsable(true)]
		[Category("Ruler")]
		public decimal TicksOffset
		{
			get { return ticksOffset; }
			set { ticksOffset = value; RefreshGfx();}
		}

		/// <summary>
		/// Set or get a guideline position at index value.
		/// </summary>
		[Browsable(false)]
		public int Guideline
		{
			get { return guideLine; }
			set 
			{
				guideLine = value;
				RefreshGudeLine();
			}
		}
	
		/// <summary>
		/// Set or get an absolute the minimum value (as datetime) for ruler timeline.
		/// </summary>
		[Browsable(true)]
		[Category("Ruler")]
		public DateTime MinimumTime
		{
			get { return DateTime.FromOADate((double)minimum); }
			set { Minimum = (decimal)value.ToOADate(); }
		}

		/// <summary>
		/// Set or get an absolute the maximum value (as datetime) for ruler timeline.
		/// </summary>
		[Browsable(true)]
		[Category("Ruler")]
		public DateTime MaximumTime
		{
			get { return DateTime.FromOADate((double)maximum); }
			set { Maximum = (decimal)value.ToOADate(); }
		}

		/// <summary>
		/// Set or get an absolute the minimum value for ruler timeline.
		/// </summary>
		[Browsable(true)]
		[Category("Ruler")]
		public decimal Minimum
		{
			get { return minimum; }
			// Sets the bound only. It is applied at the next change to Start, End or Period.
			set { minimum = value; }
		}

		/// <summary>
		/// Set or get an absolute the maximum value for ruler timeline.
		/// </summary>
		[Browsable(true)]
		[Category("Ruler")]
		public decimal Maximum
		{
			get { return maximum; }
			set { maximum = value; }
		}

		/// <summary>
		/// Offset the current start and end values of ruler timeline.
		/// </summary>
		/// <param name="offset">decimal offset</param>
		public void ValueOffset(decimal offset)
		{
			BeginValuesEdit();
			Start += offset;
			End += offset;
			EndValuesEdit();
			
		}


		/// <summary>
		/// Offset the current start and end timespan values of ruler timeline.
		/// </summary>
		/// <param name="offset">decimal offset</param>
		public void TimeOffset(TimeSpan offset)
		{
			BeginValuesEdit();
			TimeStart += offset;
			TimeEnd += offset;			
			EndValuesEdit();
		}

		/// <summary>
		/// Offset the current start and end pixels values of ruler timeline.
		/// </summary>
		/// <param name="offset">decimal offset</param>
		public void PixelOffset(int offset)
		{
			// Converts pixels to value units through Rx, in pixels per unit. The sign is flipped
			// so the content follows the drag. Example: Rx 2 and a 10 pixel drag shift both ends
			// by -5.
			decimal valueOffset = -(decimal)offset / Rx;
			BeginValuesEdit();
			Start += valueOffset;
			End += valueOffset;
			EndValuesEdit();
		}

		/// <summary>
		/// Scale the current start and end values of ruler timeline from an absolute range value.
		/// </summary>
		/// <param name="origin">decimal origin</param>
		/// <param name="scale">decimal scale</param>
		public void ScaleFromOrigin(decimal origin, decimal scale)
		{
			// The origin keeps its relative place in the range. Example: start 0, end 10, origin
			// 4, scale 1.5 gives start -2 and period 15, so the origin stays at 40 percent.
			decimal newStart = origin - ((origin - start) * scale);
			decimal newPeriod = Period * scale;
			BeginValuesEdit();
			// Start must be set before Period, because the Period setter computes end from the
			// current start.
			Start = newStart;
			Period = newPeriod;
			EndValuesEdit();
		}

		/// <summary>
		/// Begin value edit.
		/// </summary>
		public void BeginValuesEdit()
		{
			// Edits do not nest: a second Begin before End throws. While suspended, each setter
			// still raises ValuesChanged and only the redraw is held back until EndValuesEdit.
			if (suspendRefresh)
				throw new Exception("BeginValuesEdit was already called!");
			suspendRefresh = true;
		}

		/// <summary>
		/// End value edit.
		/// </summary>
		public void EndValuesEdit()
		{
			if (!suspendRefresh)
				throw new Exception("Call BeginValuesEdit before EndValuesEdit!");
			suspendRefresh = false;
			OnValuesChanged(this, new EventArgs());
		}
		
		/// <summary>
		/// Give the corresponding value in pixels of an absolute value starting from ruler.
		/// </summary>
		/// <param name="value">decimal value</param>
		public int ValueToPixelsFromStart(decimal value)
		{
			return ValueToPixels(value+ Start);	
		}
		
		/// <summary>
		/// Give the corresponding value in pixels of an absolute value.
		/// </summary>
		/// <param name="value">decimal value</param>
		public int ValueToPixels(decimal value)
		{
			return (int)Math.Round(value*Rx);	
		}

		/// <summary>
		/// Give the corresponding value in pixels of an absolute value.
		/// </summary>
		/// <param name="value">decimal value</param>
		public float ValueToPixelsF(decimal value)
		{
			return (float)Math.Round(value * Rx);
		}

		/// <summary>
		/// Give the corresponding value in absolute value starting from ruler given pixels.
		/// </summary>
		/// <param name="value">int value</param>
		public decimal PixelsToValueFromStart(int pixels)
		{
			return PixelsToValue(pixels) + Start;
		}

		/// <summary>
		/// Give the corresponding value in datetime starting from ruler given pixels.
		/// </summary>
		/// <param name="value">int value</param>
		public DateTime PixelsToDateTimeFromStart(int pixels)
		{
			return DateTime.FromOADate((double)PixelsToValueFromStart(pixels));			
		}

		/// <summary>
		/// Give the corresponding value in absolute value given pixels.
		/// </summary>
		/// <param name="value">int value</param>
		public decimal PixelsToValue(int pixels)
		{
			return ((decimal)pixels) / Rx;				
		}

		/// <summary>
		/// Give the corresponding value in timespan given pixels.
		/// </summary>
		/// <param name="value">int value</param>
		public TimeSpan PixelsOffsetToTimeSpan(int pixels)
		{
			decimal time = PixelsToValue(pixels);
			// Negative OLE Automation dates keep the time of day as a positive fraction, so a
			// negative offset is measured on its positive magnitude and then reversed.
			if (time > 0)
				return (DateTime)DateTime.FromOADate((double)time) - (DateTime)DateTime.FromOADate(0);
			return (DateTime)DateTime.FromOADate(0) - (DateTime)DateTime.FromOADate((double)-(time));
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Clean guide line's cached pixel positions from screen .
		/// </summary>
		public void CleanGuideLine()
		{
			// Reversible lines are XOR-drawn, so drawing again at the same spot erases the line.
			// Resetting to 0 makes sure it is not erased twice.
			if (oldAbsoluteGudeline > 0)
			{
				ControlPaint.DrawReversibleLine(PointToScreen(new Point(oldAbsoluteGudeline, 1)), PointToScreen(new Point(oldAbsoluteGudeline, ClientRectangle.Height - 1)), gudelineColor);
				oldAbsoluteGudeline = 0;
			}
		}
		
		/// <summary>
		/// Refresh guide line on screen canvas.
		/// </summary>
		private void RefreshGudeLine()
		{
			CleanGuideLine();
			// A value of 0 or below means no guideline is shown.
			if (guideLine > 0)
			{
				ControlPaint.DrawReversibleLine(PointToScreen(new Point(guideLine, 1)), PointToScreen(new Point(guideLine, ClientRectangle.Height - 1)), gudelineColor);
			}
			oldAbsoluteGudeline = guideLine;		
		}


		#endregion

		#region Internal methods

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
		}

		private void AddText(Point location, GraphicsPath path, String text)
		{
			path.StartFigure();
			path.AddString(text, rulerFont.FontFamily, (int)rulerFont.Style, textHeight, location, StringFormat.GenericDefault);
			path.CloseFigure();
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter (e);
			// Taking focus on enter lets wheel events reach the ruler, because Windows Forms sends
			// the wheel to the focused control.
			Focus();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			old = e.Location;	
			base.OnMouseDown (e);
		}
        
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if ( e.Button == MouseButtons.Middle && !fixedRuler)
			{
				// old is updated on every move, so each offset covers only the distance since the
				// previous move.
				int offset = e.Location.X - old.X;
				if (cursorHandGrab != null)
					Cursor.Current = cursorHandGrab;
				else
					Cursor.Current = Cursors.SizeWE;
				old = e.Location;
				PixelOffset(offset);
			}
			base.OnMouseMove (e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			Cursor.Current = Cursors.Default;
			base.OnMouseUp (e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (!fixedRuler)
			{
				double clicks = e.Delta / -120.0;
				// One notch is 120. Wheel down gives positive clicks, with scale 1.5 per click,
				// which widens the period. One notch up gives clicks -1 and scale 0.6667, which
				// narrows it.
				decimal scale = (decimal)Math.Pow(1.5, clicks);
				decimal origin = PixelsToValueFromStart(e.X);
				ScaleFromOrigin(origin, scale);
			}
			base.OnMouseWheel (e);
		}

		private DateTime TrimDateTime(DateTimeViewType type,DateTime dateTime,ref DateTime dateTime2)
		{
			TimeSpan t1 = dateTime - DateTime.FromOADate(0);
			TimeSpan t2 = dateTime2 - DateTime.FromOADate(0);
			switch (type)
			{
				case DateTimeViewType.Seconds : 
					dateTime2 = DateTime.FromOADate(0).AddSeconds(Math.Round(t2.TotalSeconds) / 10 * 10);					
					return DateTime.FromOADate(0).AddSeconds(Math.Round(t1.TotalSeconds) );
				case DateTimeViewType.Minutes : 
					dateTime2 = DateTime.FromOADate(0).AddMinutes(Math.Round(t2.TotalMinutes) / 10 * 10);					
					return DateTime.FromOADate(0).AddMinutes(Math.Round(t1.TotalMinutes));
				case DateTimeViewType.Hours :
					dateTime2 = DateTime.FromOADate(0).AddHours(  Math.Round(t2.TotalHours));
					return DateTime.FromOADate(0).AddHours(       Math.Round(t1.TotalHours));
				case DateTimeViewType.Days :
					dateTime2 = DateTime.FromOADate(0).AddDays(   Math.Round(t2.TotalDays));
					return DateTime.FromOADate(0).AddDays(Math.Round(t1.TotalDays));
				case DateTimeViewType.Months :
					dateTime2 = DateTime.FromOADate(0).AddDays(   Math.Round(t2.TotalDays));
					return DateTime.FromOADate(0).AddDays(Math.Round(t1.TotalDays));						
			}
			return DateTime.FromOADate(0);
		}

		private static int GetSubdivision(decimal rx, decimal demandedTickOffset)
		{
			// Picks the smallest entry of subdivisionMap that is at least the rounded ratio,
			// capped at 12. Example: 30 pixels per unit with a wanted gap of 4 gives 7.5, which
			// rounds to 8 and returns 12.
			int requestedDivision = (int)Math.Round(rx / demandedTickOffset);			
			foreach (int i in subdivisionMap)
			{
				if (requestedDivision <= i)
					return i;
			}
			return subdivisionMap[subdivisionMap.Length - 1];
		}

		private void RefreshRulerGfx_datetime(Graphics g)
		{
				
			Rectangle canvasSize = ClientRectangle;
	
			if (g != null)
				textOffset = g.MeasureString("00:0", rulerFont).Width;

			int pixelSize = canvasSize.Width;
			int pixelCount = canvasSize.Width;
			decimal timeCount;

			decimal rxLimit = PixelsToValue(1);

			decimal periodChangeMs = (decimal)(this.oldPeriod - TimePeriod).TotalMilliseconds;
		
			// Check do we need re-create our path
			if (-rxLimit > periodChangeMs && periodChangeMs < rxLimit && drawTimeStart < TimeStart && drawTimeEnd > TimeEnd )
			{
				drawOffset = ValueToPixelsF((decimal)((new DateTime(0) + (TimeStart - drawTimeStart)).ToOADate()));
				return;
			}

			rulerPath = new GraphicsPath();
			textPath = new GraphicsPath();			

			RoundDelegate Round = period => Decimal.Zero;

			DateTime start = TimeStart;
			DateTime end = TimeEnd;
			DateTime realStart = TimeStart;
			DateTime realEnd = TimeEnd;
			DateTimeViewType viewType;

			
			// Thresholds: over 31 days uses day ticks with date labels, over 2 days also uses
			// days, over 2 hours uses hours, over 59 minutes uses minutes, and anything shorter
			// uses seconds.
			if (TimePeriod.TotalDays > 31)
			{
				viewType = DateTimeViewType.Months;
				Round = period => (decimal)Math.Round(period.TotalDays);
			}
			else if (TimePeriod.TotalDays > 2)
			{
				viewType = DateTimeViewType.Days;
				Round = period => (decimal)Math.Round(period.TotalDays);
			}
			else if (TimePeriod.TotalHours > 2)
			{
				// Snaps the range to whole hours and widens it by one hour on each side, so the
				// ticks also cover the partly visible hours at both edges. startOffset becomes
				// negative, so the first tick lies left of 0.
				realStart = new DateTime(TimeStart.Year, TimeStart.Month, TimeStart.Day, TimeStart.Hour, 0, 0);
				realStart = realStart.AddHours(-1);
				realEnd = new DateTime(TimeEnd.Year, TimeEnd.Month, TimeEnd.Day, TimeEnd.Hour, 0, 0);
				realEnd = realEnd.AddHours(+1);
				viewType = DateTimeViewType.Hours;
				// Not rounded, so the fractional hour in startOffset keeps the ticks aligned with
				// the real start.
				Round = period => (decimal)period.TotalHours;
			}
			else if (TimePeriod.TotalMinutes > 59)
			{
				viewType = DateTimeViewType.Minutes;
				Round = period => (decimal)Math.Round(period.TotalMinutes);
			}

			else
			{
				viewType = DateTimeViewType.Seconds;
				Round = period => (decimal)Math.Round(period.TotalSeconds);
			}

		
			
			
		
			timeCount = Round(end-start);			

			// Returning here leaves the new paths empty, so nothing is drawn.
			if (pixelSize == 0 || timeCount == 0)
				return;

			// Pixels per day, since OA values count days.
			decimal rx = (decimal)pixelSize / Period;			
			SetRx(rx);			
			float textHeight = canvasSize.Height / 3.0f;
			
			TimeSpan startOffset = (realStart - TimeStart);
			TimeSpan endOffset = (realEnd - TimeEnd);
			TimeSpan realPeriod = realEnd - realStart;
			if (realPeriod <= TimeSpan.Zero)
				return;
			
			// Pixels per time unit. Example: 600 pixels over a 3 hour view gives 200 pixels per
			// hour.
			decimal ticksMoveOffset = ((decimal)pixelSize / timeCount);
			decimal startOffsetX =    Round(startOffset) * ticksMoveOffset;
			int displayTickCount =  (int)Round(realPeriod);
			decimal displayWidth = ((decimal)displayTickCount) *ticksMoveOffset;
			int newSubdivision = ticksMoveOffset > ticksOffset ? GetSubdivision(ticksMoveOffset, ticksOffset) : 1;
			int tickCount = displayTickCount*newSubdivision;
			decimal tickOffset = ticksMoveOffset/ newSubdivision;
			// When a label is wider than the tick gap, ticks are skipped so each label has room.
			int step = tickOffset > 0 && (decimal)textOffset > tickOffset ? (int)Math.Ceiling((decimal)textOffset / tickOffset) : 1;

			if (tickOffset == 0)
				return;
			
			double modifier = 1.0 / newSubdivision;
			for (int i = 0; i < tickCount; i++)
			{
				// AddFractionMap is indexed by DateTimeViewType, so its order must match that
				// enum. Months steps in days.
				DateTime time = AddFractionMap[(int)viewType](realStart, modifier * i);
				float positionOffset = (float)(i*tickOffset + startOffsetX);				
				if (i%step == 0)
					AddText(new Point((int)(positionOffset  - textOffset / 2), canvasSize.Height / 3), textPath, (int)viewType > 2 ? time.ToShortDateString() : time.ToString("HH:mm"));				
				rulerPath.StartFigure();
				rulerPath.AddLine(positionOffset, 0, positionOffset, textHeight);
				rulerPath.CloseFigure();
			}
		}

		private void SetRx(decimal rx)
		{
			// Keeps Rx positive so that PixelsToValue never divides by zero.
			Rx = rx > rxMinimum ? rx : rxMinimum;
		}

		private void RefreshRulerGfx_decimal(Graphics g)
		{
			rulerPath = new GraphicsPath();
			textPath = new GraphicsPath();
			Rectangle bounding = ClientRectangle;
			int pixelsDisplay = bounding.Width;
			decimal wantedPeriod = Period;
			if (pixelsDisplay == 0 || wantedPeriod == 0)
				return;
			decimal naturalTicksDelta = ticksOffset;			
			SetRx((decimal)pixelsDisplay / wantedPeriod);
			// Rounds the value span of the wanted pixel gap to a natural step, then converts it
			// back to pixels for the actual spacing.
			decimal realRoundTickOffset = (decimal)SchedulerHelpers.GetNaturalRound(naturalTicksDelta / Rx);
			decimal realPixelsOffset = Rx * realRoundTickOffset;
			if (realPixelsOffset == 0) return;			
			int realTickCount = (int)Math.Round((decimal)bounding.Width / realPixelsOffset);
			int subdivision = 1;
			int modular = realTickCount / subdivision;
			double realTickValueOffect = (double)realRoundTickOffset;				
			
			
			float smallTick = bounding.Height / 3.0f;
			float bigTick = (float)Math.Round(bounding.Height * 0.66666f);
			bool condition = false;
			for (int i = 0; i < realTickCount; i++)
			{	
				float value =(float)(i*realTickValueOffect + (double)start);				
				float pixelsOffset = (float)(i* realPixelsOffset);			
				if (condition = i%subdivision==0)
					AddText(new Point((int)pixelsOffset, bounding.Height / 3), textPath, value.ToString());			
				rulerPath.StartFigure();
				rulerPath.AddLine(pixelsOffset, 0, pixelsOffset, condition ? bigTick : smallTick);
				rulerPath.CloseFigure();
			}
		}

		/// <summary>
		/// Recompute
		/// </summary>
		public void Recompute()
		{
			needRecompute = true;
		}

		internal void RefreshGfx()
		{
			RefreshGfx(null);
		}

		// update the ruler 
		internal void RefreshGfx(Graphics g)
		{		
			// While suspended, nothing is redrawn and needRecompute stays as it was.
			if (suspendRefresh)
				return;
				
			CleanGuideLine();
			RefreshRulerGfx(g);
			needRecompute = false;
			Refresh();
			RefreshGudeLine();
		}
		#endregion
	  
		#region Public

		/// <summary>
		/// Simulating mouse clicks.
		/// </summary>
		public void RaiseMouseAction(MouseEventArgs e, MouseAction action)
		{
			mouseFunctions[(int)action](e);
		}
		#endregion

		#region Protected

		/// <summary>
		/// Refresh the renderer on size.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
				base.OnResize(e);
			    RefreshGfx();
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			// Recomputes lazily with the real Graphics, so the label width can be measured.
			if (needRecompute)
				RefreshGfx(pevent.Graphics);

			Rectangle r = ClientRectangle;
			pevent.Graphics.FillRectangle(Brushes.White, r);
			// DrawRectangle covers width plus one pixel, so shrinking by one keeps the border
			// inside the client area.
			r.Width -= 1;
			r.Height -= 1;
			GraphicsState state = pevent.Graphics.Save();
			// Only the tick path is shifted by drawOffset; the text path is drawn untranslated.
			pevent.Graphics.TranslateTransform(drawOffset, 0);
			pevent.Graphics.DrawPath(Pens.Gray, rulerPath);
			pevent.Graphics.Restore(state);
			pevent.Graphics.DrawRectangle(Pens.Black, r);
			pevent.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			state = pevent.Graphics.Save();
			pevent.Graphics.FillPath(Brushes.Gray, textPath);
			pevent.Graphics.Restore(state);
		}

		#endregion
	}
}
