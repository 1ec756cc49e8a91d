/*
 * Windows Forms host that places the WPF OfflineMainWPF view, docked to fill, inside the mainPanel
 * of a NetSpkMainView through an ElementHost. It also holds helpers that make sure a WPF
 * Application exists and load XAML resource dictionaries from the ZaldeDex assembly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using Wrapper;
using CommonAppAPI;
using ZaldeDex;
using ZaldeDex.Common;
using ZaldeDex.Offline.Source;

namespace ZaldeDex.Offline
{
    public class OfflineMainWPFHost : NetSpkMainView
    {
        private System.ComponentModel.IContainer components = null;
        private OfflineMainWPF offlineMainWPF1;
        private ElementHost ehOffline;

        public OfflineMainWPFHost()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Static, so the resource step runs at most once per process regardless of how many hosts
        /// are created.
        /// </summary>
        private static bool s_ResourcesMerged = false;
        private void InitializeWPFResources()
        {
            // A WPF Application object must exist before Application.Current.Resources or
            // LoadComponent can be used from a Windows Forms process.
            if (System.Windows.Application.Current == null)
            {
                new System.Windows.Application();
            }
            if (!s_ResourcesMerged)
            {
                ResourceDictionary resources = System.Windows.Application.Current.Resources;

                s_ResourcesMerged = true;
            }
        }

        private string CreateDictionaryURI(string dictionary)
        {
            // Relative pack path into the ZaldeDex assembly's resources.
            return String.Format("/ZaldeDex;component/Resources/WPF/{0}", dictionary);
        }

        private void MergeDictionary(ResourceDictionary resources, string dictionary)
        {
            // Loads the named XAML dictionary from the assembly and appends it to the given
            // dictionary's merged list.
            resources.MergedDictionaries.Add(System.Windows.Application.LoadComponent(new Uri(CreateDictionaryURI(dictionary), UriKind.Relative)) as ResourceDictionary);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Suspends layout around the setup and resumes it afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            this.ehOffline = new System.Windows.Forms.Integration.ElementHost();
            this.offlineMainWPF1 = new ZaldeDex.Offline.OfflineMainWPF();
            this.mainPanel.SuspendLayout();
            this.SuspendLayout();

            this.mainPanel.Controls.Add(this.ehOffline);

            this.mainPanel.Size = new System.Drawing.Size(552, 331);
            this.ehOffline.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ehOffline.Location = new System.Drawing.Point(0, 0);
            this.ehOffline.Name = "ehOffline";
            this.ehOffline.Size = new System.Drawing.Size(552, 331);
            this.ehOffline.TabIndex = 0;
            this.ehOffline.Text = "elementHost1";
            this.ehOffline.Child = this.offlineMainWPF1;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "OfflineMainWPFHost";
            this.Size = new System.Drawing.Size(552, 331);
            
            this.mainPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
