/*
 * Sets the checked state of main-menu buttons on behalf of the three-state button manager, leaving
 * buttons of any other type unchanged.
 */
using System.Windows.Forms;
using CommonUtils;

namespace ZaldeDex
{
    public class MainMenuButtonsManager : ThreeStateButtonsManager
    {
        public MainMenuButtonsManager(CommonUtils.ThreeStateButton[] buttons) : base(buttons) { }
        public override void SetCheckState(CommonUtils.ThreeStateButton button, bool state)
        {
            // The `as` cast yields null for other button types, so those are skipped instead of
            // throwing.
            MainMenuButton cb = button as MainMenuButton;
            if (cb != null)
            {
                cb.Checked = state;
            }
        }
    }
}
