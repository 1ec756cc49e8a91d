/*
 * Shows license files above license features in a split view and passes its message and table
 * settings straight through to the files view. When a serial-number type has been supplied, Init
 * builds an assign item from it for the label and text box before base initialization; the button
 * copies the text box contents to the clipboard.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using CommonUtils;
using Wrapper;

namespace AdminAPI.Misc.Licenses
{
    [Description("Hlavní okno s informacemi o licencích.")]
    public partial class LicMain : DbBasicView
    {
        /// <summary>
        /// Must be set before Init; the type needs a public constructor taking (DbBasicView, Label,
        /// TextBox) that yields a DbAssignItem, otherwise no serial-number assign is added and no
        /// error is raised.
        /// </summary>
        public static Type m_SerialNumberAssignType;
        public String StatusTableName
        {
            get { return licFiles.StatusTableName; }
            set { licFiles.StatusTableName = value; }
        }

        public String CtiDeleteLicenceReq
        {
            get { return licFiles.CtiDeleteLicenceReq; }
            set { licFiles.CtiDeleteLicenceReq = value; }
        }

        public String CtiInsertLicenceReq
        {
            get { return licFiles.CtiInsertLicenceReq; }
            set { licFiles.CtiInsertLicenceReq = value; }
        }

        public String CtiIeLicence
        {
            get { return licFiles.CtiIeLicence; }
            set { licFiles.CtiIeLicence = value; }
        }

        public String CtiIeResult
        {
            get { return licFiles.CtiIeResult; }
            set { licFiles.CtiIeResult = value; }
        }

        /// <summary>
        /// Hides or shows the serial label and text box together; the copy button stays visible
        /// either way.
        /// </summary>
        public bool ShowSerialNum
        {
            get { return _ShowSerialNum; }
            set 
            { 
                _ShowSerialNum = value;
                textBox1.Visible = value; 
                label1.Visible = value;
            }
        }
        private bool _ShowSerialNum = true;

        public LicMain()
        {
            InitializeComponent();
        } //LicMain

        public override void Init()
        {
            if (m_SerialNumberAssignType != null)
            {
                ConstructorInfo InitAssignControl = m_SerialNumberAssignType.GetConstructor(new Type[] { typeof(DbBasicView), typeof(Label), typeof(TextBox) });
                if (InitAssignControl != null)
                {
                    object[] arguments = new object[] { this, label1, textBox1 };
                    DbAssignItem SerialNumberAssign = InitAssignControl.Invoke(arguments) as DbAssignItem;

                    if (SerialNumberAssign != null)
                        AddAssign(SerialNumberAssign);
                }
            }

            base.Init();
        }//Init

        private void btnCpyToClip_Click(object sender, EventArgs e)
        {
            // Clipboard.SetText throws on null or empty text, so an empty box copies nothing.
            if (!String.IsNullOrEmpty(textBox1.Text))
                Clipboard.SetText(textBox1.Text);
        }
    }//class LicMain
}
