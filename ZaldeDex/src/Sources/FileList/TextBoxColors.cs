/*
 * Two shared text box background colours: plain white, and a light red ARGB(255, 255, 170, 170)
 * variant.
 */
using System.Drawing;

namespace ZaldeDex.Sources.FileList
{
    public class TextBoxColors
    {
        public static readonly Color textBoxBgColor = Color.White;
        public static readonly Color textBoxBgColorErr = Color.FromArgb(255, 255, 170, 170);
    }
}
