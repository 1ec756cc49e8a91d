using CommonUtils;
using Wrapper;

namespace AdminAPI.Misc.Licenses
{
    partial class LicFiles
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", Justification = "Designer")]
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1126:UseEqualityOperatorInConditionalExpression", Justification = "Generated code should not be changed")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated Code")]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.fastDataGrid = new CommonUtils.FastDataGrid();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stahnoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.labelFiles = new System.Windows.Forms.Label();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.ctiHelper = new Wrapper.CtiHelper(this.components);
            this.btnAdd = new System.Windows.Forms.Button();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // fastDataGrid
            // 
            this.fastDataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fastDataGrid.BackColor = System.Drawing.SystemColors.Window;
            this.fastDataGrid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.fastDataGrid.ContextMenuStrip = this.contextMenuStrip;
            this.fastDataGrid.DataView = null;
            this.fastDataGrid.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.fastDataGrid.Location = new System.Drawing.Point(20, 29);
            this.fastDataGrid.Name = "fastDataGrid";
            this.fastDataGrid.ReadOnly = true;
            this.fastDataGrid.SectionsVisible = false;
            this.fastDataGrid.SelectedColumn = -1;
            this.fastDataGrid.SelectedRow = -1;
            this.fastDataGrid.SelectedRowColor = System.Drawing.Color.Gainsboro;
            this.fastDataGrid.Size = new System.Drawing.Size(588, 412);
            this.fastDataGrid.TabIndex = 0;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.removeToolStripMenuItem,
            this.stahnoutToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(148, 70);
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.addToolStripMenuItem.Tag = "LIC_ADD";
            this.addToolStripMenuItem.Text = "Přidat licenci ";
            this.addToolStripMenuItem.Click += new System.EventHandler(this.addToolStripMenuItem_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Enabled = false;
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.removeToolStripMenuItem.Tag = "LIC_DEL";
            this.removeToolStripMenuItem.Text = "Odebrat";
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeSouborToolStripMenuItem_Click);
            // 
            // stahnoutToolStripMenuItem
            // 
            this.stahnoutToolStripMenuItem.Enabled = false;
            this.stahnoutToolStripMenuItem.Name = "stahnoutToolStripMenuItem";
            this.stahnoutToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.stahnoutToolStripMenuItem.Tag = "LIC_DOWNLOAD";
            this.stahnoutToolStripMenuItem.Text = "Stáhnout";
            this.stahnoutToolStripMenuItem.Click += new System.EventHandler(this.stahnoutToolStripMenuItem_Click);
            // 
            // labelFiles
            // 
            this.labelFiles.AutoSize = true;
            this.labelFiles.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labelFiles.Location = new System.Drawing.Point(17, 13);
            this.labelFiles.Name = "labelFiles";
            this.labelFiles.Size = new System.Drawing.Size(105, 13);
            this.labelFiles.TabIndex = 2;
            this.labelFiles.Tag = "LIC_FILES";
            this.labelFiles.Text = "Licenční soubory";
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Licence File [*.key]|*.key";
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAdd.Location = new System.Drawing.Point(20, 447);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(102, 23);
            this.btnAdd.TabIndex = 3;
            this.btnAdd.Tag = "LIC_ADD";
            this.btnAdd.Text = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // LicFiles
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.labelFiles);
            this.Controls.Add(this.fastDataGrid);
            this.Name = "LicFiles";
            this.Size = new System.Drawing.Size(630, 473);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private FastDataGrid fastDataGrid;
        private System.Windows.Forms.Label labelFiles;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem addToolStripMenuItem;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.ToolStripMenuItem removeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stahnoutToolStripMenuItem;
        private CtiHelper ctiHelper;
        private System.Windows.Forms.Button btnAdd;
    }
}
