/*
 * Keeps three static tab identifiers, which Init resets to empty strings, and selects a page in a
 * TabControl by matching the page's Tag string against a name.
 */
namespace AdminAPI.CC.Common
{
    #region Using

    using System;
    using System.Windows.Forms;

    #endregion

    public static class CCActualTab
    {
        public static String FirstTabId = "";
        public static String SecondTabId = "";
        public static String ThirdTabId = "";

        public static void Select(TabControl tab_control, String tab_name)
        {
            foreach (TabPage Tab in tab_control.TabPages)
            {
                if (Tab.Tag != null)
                    if (((string)Tab.Tag == tab_name))
                    {
                        tab_control.SelectedTab = Tab;                        
                        return;
                    }                
            }
            // If no page's Tag equals tab_name, the first page is selected instead. A control with
            // no pages is left unchanged.
            if (tab_control.TabCount > 0)
            {
                tab_control.SelectedTab = tab_control.TabPages[0];                
            }
        }

        public static void Init()
        {
            FirstTabId = "";
            SecondTabId = "";
            ThirdTabId = "";
        }

        
    }
}
