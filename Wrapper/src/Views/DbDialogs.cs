/*
 * Builds small modal dialogs in code on a common base: a label that fills the form, a button row
 * docked at the bottom, and an optional system icon on the left. Derived dialogs set the caption
 * and text through Tr, which looks a key up in the National texts or shows it as it is, and they
 * add their buttons. Each button carries a DialogResult, so callers read the result of ShowDialog.
 * DbYesNoForm instead maps the result to its own m_ChosenOption. DbStdName also holds a one-line
 * text box for a name, with overloads that set the caption and label and can mark the name as
 * rejected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;

namespace Wrapper
{
    /// <summary>
    /// Icon of a DbYesNoForm.
    /// </summary>
    public enum DbYesNoFormImage
    {
        /// <summary>
        /// Gives no icon; SetIcon adds nothing.
        /// </summary>
        None,
        Question,
        Error
    }

    /// <summary>
    /// Small fixed dialog: a text, an optional icon and a row of buttons on the right.
    /// </summary>
    public class DbDialogBase : Form
    {
        protected Label m_Label;
        protected FlowLayoutPanel m_Buttons;

        public DbDialogBase()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // DbStdName overrides this size.
            ClientSize = new Size(380, 130);

            m_Buttons = new FlowLayoutPanel();
            m_Buttons.FlowDirection = FlowDirection.RightToLeft;
            m_Buttons.Dock = DockStyle.Bottom;
            m_Buttons.Height = 38;
            m_Buttons.Padding = new Padding(6);

            m_Label = new Label();
            m_Label.Dock = DockStyle.Fill;
            m_Label.Padding = new Padding(10);
            m_Label.TextAlign = ContentAlignment.MiddleLeft;

            // WinForms docks from the back of the z-order, so the buttons added last dock first at
            // the bottom and the label fills the rest.
            Controls.Add(m_Label);
            Controls.Add(m_Buttons);
        }

        protected static string Tr(string key, bool localized)
        {
            // A null key shows as empty text. An untranslated key, or any text when localized is
            // false, is shown as it is.
            if (key == null)
                return "";
            return localized && National.TextExists(key) ? National.GetText(key) : key;
        }

        protected Button AddButton(string key, DialogResult result)
        {
            Button button = new Button();
            // Button texts are always looked up, whatever the dialog's localized setting.
            button.Text = Tr(key, true);
            button.DialogResult = result;
            button.AutoSize = true;
            // The panel flows right to left, so the first button added ends up rightmost.
            m_Buttons.Controls.Add(button);
            return button;
        }

        protected void SetIcon(DbYesNoFormImage image)
        {
            Icon icon = null;
            switch (image)
            {
                case DbYesNoFormImage.Question: icon = SystemIcons.Question; break;
                case DbYesNoFormImage.Error: icon = SystemIcons.Error; break;
            }
            if (icon == null)
                return;
            PictureBox box = new PictureBox();
            box.Image = icon.ToBitmap();
            box.SizeMode = PictureBoxSizeMode.CenterImage;
            box.Dock = DockStyle.Left;
            box.Width = 48;
            Controls.Add(box);
            // Sending the icon and then the buttons to the back makes the buttons dock first
            // across the full width. The icon then takes the left side of what remains, and the
            // label fills the rest.
            box.SendToBack();
            m_Buttons.SendToBack();
        }
    }

    /// <summary>
    /// Yes/No question; closing the form otherwise gives Cancel.
    /// </summary>
    public class DbYesNoForm : DbDialogBase
    {
        public enum DbYesNoFormResult
        {
            Cancel,
            Yes,
            /// <summary>
            /// An alias with the same value as Yes.
            /// </summary>
            YES = Yes,
            No
        }

        /// <summary>
        /// Starts as Cancel, so a form that is never shown or closed reads as Cancel.
        /// </summary>
        public DbYesNoFormResult m_ChosenOption = DbYesNoFormResult.Cancel;

        public DbYesNoForm(string caption, string text)
            : this(caption, text, true, DbYesNoFormImage.Question)
        {
        }

        /// <param name="localized">caption and text are keys of National texts</param>
        public DbYesNoForm(string caption, string text, bool localized, DbYesNoFormImage image)
        {
            Text = Tr(caption, localized);
            m_Label.Text = Tr(text, localized);
            // No is added first and so sits rightmost, with Yes to its left as the Enter default.
            Button no = AddButton("COMMON_NO", DialogResult.No);
            Button yes = AddButton("COMMON_YES", DialogResult.Yes);
            AcceptButton = yes;
            SetIcon(image);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Any result other than Yes or No, such as closing by the title bar, becomes Cancel.
            if (DialogResult == DialogResult.Yes)
                m_ChosenOption = DbYesNoFormResult.Yes;
            else if (DialogResult == DialogResult.No)
                m_ChosenOption = DbYesNoFormResult.No;
            else
                m_ChosenOption = DbYesNoFormResult.Cancel;
            base.OnFormClosed(e);
        }

        public static bool Question(string caption, string text)
        {
            return Question(caption, text, true, DbYesNoFormImage.Question);
        }

        public static bool Question(string caption, string text, bool localized, DbYesNoFormImage image)
        {
            // The form is disposed after its choice has been read; only Yes gives true.
            using (DbYesNoForm form = new DbYesNoForm(caption, text, localized, image))
            {
                form.ShowDialog();
                return form.m_ChosenOption == DbYesNoFormResult.Yes;
            }
        }
    }

    /// <summary>
    /// Confirmation with a bold header over the text; OK or Cancel.
    /// </summary>
    public class DbYesNoTaskDialog : DbDialogBase
    {
        public DbYesNoTaskDialog(string caption, string header, string text, bool localized)
        {
            Text = Tr(caption, localized);
            Label head = new Label();
            head.Dock = DockStyle.Top;
            head.Padding = new Padding(10, 10, 10, 0);
            head.Height = 32;
            head.Font = new Font(Font, FontStyle.Bold);
            head.Text = Tr(header, localized);
            // Added last, the header docks first at the top; BringToFront keeps the label as the
            // control that fills the space left.
            Controls.Add(head);
            m_Label.BringToFront();
            m_Label.Text = Tr(text, localized);
            AddButton("COMMON_CANCEL", DialogResult.Cancel);
            // Cancel sits rightmost, with OK to its left as the Enter default; the caller reads OK
            // or Cancel from ShowDialog.
            AcceptButton = AddButton("COMMON_OK", DialogResult.OK);
        }
    }

    /// <summary>
    /// Message with an OK button.
    /// </summary>
    public class DbMessageBox : DbDialogBase
    {
        public DbMessageBox(string text, string caption, bool localized)
        {
            Text = Tr(caption, localized);
            m_Label.Text = Tr(text, localized);
            AcceptButton = AddButton("COMMON_OK", DialogResult.OK);
        }

        public static DialogResult Show(string text, string caption, bool localized)
        {
            // The ShowDialog result is returned before the box is disposed.
            using (DbMessageBox box = new DbMessageBox(text, caption, localized))
                return box.ShowDialog();
        }
    }

    /// <summary>
    /// Asks whether to save the changes of the database: Yes, No or Cancel.
    /// </summary>
    public class DbSaveChanges : DbDialogBase
    {
        public DbSaveChanges()
        {
            Text = Tr("COMMON_APP_NAME", true);
            m_Label.Text = Tr("WRAPPER_DB_SAVE_QUESTION", true);
            // With the right-to-left flow, the buttons read Yes, No, Cancel from left to right,
            // and Yes is the Enter default.
            AddButton("COMMON_CANCEL", DialogResult.Cancel);
            AddButton("COMMON_NO", DialogResult.No);
            AcceptButton = AddButton("COMMON_YES", DialogResult.Yes);
            SetIcon(DbYesNoFormImage.Question);
        }
    }

    /// <summary>
    /// Asks for a name (or other single line of text) in textBox1.
    /// </summary>
    public class DbStdName : DbDialogBase
    {
        public TextBox textBox1;
        bool m_SelectTextWhenDoubleClick;

        public DbStdName()
        {
            ClientSize = new Size(380, 110);
            Text = Tr("COMMON_TITLE", true);
            textBox1 = new TextBox();
            textBox1.Dock = DockStyle.Bottom;
            textBox1.DoubleClick += textBox1_DoubleClick;
            Panel pad = new Panel();
            pad.Dock = DockStyle.Bottom;
            pad.Height = 28;
            pad.Padding = new Padding(10, 0, 10, 4);
            pad.Controls.Add(textBox1);
            Controls.Add(pad);
            // The buttons go back to dock first at the very bottom, with the text box panel above
            // them; the label comes to the front to fill the top.
            m_Buttons.SendToBack();
            m_Label.BringToFront();
            m_Label.Text = Tr("COMMON_NAME", true);
            AddButton("COMMON_CANCEL", DialogResult.Cancel);
            AcceptButton = AddButton("COMMON_OK", DialogResult.OK);
        }

        /// <summary>
        /// A double click in the text box selects all of its text.
        /// </summary>
        public bool SelectTextWhenDoubleClick
        {
            get { return m_SelectTextWhenDoubleClick; }
            set { m_SelectTextWhenDoubleClick = value; }
        }

        void textBox1_DoubleClick(object sender, EventArgs e)
        {
            if (m_SelectTextWhenDoubleClick)
                textBox1.SelectAll();
        }

        /// <summary>
        /// Shows the dialog with text in the box; bad_name marks the text as rejected (already used).
        /// </summary>
        public DialogResult ShowDialog(bool bad_name, string text)
        {
            // A null text shows an empty box. The tint marks a rejected name, and selecting all
            // lets the user type over it.
            textBox1.Text = text ?? "";
            textBox1.BackColor = bad_name ? Color.MistyRose : SystemColors.Window;
            textBox1.SelectAll();
            return ShowDialog();
        }

        public DialogResult ShowDialog(bool bad_name, string text, string caption, string label)
        {
            return ShowDialog(bad_name, text, caption, label, false);
        }

        /// <param name="plain">caption and label are plain texts, not keys of National texts</param>
        public DialogResult ShowDialog(bool bad_name, string text, string caption, string label, bool plain)
        {
            // The plain flag is inverted, because Tr takes whether to look the text up.
            Text = Tr(caption, !plain);
            m_Label.Text = Tr(label, !plain);
            return ShowDialog(bad_name, text);
        }
    }
}
