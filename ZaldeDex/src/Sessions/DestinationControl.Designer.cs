namespace ZaldeDex.Sessions {
    partial class DestinationControl {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button1;
        private CommonUtils.ThreeStateButton threeStateButton1;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.button1 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.threeStateButton1 = new CommonUtils.ThreeStateButton();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.threeStateButton1);
            this.flowLayoutPanel1.Controls.Add(this.button1);
            this.flowLayoutPanel1.Controls.Add(this.label1);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(150, 17);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.BackgroundImage = ZaldeDex.Properties.Resources.Trash_16;
            this.button1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(25, 0);
            this.button1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(16, 16);
            this.button1.TabIndex = 1;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.MouseLeave += new System.EventHandler(this.button1_MouseLeave);
            this.button1.MouseEnter += new System.EventHandler(this.button1_MouseEnter);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(47, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "label1";
            // 
            // threeStateButton1
            // 
            this.threeStateButton1.Appearance = System.Windows.Forms.Appearance.Button;
            this.threeStateButton1.BackgroundImage = ZaldeDex.Properties.Resources.Unmute_16;
            this.threeStateButton1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.threeStateButton1.CheckedImage = ZaldeDex.Properties.Resources.Mute_16;
            this.threeStateButton1.CheckedSmallImage = null;
            this.threeStateButton1.FlatAppearance.BorderSize = 0;
            this.threeStateButton1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.threeStateButton1.HoverImage = ZaldeDex.Properties.Resources.Unmute_over_16;
            this.threeStateButton1.HoverImageChecked = ZaldeDex.Properties.Resources.Mute_over_16;
            this.threeStateButton1.IndeterminateImage = null;
            this.threeStateButton1.Location = new System.Drawing.Point(3, 0);
            this.threeStateButton1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.threeStateButton1.Name = "threeStateButton1";
            this.threeStateButton1.Size = new System.Drawing.Size(16, 16);
            this.threeStateButton1.TabIndex = 3;
            this.threeStateButton1.UncheckedImage = ZaldeDex.Properties.Resources.Unmute_16;
            this.threeStateButton1.UncheckedSmallImage = null;
            this.threeStateButton1.UseHoverImage = true;
            this.threeStateButton1.UseVisualStyleBackColor = true;
            // 
            // DestinationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(1);
            this.Name = "DestinationControl";
            this.Size = new System.Drawing.Size(156, 23);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
