using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.Navigator;

namespace ZaldeDex
{
    /// <summary>
    /// A button of the main menu. Its Tag is the main-menu tag (MainFormTree) and the text key of
    /// its caption; Def is the level-0 entry of the logic structure it opens (set by
    /// MainMenuManipulator.Fill).
    /// </summary>
    public class MainMenuButton : ThreeStateButton
    {
        public CommonControlDef Def { get; set; }

        public MainMenuButton(string tag)
        {
            Tag = tag;
            Text = tag;
            TextAlign = ContentAlignment.MiddleLeft;
            Dock = DockStyle.Top;
            Height = 32;
            FlatAppearance.CheckedBackColor = SystemColors.Highlight;
        }
    }
}
