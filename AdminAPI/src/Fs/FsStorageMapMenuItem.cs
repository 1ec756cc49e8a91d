/*
 * A menu item that only passes its text to the ToolStripMenuItem constructor.
 */
using System.Windows.Forms;

namespace AdminAPI.Fs
{
    class FsStorageMapMenuItem : ToolStripMenuItem
    {
        public FsStorageMapMenuItem(string text)
            : base(text)
        {
        }
    }
}
