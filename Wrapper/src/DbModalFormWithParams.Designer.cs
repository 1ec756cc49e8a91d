using System;

namespace Wrapper
{
    partial class DbModalFormWithParams
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_BasicView = new Wrapper.DbBasicView();
            this.SuspendLayout();
            // 
            // m_BasicView
            // 
            this.m_BasicView.AutoScroll = true;
            this.m_BasicView.Location = new System.Drawing.Point(0, 0);
            this.m_BasicView.Name = "m_BasicView";
            this.m_BasicView.Size = new System.Drawing.Size(1, 1);
            this.m_BasicView.TabIndex = 0;
            this.m_BasicView.Visible = false;
            // 
            // DbModalFormBasicView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Controls.Add(this.m_BasicView);
            this.Name = "DbModalFormBasicView";
            this.Shown += new System.EventHandler(this.DbModalFormBasicView_Shown);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
