/*
 * A Windows Forms main view that hosts SessionsManagerWPF inside an ElementHost filling mainPanel.
 * Construction ensures that a WPF Application exists and merges a fixed set of resource
 * dictionaries into its resources. Each merged dictionary is remembered so that the BeforeDispose
 * handler, wired in InitializeComponent, removes exactly those dictionaries and leaves others in
 * place. It also records use of the Sessions feature with the statistics monitor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;
using AdminAPI;
using ZaldeDex.Common;
using ZaldeDex.Speakers;
using System.Windows;
using System.Windows.Controls;
using ZaldeDex.Sessions.Manager;
using ZaldeDex.ContextLinks;
using ZaldeDex.Statistic;

namespace ZaldeDex.Sessions.Manager
{
    public class SessionsManagerWPFHost : NetSpkMainView
    {
        private System.Windows.Forms.Integration.ElementHost m_host;
        private List<ResourceDictionary> m_sessionDictionaries = new List<ResourceDictionary>();
        private System.ComponentModel.IContainer components;

        public SessionsManagerWPFHost()
        {
           
            InitializeComponent();

            InitializeWPFHost();

            // Records that the Sessions panel was opened.
            ZaldeDex.Statistic.StatisticsManager.Instance.Monitor.TrackFeature(Features.Control_Panel_Menu.Sessions);
        }

        public override void Init()
        {
            base.Init();
        }


        private void InitializeWPFHost()
        {
            m_host = new System.Windows.Forms.Integration.ElementHost();
            m_host.Dock = DockStyle.Fill;
            this.mainPanel.Controls.Add(m_host);

            
            // The WPF view is constructed before the dictionaries below are merged into the
            // application resources.
            var sessionsManagerWPF = new SessionsManagerWPF();
            // Application.Current supplies the resources that the merge targets. With
            // OnExplicitShutdown, the created Application does not shut down when windows close.
            if(System.Windows.Application.Current == null)
            {
                var application = new System.Windows.Application();
                application.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            }
            ResourceDictionary resources = System.Windows.Application.Current.Resources;

            MergeDictionary(resources, "Shared/Mute_style.xaml");
            MergeDictionary(resources, "Shared/ON_OFF_style.xaml");
            MergeDictionary(resources, "Shared/ON_OFF_style_02.xaml");
            MergeDictionary(resources, "Shared/Volume.xaml");
            MergeDictionary(resources, "Shared/Balance.xaml");
            MergeDictionary(resources, "Shared/Max_button_01.xaml");
            MergeDictionary(resources, "Shared/Min_button_01.xaml");
            MergeDictionary(resources, "Shared/Phones_01.xaml");
            MergeDictionary(resources, "Shared/Vybuzeni_01.xaml");
            MergeDictionary(resources, "Shared/toogle_button_mute_style.xaml");
            MergeDictionary(resources, "Shared/Close_style.xaml");
            MergeDictionary(resources, "Shared/Repro_button.xaml");
            MergeDictionary(resources, "MasterPot/List_view.xaml");
            MergeDictionary(resources, "MasterPot/Outputs.xaml");
            MergeDictionary(resources, "MP3PlayListPot/buttons.xaml");
            MergeDictionary(resources, "MP3PlayListPot/Buttons_02.xaml");
            MergeDictionary(resources, "MP3PlayListPot/lvFiles.xaml");
            MergeDictionary(resources, "MP3PlayListPot/Play_list_slider.xaml");
            MergeDictionary(resources, "Freeride/listViewDestinations.xaml");

            // Called after the dictionaries are merged into the application resources.
            sessionsManagerWPF.InitializeComponent();

            m_host.Child = sessionsManagerWPF;
        }

        private string CreateDictionaryURI(string dictionary)
        {
            // Pack-relative path into this assembly. For example, "Shared/Volume.xaml" becomes
            // "/ZaldeDex;component/Resources/WPF/Shared/Volume.xaml".
            return string.Format("/ZaldeDex;component/Resources/WPF/{0}", dictionary);
        }

        private void MergeDictionary(ResourceDictionary resources, string dictionary)
        {
            // Loads the dictionary from the assembly through the relative pack URI built by
            // CreateDictionaryURI.
            ResourceDictionary resourceDictionary = System.Windows.Application.LoadComponent(new Uri(CreateDictionaryURI(dictionary), UriKind.Relative)) as ResourceDictionary;
            resources.MergedDictionaries.Add(resourceDictionary);
            // Kept so that ClearDictionaries can remove this exact instance later.
            m_sessionDictionaries.Add(resourceDictionary);
        }

        private void ClearDictionaries()
        {
            // Without a current Application there are no merged resources to remove.
            if (System.Windows.Application.Current != null)
            {
                ResourceDictionary resources = System.Windows.Application.Current.Resources;

                foreach (ResourceDictionary resourceDictionaty in m_sessionDictionaries)
                {
                    // Removes only the dictionaries this host added; any other merged dictionaries
                    // stay.
                    resources.MergedDictionaries.Remove(resourceDictionaty);

                }
            }
        }

        private void SessionsManagerWPFHost_BeforeDispose()
        {
            ClearDictionaries();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container when it exists, then lets the base class
            // dispose the rest.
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
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.Size = new System.Drawing.Size(405, 236);
            // 
            // SessionsManagerWPFHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Name = "SessionsManagerWPFHost";
            this.Size = new System.Drawing.Size(405, 236);
            this.BeforeDispose += new Wrapper.WrapperVoidDel(this.SessionsManagerWPFHost_BeforeDispose);
            this.ResumeLayout(false);

        }

        #endregion        
    }
}
