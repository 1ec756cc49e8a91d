/*
 * Checks how AppMain reads its settings file. An old-format UserPref file is read into AppPref,
 * and start views named in older forms map to their WPF names on load, both from that file and
 * after a save-and-load round trip. The global AppPref is put back in finally so other tests keep
 * their preferences.
 */
using System.IO;
using CommonAppAPI;
using Xunit;

namespace Tests.Shell
{
    [Collection("WinForms")]
    public class AppMainTests
    {
        [Fact]
        public void LoadSettingsUpgradesOldFormatAndMapsDeprecatedStartViews()
        {
            string file = Path.GetTempFileName();
            AppPref saved = AppMain.m_AppPref;
            try
            {
                File.WriteAllText(file, "<?xml version=\"1.0\"?><UserPref><m_Language>Cz</m_Language>" +
                    "<m_MainSizeX>800</m_MainSizeX><m_StartView>Tree_Speakers</m_StartView></UserPref>");
                AppMain.LoadSettings(file);
                Assert.Equal("Cz", AppMain.m_AppPref.m_Language);
                Assert.Equal(800, AppMain.m_AppPref.m_MainSizeX);
                Assert.Equal("TREE_ZONES_WPF", AppMain.m_AppPref.m_StartView);
                Assert.False(AppMain.m_AppPref.firstRun);

                AppPref pref = new AppPref();
                pref.m_StartView = "TREE_SESSIONS";
                AppMain.m_AppPref = pref;
                AppMain.SaveSettings(file);
                AppMain.LoadSettings(file);
                Assert.Equal("TREE_SESSIONS_WPF", AppMain.m_AppPref.m_StartView);
            }
            finally
            {
                AppMain.m_AppPref = saved;
                File.Delete(file);
            }
        }
    }
}
