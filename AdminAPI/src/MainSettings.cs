/*
 * A user control that hosts five settings tabs. Init and SaveSettings each forward to every tab in
 * the same order, and SaveSettings then raises SettingsChanged once all tabs have saved.
 */
using System.Windows.Forms;
using Wrapper;

namespace AdminAPI
{
    public partial class MainSettings : UserControl
    {
        public MainSettings()
        {
            InitializeComponent();
        }

        public void Init()
        {
            stationsSettings1.Init();
            loginsSettings1.Init();
            portsSettings1.Init();
            tabsSettings1.Init();
            advancedSettings1.Init();
        }

        public void SaveSettings()
        {
            stationsSettings1.SaveSettings();
            loginsSettings1.SaveSettings();
            portsSettings1.SaveSettings();
            tabsSettings1.SaveSettings();
            advancedSettings1.SaveSettings();
            if (SettingsChanged != null)
            {
                SettingsChanged();
            }
        }

        /// <summary>
        /// The event is static, so a subscriber hears saves from any MainSettings instance until it
        /// removes its handler.
        /// </summary>
        public static event WrapperVoidDel SettingsChanged;
    }
}
