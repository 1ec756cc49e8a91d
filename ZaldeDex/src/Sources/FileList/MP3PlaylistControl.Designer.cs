namespace ZaldeDex.Sources.FileList {
    partial class MP3PlaylistControl {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.ehMP3Playlist = new System.Windows.Forms.Integration.ElementHost();
            this.mP3PlaylistControlWPF1 = new MP3PlaylistControlWPF();
            this.SuspendLayout();
            // 
            // ehMP3Playlist
            // 
            this.ehMP3Playlist.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ehMP3Playlist.Location = new System.Drawing.Point(0, 0);
            this.ehMP3Playlist.Name = "ehMP3Playlist";
            this.ehMP3Playlist.Size = new System.Drawing.Size(568, 386);
            this.ehMP3Playlist.TabIndex = 0;
            this.ehMP3Playlist.Text = "elementHost1";
            this.ehMP3Playlist.Child = this.mP3PlaylistControlWPF1;
            // 
            // MP3PlaylistControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ehMP3Playlist);
            this.Name = "MP3PlaylistControl";
            this.Size = new System.Drawing.Size(568, 386);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Integration.ElementHost ehMP3Playlist;
        private MP3PlaylistControlWPF mP3PlaylistControlWPF1;
    }
}
