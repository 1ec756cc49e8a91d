namespace AdminAPI.Net {
    partial class NetLdapSvrList {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.lbDs = new CommonUtils.ExtendedListBox(this.components);
            this.ctxMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miSvrAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.miSvrRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.miSvrRename = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbDs
            // 
            this.lbDs.ContextMenuStrip = this.ctxMenu;
            this.lbDs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbDs.FormattingEnabled = true;
            this.lbDs.Location = new System.Drawing.Point(0, 0);
            this.lbDs.Name = "lbDs";
            this.lbDs.Size = new System.Drawing.Size(134, 454);
            this.lbDs.TabIndex = 0;
            // 
            // ctxMenu
            // 
            this.ctxMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miSvrAdd,
            this.miSvrRemove,
            this.miSvrRename});
            this.ctxMenu.Name = "ctxMenu";
            this.ctxMenu.Size = new System.Drawing.Size(166, 92);
            this.ctxMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ctxMenu_Opening);
            // 
            // miSvrAdd
            // 
            this.miSvrAdd.Name = "miSvrAdd";
            this.miSvrAdd.ShortcutKeys = System.Windows.Forms.Keys.Insert;
            this.miSvrAdd.Size = new System.Drawing.Size(165, 22);
            this.miSvrAdd.Tag = "LDAP_SVR_ADD";
            this.miSvrAdd.Text = "Založit server";
            this.miSvrAdd.Click += new System.EventHandler(this.miSvrAdd_Click);
            // 
            // miSvrRemove
            // 
            this.miSvrRemove.Name = "miSvrRemove";
            this.miSvrRemove.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.miSvrRemove.Size = new System.Drawing.Size(165, 22);
            this.miSvrRemove.Tag = "LDAP_SVR_REMOVE";
            this.miSvrRemove.Text = "Zrušit server";
            this.miSvrRemove.Click += new System.EventHandler(this.miSvrRemove_Click);
            // 
            // miSvrRename
            // 
            this.miSvrRename.Name = "miSvrRename";
            this.miSvrRename.Size = new System.Drawing.Size(165, 22);
            this.miSvrRename.Tag = "LDAP_SVR_RENAME";
            this.miSvrRename.Text = "Přejmenovat";
            this.miSvrRename.Click += new System.EventHandler(this.miSvrRename_Click);
            // 
            // NetLdapSvrList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbDs);
            this.Name = "NetLdapSvrList";
            this.Size = new System.Drawing.Size(134, 454);
            this.ctxMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private CommonUtils.ExtendedListBox lbDs;
        private System.Windows.Forms.ContextMenuStrip ctxMenu;
        private System.Windows.Forms.ToolStripMenuItem miSvrAdd;
        private System.Windows.Forms.ToolStripMenuItem miSvrRemove;
        private System.Windows.Forms.ToolStripMenuItem miSvrRename;
    }
}
