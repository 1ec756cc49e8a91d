/*
 * A modal progress dialog whose list box shows messages and whose progress bar, once shown, is
 * moved into the list box beside the last message.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Wrapper
{
    public partial class DbSaveForm : Wrapper.DbModalForm
    {
		const int MIN_PROGRESS_SIZE = 30;

        public DbSaveForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sizes the bar to the space right of the last item's text, keeping an 8 pixel margin and
        /// at least MIN_PROGRESS_SIZE width. For example, list width 363 and text width 200 give
        /// width 155 at x 200, while text width 340 gives 15, raised to 30 at x 325. With no items
        /// nothing changes.
        /// </summary>
        public void ShowProgress(int maximum)
        {
            if (listBox1.Items.Count > 0)
            {
                Rectangle rect = listBox1.GetItemRectangle(listBox1.Items.Count - 1);

                progressBar.Parent = listBox1;
                progressBar.Maximum = maximum;
                progressBar.Value = 0;
                Size size = TextRenderer.MeasureText(listBox1.Items[listBox1.Items.Count - 1].ToString(), listBox1.Font);
                rect = listBox1.GetItemRectangle(listBox1.Items.Count - 1);
                size.Width = listBox1.Width - size.Width - 8;
                if (size.Width < DbSaveForm.MIN_PROGRESS_SIZE)
                {
                    size.Width = DbSaveForm.MIN_PROGRESS_SIZE;
                }
                progressBar.Size = new Size(size.Width, size.Height);
                progressBar.Location = new Point(listBox1.Width - size.Width - 8, rect.Location.Y);
                progressBar.Visible = true;
            }
        }
    }
}
