/*
 * A property pane that maps each source type to the view class that edits it. Init registers the
 * type-to-view table and sets no default view. It then pulls the id and name parameters from the
 * parent and names SourceType as the variable parameter.
 */
using Wrapper;
using System.Windows.Forms;
using ZaldeDex.Sources.Sip;
using ZaldeDex.Sources.HWInput;
using ZaldeDex.Sources.Virtual;
using ZaldeDex.Sources.FileList;
using ZaldeDex.Sources.Radio;
using ZaldeDex.Sources.RTP;
using ZaldeDex.Sources.NetMike;
using ZaldeDex.Sources.SIPMike;
using ZaldeDex.Sources.C8033;
using ZaldeDex.Sources.NetStreamer;
using ZaldeDex.Constants;

namespace ZaldeDex.Sources
{
    public class SourcesProp : DbVariableView
    {
        public SourcesProp()
        {
            InitializeComponent();
        }

        public override void Init()
        {
            // The first three registrations pass an extra "SOURCES" argument; the others do not.
            AddView(SourceType.HWInput, typeof(MicLineInProp), "SOURCES");
            AddView(SourceType.MP3PlayList, typeof(MP3PlaylistControl), "SOURCES");
            AddView(SourceType.VirtualInput, typeof(VirtualInput), "SOURCES");
            AddView(SourceType.User, typeof(VirtualUser), "SOURCES");
            AddView(SourceType.Port, typeof(SipProp));
            AddView(SourceType.Radio, typeof(RadioPropWpfHost));
            AddView(SourceType.GenView, typeof(GenViewProp));
            AddView(SourceType.Common, typeof(RTPPropHost));
            AddView(SourceType.NetMike, typeof(NetMikePropertiesWPFHostControl));
            AddView(SourceType.NetStreamer, typeof(NetStreamerWPFHostControl));
            AddView(SourceType.SipMike, typeof(SIPMikePropertiesWPFHostControl));
            AddView(SourceType.Bridge, typeof(C8033PropertiesWPFHostControl));

            // The default view is null.
            SetDefaultView(null);
            // Parameters pulled from the parent include the mike and speaker id column names taken
            // from the ELLELIX_SRVT_MIKES and ELLELIX_SRVT_SPEAKERS constants, not string
            // literals.
            AddProvidedParFromParent("HwSourceId", "PlayListId", "VirtualInputId", "UserId", "PortId", "RadioId", "GenViewId", "pName", "CommonSrcId", ELLELIX_SRVT_MIKES.MikeId.ColumnName, ELLELIX_SRVT_SPEAKERS.SpeakerId.ColumnName);
            SetVariablePar("SourceType");
        }


        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
