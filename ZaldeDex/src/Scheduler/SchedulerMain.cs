/*
 * Builds the scheduler screen by linking its sub-views in the constructor: the month calendar
 * feeds the event list, the list feeds the task properties and the action timeline, and the
 * timeline feeds the action properties. The graphic timeline and the tab view share one Actions
 * object and one session list. The timeline sits inside panel3 and is scrolled by hand: the two
 * scroll bars move it to negative Left and Top offsets, and they are resized whenever panel3 or
 * the timeline changes size or zoom. The zoom combo box and the timeline's zoom stay in step
 * through the zoomJustChanged guard. The view publishes TaskId, ActionId and SessionId parameters,
 * with -1 meaning nothing is selected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZaldeDex.Common;
using ZaldeDex.Core.Configuration;
using ZaldeDex.Core.Services;
using ZaldeDex.Scheduler.Views;
using ZaldeDex.Services;
using ZaldeDex.Statistic.Events;
using ZaldeDex.Statistic.Service;
using ZaldeDex.UI;
using ZaldeDex.UI.Scheduler.Views;
using ZaldeDex.Views;
using NetSpkUtils;
using Wrapper;

namespace ZaldeDex.Scheduler
{
    public partial class SchedulerMain : NetSpkBasicView
    {
        /// <summary>
        /// Set to true while this code changes the combo's selection itself, so that
        /// zoomComboBox_SelectedIndexChanged does not push the same zoom back into
        /// schedulerActions1 and cause a loop.
        /// </summary>
        private bool zoomJustChanged;

        /// <summary>
        /// Combo box entry that wraps one zoom factor; the combo shows it through ToString, so 2
        /// appears as "2x".
        /// </summary>
        class ZoomItem
        {
            public int zoomFactor;

            public ZoomItem(int zoomFactor)
            {
                this.zoomFactor = zoomFactor;
            }

            public override string ToString()
            {
                return string.Format("{0}x", zoomFactor);
            }
        };

        public SchedulerMain()
        {
            // Must run first, because every later line uses the controls it creates.
            InitializeComponent();

            // Images are added in the order that the trailing comments name them, and several
            // entries reuse the same picture; the same list is then given to the timeline and the
            // toolbox.
            imageList1.Images.AddRange(new Image[]{
               Properties.Resources.PlaylistNoRepeat_16, // NoRepeat
               Properties.Resources.PlaylistPlay_16, // Play
               Properties.Resources.PlaylistStop_16, // Stop
               Properties.Resources.PlaylistPause_16, // Pause
               Properties.Resources.PlaylistNext_16, // Skip
               Properties.Resources.PlaylistPrev_16, // Prev
               Properties.Resources.PlaylistNoRepeat_16, // Repeat
               Properties.Resources.PlaylistNoRepeat_16, // Repeat1
               Properties.Resources.PlaylistNoRepeat_16, // Shuffle
               Properties.Resources.bulb_on,      // switch on                            
               Properties.Resources.bulb_off,     // switch off
               Properties.Resources.bulb_on, // switch on
               Properties.Resources.bulb_off,  // switch off
            }
            );

            schedulerActions1.ImageList = this.imageList1;

            schedulerMonthCalender1.AddChildView(schedulerList1);
            schedulerMonthCalender1.RegisterDayView(dayView1);
            schedulerMonthCalender1.RegisterEventListView(schedulerList1.ListView);

            schedulerList1.AddChildView(this.schedulerProp1);
            schedulerList1.AddChildView(schedulerActions1);

            this.schedulerList1.SharedContextMenu = contextMenuStrip1;

            schedulerActions1.AddChildView(this.schedulerActionProp1);
            // The graphic timeline and the tab view get the same session list object here, and the
            // same Actions instance just below.
            schedulerActions1.SessionList = schedulerSessionList1.SessionList;
            this.schedulerActionsTabView1.SessionList = schedulerSessionList1.SessionList;

            Actions actions = new Actions();
            this.schedulerActions1.Actions = actions;
            this.schedulerActionsTabView1.Actions = actions;

            // Routes the tab view's data updates through the timeline's own SetData method.
            this.schedulerActionsTabView1.SetData = new SchedulerActionsTabView.SetDataDelegate(this.schedulerActions1.SetData);

            this.schedulerToolbox1.ImageList = this.imageList1;
            this.panel3.Resize += new EventHandler(panel3_Resize);
            this.schedulerActions1.Resize += new EventHandler(schedulerActions1_Resize);
            this.hScrollBar1.Scroll += new ScrollEventHandler(hScrollBar1_Scroll);
            this.vScrollBar1.Scroll += new ScrollEventHandler(vScrollBar1_Scroll);
            this.schedulerActions1.ZoomChanged += new EventHandler(schedulerActions1_ZoomChanged);

            // Called after ZoomChanged is hooked up; it sets the first zoom entry with the guard
            // raised, so no zoom is pushed to the timeline.
            InitZoomCheckBox();

            // NSP-504 log the time at which the control is open
            ZaldeDex.Statistic.StatisticsManager.Instance.Monitor.TrackFeature(Features.Control_Panel_Menu.Scheduler);
        }

        private void schedulerActions1_Resize(object sender, EventArgs e)
        {
            this.UpdateVScrollBar();
        }

        private void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            // The timeline is shifted left by the scroll value, so a value of 200 puts its Left at
            // -200 inside panel3.
            schedulerActions1.Left = -e.NewValue;
        }

        private void vScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            schedulerActions1.Top = -e.NewValue;
        }

        private void ScrollOffset(int scrollOffset)
        {
            this.hScrollBar1.Value += scrollOffset;
            schedulerActions1.Left -= -scrollOffset;
        }

        /// <summary>
        /// Scrolls to a requested offset but clamps it so that Value + LargeChange never exceeds
        /// Maximum. Example: Maximum 2000, LargeChange 1067 and a request of 1500 give mx 2567 and
        /// overhead 567, so Value becomes 933 and Left becomes -933. When the bar is hidden, both
        /// are reset to 0.
        /// </summary>
        private void H_Scroll(int scroll)
        {
            if (this.hScrollBar1.Visible)
            {
                int overhead = 0;
                int mx = scroll + this.hScrollBar1.LargeChange;
                if (this.hScrollBar1.Maximum < mx)
                {
                    // Negative
                    overhead = mx - this.hScrollBar1.Maximum;
                }
                this.hScrollBar1.Value = scroll - overhead;
                schedulerActions1.Left = -(scroll - overhead);
            }
            else
            {
                this.hScrollBar1.Value = 0;
                schedulerActions1.Left = 0;
            }

        }

        /// <summary>
        /// Hides the bar and realigns the timeline when it fits in panel3. Otherwise Maximum is set
        /// to the content width and LargeChange to the viewport width, so the thumb stands for the
        /// visible part. The current Value is pulled back if it now runs past the end. Example:
        /// width 3000, viewport 1067 and Value 2500 give overhead 567, so Value becomes 1933 and
        /// Left moves from -2500 to -1933.
        /// </summary>
        private void UpdateHScrollBar()
        {
            if (schedulerActions1.Size.Width <= panel3.Size.Width)
            {
                if (this.hScrollBar1.Visible)
                {
                    this.hScrollBar1.Visible = false;
                    schedulerActions1.Left = 0;
                }
            }
            else
            {

                if (!this.hScrollBar1.Visible)
                {
                    this.hScrollBar1.Visible = true;
                }

                this.hScrollBar1.SuspendLayout();

                this.hScrollBar1.Maximum = schedulerActions1.Size.Width;
                this.hScrollBar1.LargeChange = this.panel3.Width;
                int mx = this.hScrollBar1.Value + this.hScrollBar1.LargeChange;
                if (this.hScrollBar1.Maximum < mx)
                {
                    // Negative
                    int overhead = mx - this.hScrollBar1.Maximum;
                    this.hScrollBar1.Value = this.hScrollBar1.Value - overhead;
                    schedulerActions1.Left = schedulerActions1.Left + overhead;
                }

                this.hScrollBar1.ResumeLayout();
                this.hScrollBar1.PerformLayout();
            }
        }

        /// <summary>
        /// The vertical counterpart of UpdateHScrollBar; it uses heights and the timeline's Top.
        /// </summary>
        private void UpdateVScrollBar()
        {
            if (schedulerActions1.Size.Height <= this.panel3.Size.Height)
            {
                if (this.vScrollBar1.Visible)
                {
                    this.vScrollBar1.Visible = false;
                    schedulerActions1.Top = 0;
                }
            }
            else
            {
                if (!this.vScrollBar1.Visible)
                {
                    this.vScrollBar1.Visible = true;
                }

                this.vScrollBar1.SuspendLayout();

                this.vScrollBar1.Maximum = schedulerActions1.Size.Height;
                this.vScrollBar1.LargeChange = this.panel3.Height;
                int mx = this.vScrollBar1.Value + this.vScrollBar1.LargeChange;
                if (this.vScrollBar1.Maximum < mx)
                {
                    // Negative
                    int overhead = mx - this.vScrollBar1.Maximum;
                    this.vScrollBar1.Value = this.vScrollBar1.Value - overhead;
                    schedulerActions1.Top = schedulerActions1.Top + overhead;
                }

                this.vScrollBar1.ResumeLayout();
                this.vScrollBar1.PerformLayout();
            }
        }

        private void panel3_Resize(object sender, EventArgs e)
        {
            this.UpdateHScrollBar();
            this.UpdateVScrollBar();
        }

		  /// <summary>
		  /// Starts with no task, action or session selected; the Begin/End pair publishes the
		  /// three values together.
		  /// </summary>
		  public override void Init()
		  {
           base.Init();
			  ProvidedUpdateBegin();
			  SetProvidedPar("TaskId", decimal.MinusOne);
			  SetProvidedPar("ActionId", decimal.MinusOne);
			  SetProvidedPar("SessionId", decimal.MinusOne);    // NSP-724 
			  ProvidedUpdateEnd();
		  }

        private void factory_MassChange(ZaldeDex.NSPObjects.IObjectFactory factory, EventArgs args)
        {
        }
 
        // Set focus line in color orange
        private void focusDetector1_FocusChanged(Object sender, CommonUtils.Components.FocusDetectorEventArgs fe)
        {
            if (fe.previouslyFocused != null && fe.previouslyFocused.Parent != null)
            {
                fe.previouslyFocused.Parent.BackColor = System.Drawing.Color.White;

                SchedulerContainer p = fe.previouslyFocused as SchedulerContainer;
                if (p != null)
                {
                    p.ActiveControl = null;
                }
            }
            if (fe.focused is SchedulerContainer)
            {
                SchedulerContainer p = fe.focused as SchedulerContainer;
                if (p.Parent != null)
                {
                    p.Parent.BackColor = System.Drawing.Color.Orange;
                }
                decimal taskid = (decimal)(p.Tag as DataRow)[SCHTIndices.Id];
				  ProvidedUpdateBegin();				  
				  SetProvidedPar("ActionId", decimal.MinusOne);				  
				  SetProvidedPar("SessionId", decimal.MinusOne);
				  SetProvidedPar("TaskId", taskid);
				  ProvidedUpdateEnd();
            }
            else 
            {
				  ProvidedUpdateBegin();
				  SetProvidedPar("ActionId", decimal.MinusOne);
				  SetProvidedPar("TaskId", decimal.MinusOne);
				  SetProvidedPar("SessionId", decimal.MinusOne); // NSP-724
				  ProvidedUpdateEnd();
            }
        }

        private void panel3_Layout(object sender, LayoutEventArgs e)
        {
            // The timeline fills panel3's width. Its height is panel3's height less a scroll bar
            // height, but never below its minimum height: a panel 345 high with a 17-pixel bar
            // gives 328, and a panel 250 high gives the minimum of 300.
            this.schedulerActions1.Size = new Size(panel3.Size.Width, Math.Max(schedulerActions1.MinimumSize.Height,
                panel3.Size.Height - SystemInformation.HorizontalScrollBarHeight));
        }

        private void autoCreateCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            schedulerActions1.AutoCreateSchedActivation = ((CheckBox)sender).Checked;
        }

        /// <summary>
        /// The list's position depends on the tab's Name, so renaming the "AllEvents" page breaks
        /// this. On that page the list moves up over the empty tab body: delta = -(303 + 5) = -308,
        /// which gives Y = 0 + 329 - 308 + 5 = 26 and a height of 460 + 308 = 768. On the other
        /// tabs delta is 0, which gives Y 334 and a height of 460, the designer's values.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            TabControl t = (TabControl)sender;

            int delta = 0;
            bool flag = false;
            if (t.SelectedTab.Name == "AllEvents")
            {
                flag = true;
                delta = -(t.SelectedTab.Size.Height + 5);
            }

            int newY = t.Location.Y + t.Size.Height + delta + 5;
            schedulerList1.Location = new Point(schedulerList1.Location.X, newY);
            schedulerList1.Size = new Size(schedulerList1.Size.Width, 460 - delta);
            schedulerList1.ListAllEvents = flag;
        }

        private void zoomComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped while the selection is being set by code rather than by the user.
            if (!zoomJustChanged)
            {
                if (zoomComboBox.SelectedItem != null)
                {
                    schedulerActions1.Zoom = ((ZoomItem)zoomComboBox.SelectedItem).zoomFactor;
                }
            }
        }

        private void schedulerActions1_ZoomChanged(object sender, EventArgs e)
        {
            // The active action and the scroll ratio are read before UpdateHScrollBar changes
            // Maximum for the new content width.
            Rectangle currentAction = this.schedulerActions1.GetActiveActionRectangle();
            float oldRatio = (float)hScrollBar1.Value / hScrollBar1.Maximum;

            UpdateHScrollBar();
            int zoomFactor;
            // With an active action, the view scrolls to that action's left edge. Without one, it
            // keeps the same relative position: Value 500 of Maximum 2000 is a ratio of 0.25, and
            // a new Maximum of 4000 scrolls to 1000.
            if (currentAction != Rectangle.Empty)
            {
                int newValue = currentAction.Left;
                H_Scroll(newValue);
                zoomFactor = schedulerActions1.Zoom;
            }
            else
            {
                H_Scroll((int)(hScrollBar1.Maximum * oldRatio));
                zoomFactor = schedulerActions1.Zoom;
            }

            zoomJustChanged = true;
            // Selects the first entry whose factor is at least the current zoom. If none
            // qualifies, the selection stays as it was.
            foreach (ZoomItem item in zoomComboBox.Items)
            {
                if (item.zoomFactor >= zoomFactor)
                {
                    zoomComboBox.SelectedItem = item;
                    break;
                }
            }
            zoomJustChanged = false;
        }

        /// <summary>
        /// Fills the combo with the timeline's zoom factors in the order that GetZoomMap returns
        /// them. An empty map leaves the combo with no selection.
        /// </summary>
        private void InitZoomCheckBox()
        {
            int[] avaliableZooms = this.schedulerActions1.GetZoomMap();
            foreach (int zoom in avaliableZooms)
                zoomComboBox.Items.Add(new ZoomItem(zoom));

            zoomJustChanged = true;
            if (zoomComboBox.Items.Count > 0)
                zoomComboBox.SelectedIndex = 0;
            zoomJustChanged = false;
        }     

        private void propsPanel_VisibleChanged(object sender, EventArgs e)
        {
            // When shown, the separator sits just above the properties panel, less the panel's top
            // margin. When hidden, it drops to the bottom of its parent, 15 pixels higher if
            // Panel2 shows a horizontal scroll bar.
            if (propsPanel.Visible)
            {
                Point currLocation = this.lineSeparator1.Location;
                this.lineSeparator1.Location = new Point(currLocation.X, this.propsPanel.Location.Y -
                    this.lineSeparator1.Height - this.propsPanel.Margin.Top);
            }
            else
            {
                int scrollOffset = 0;
                if (this.splitContainer1.Panel2.HorizontalScroll.Visible)
                {
                    scrollOffset = 15;
                }

                Point currLocation = this.lineSeparator1.Location;
                this.lineSeparator1.Location = new Point(currLocation.X,this.lineSeparator1.Parent.Height - this.lineSeparator1.Height - scrollOffset);
            }

            // The session tab control is then stretched to end just above the separator's new
            // position, less the separator's vertical margins.
            this.sessionViewTabControl.Height = this.lineSeparator1.Location.Y - this.lineSeparator1.Margin.Vertical -
                this.sessionViewTabControl.Location.Y;
        }

        private void lineSeparator1_Expanded(object sender, EventArgs e)
        {
            // Changing Visible fires propsPanel_VisibleChanged, which moves the separator and
            // resizes the tab control; the grandparent is then refreshed so the moved controls
            // repaint.
            propsPanel.Visible = lineSeparator1.IsExpanded;
            if( this.lineSeparator1.Parent != null && this.lineSeparator1.Parent.Parent != null )
                this.lineSeparator1.Parent.Parent.Refresh();
        }
    }
}
