namespace ZaldeDex.Scheduler
{
    partial class SchedulerSessionList
    {
        System.ComponentModel.IContainer components;
        public SessionList SessionList
        {
            get { return m_sessionList; }
        }

        /// <summary>
        ///  sessionok listája
        /// </summary>
        private SessionList m_sessionList;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SchedulerSessionList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SchedulerSessionList";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
