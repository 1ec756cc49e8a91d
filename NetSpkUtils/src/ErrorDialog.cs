/*
 * Builds a modal message window in code with pixel-fixed positions: the icon at the left, the
 * header and remarks beside it, and an OK button 12 pixels from the right and bottom edges. When
 * details are given, a read-only scrolling box is added and the window grows taller to hold it.
 * Show creates the dialog, shows it modally, disposes it and returns its result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;

namespace NetSpkUtils
{
    /// <summary>
    /// Message window: a title, a bold header, the remarks under it and, when given, details
    /// (obj.ToString()) in a text box; an error or a warning icon. With localize the texts are
    /// National text keys.
    /// </summary>
    public class ErrorDialog : Form
    {
        public ErrorDialog(bool localize, string title, string header, string remarks, object details, bool warning)
        {
            Text = Localize(localize, title);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            // Details add 110 pixels of height. At 260 the box spans y 106 to 212 and the button y
            // 222 to 248; at 150 the button sits at y 112, below the remarks that end at y 100.
            ClientSize = new Size(420, details != null ? 260 : 150);

            PictureBox icon = new PictureBox();
            // AutoSize sizes the box to the bitmap, and the text starts at x 60 to leave room for
            // it.
            icon.Image = (warning ? SystemIcons.Warning : SystemIcons.Error).ToBitmap();
            icon.SizeMode = PictureBoxSizeMode.AutoSize;
            icon.Location = new Point(12, 12);

            Label headerLabel = new Label();
            headerLabel.Text = Localize(localize, header);
            headerLabel.Font = new Font(Font, FontStyle.Bold);
            headerLabel.Location = new Point(60, 12);
            headerLabel.Size = new Size(348, 20);

            Label remarksLabel = new Label();
            remarksLabel.Text = Localize(localize, remarks);
            remarksLabel.Location = new Point(60, 36);
            remarksLabel.Size = new Size(348, 64);

            Button ok = new Button();
            // The OK caption is always looked up through National, even when localize is false.
            ok.Text = National.GetText("COMMON_OK");
            ok.DialogResult = DialogResult.OK;
            ok.Size = new Size(80, 26);
            ok.Location = new Point(ClientSize.Width - 92, ClientSize.Height - 38);
            // As both accept and cancel button, it makes Enter and Escape close the dialog with
            // OK.
            AcceptButton = ok;
            CancelButton = ok;

            Controls.AddRange(new Control[] { icon, headerLabel, remarksLabel, ok });
            if (details != null)
            {
                TextBox box = new TextBox();
                box.Multiline = true;
                box.ReadOnly = true;
                box.ScrollBars = ScrollBars.Vertical;
                box.Text = details.ToString();
                box.Location = new Point(12, 106);
                box.Size = new Size(396, 106);
                Controls.Add(box);
            }
        }

        private static string Localize(bool localize, string text)
        {
            // Null becomes an empty string in both modes, so no null key reaches National.GetText.
            if (text == null)
                return "";
            return localize ? National.GetText(text) : text;
        }

        public static DialogResult Show(bool localize, string title, string header, string remarks, object details, bool warning)
        {
            // The using block disposes the form after ShowDialog returns, because closing a modal
            // form does not dispose it.
            using (ErrorDialog dlg = new ErrorDialog(localize, title, header, remarks, details, warning))
                return dlg.ShowDialog();
        }
    }
}
