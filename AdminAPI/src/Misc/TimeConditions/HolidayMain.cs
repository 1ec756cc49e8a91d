/*
 * Holiday editor window: a split view with the holiday list in the fixed left panel and the
 * selected holiday's settings on the right. The constructor gives the settings view a reference to
 * the list, so it can make the list reload. It also registers the settings view as the list's
 * child view, so the view receives the HolidayId that the list provides.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;

namespace AdminAPI.Misc.TimeConditions
{
    [Description("Hlavní okno pro definování svátků.")]
    public class HolidayMain : DbBasicView
    {
        private System.ComponentModel.IContainer components;
        private SplitContainer splitContainer;
        private HolidayList holidayList;
        private HolidayParams holidayParams;

        /// <summary>
        /// Creates a holiday main window with its subviews.
        /// </summary>
        public HolidayMain()
        {
            InitializeComponent();

            this.holidayParams.m_HolidayList = this.holidayList;
            this.holidayList.AddChildView(this.holidayParams);
        } // constructor

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        } // Dispose

        private void InitializeComponent()
        {
            this.splitContainer = new SplitContainer();
            this.holidayList = new HolidayList();
            this.holidayParams = new HolidayParams();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.FixedPanel = FixedPanel.Panel1;
            this.splitContainer.Location = new Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.holidayList);
            this.splitContainer.Panel2.Controls.Add(this.holidayParams);
            this.splitContainer.Size = new Size(604, 474);
            this.splitContainer.SplitterDistance = 201;
            this.splitContainer.TabIndex = 0;
            // 
            // holidayList
            // 
            this.holidayList.Dock = DockStyle.Fill;
            this.holidayList.Location = new Point(0, 0);
            this.holidayList.Name = "holidayList";
            this.holidayList.Size = new Size(151, 474);
            this.holidayList.TabIndex = 0;
            // 
            // holidayParams
            // 
            this.holidayParams.Dock = DockStyle.Fill;
            this.holidayParams.Location = new Point(0, 0);
            this.holidayParams.Name = "holidayParams";
            this.holidayParams.Size = new Size(449, 474);
            this.holidayParams.TabIndex = 0;
            // 
            // HolidayMain
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Name = "HolidayMain";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        } // InitializeComponent
    } // HolidayMain
} // namespace
