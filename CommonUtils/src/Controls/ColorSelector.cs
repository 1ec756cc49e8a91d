using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>
    /// Caption (TText, also set through Text by the translation) with a colour swatch; a click on
    /// the swatch lets the user choose Color (ARGB) in m_ColorDialog.
    /// </summary>
    public class ColorSelector : UserControl
    {
        public ColorDialog m_ColorDialog;

        private Label m_Caption;
        private Button m_Swatch;
        /// <summary>
        /// Opaque black, whose ARGB is -16777216, the DefaultValue of Color.
        /// </summary>
        private int m_Color = System.Drawing.Color.Black.ToArgb();

        public ColorSelector()
        {
            SuspendLayout();
            m_Swatch = new Button();
            m_Swatch.FlatStyle = FlatStyle.Flat;
            m_Swatch.Dock = DockStyle.Right;
            m_Swatch.Width = 40;
            m_Swatch.BackColor = System.Drawing.Color.FromArgb(m_Color);
            m_Swatch.Click += new EventHandler(Swatch_Click);
            m_Caption = new Label();
            m_Caption.Dock = DockStyle.Fill;
            m_Caption.TextAlign = ContentAlignment.MiddleLeft;
            m_Caption.AutoEllipsis = true;
            // A click on the caption also opens the colour dialog.
            m_Caption.Click += new EventHandler(Swatch_Click);
            Controls.Add(m_Caption);
            Controls.Add(m_Swatch);
            Size = new Size(200, 23);
            ResumeLayout(false);
        }

        /// <summary>Chosen colour as ARGB.</summary>
        [DefaultValue(-16777216)]
        public int Color
        {
            get { return m_Color; }
            set
            {
                m_Color = value;
                // The swatch is drawn opaque while m_Color keeps the alpha as given: 0x80FF0000 is
                // stored unchanged and shown as full red.
                m_Swatch.BackColor = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(value));
            }
        }

        [DefaultValue("")]
        public string TText
        {
            get { return m_Caption.Text; }
            set { m_Caption.Text = value; }
        }

        /// <summary>
        /// This is hidden from the designer and forwarded to TText, so setting Text changes the
        /// caption and only TText is serialized.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get { return TText; }
            set { TText = value; }
        }

        private void Swatch_Click(object sender, EventArgs e)
        {
            // A dialog set in m_ColorDialog is reused and kept, with its state, for later clicks.
            // A local one is disposed after use.
            ColorDialog dialog = m_ColorDialog ?? new ColorDialog();
            dialog.Color = System.Drawing.Color.FromArgb(m_Color);
            if (dialog.ShowDialog(this) == DialogResult.OK)
                Color = dialog.Color.ToArgb();
            if (dialog != m_ColorDialog)
                dialog.Dispose();
        }
    }
}
