/*
 * Code-behind of the WPF property editor for one speaker. Init registers three needed parameters
 * with the view: speakers and speakers-info rows selected by Par(SpeakerId), and the scanner table
 * with no Par filter. It then builds an AxisC8033Source on those indices, which makes its data
 * object the DataContext, and registers the source. Disposal switches off both scanner
 * enumerators, and two image mouse handlers lead into elNetMike.Edit.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Wrapper;

namespace ZaldeDex.Sources.C8033
{
    /// <summary>
    /// Interaction logic for C8033PropertiesControl.xaml
    /// </summary>
    public partial class C8033PropertiesControl : DbWpfView
    {
        private const string NetSpeakerIdProvidedParameter = "SpeakerId";
        AxisC8033Source m_source = null;
        #region Construction
        public C8033PropertiesControl()
        {
            InitializeComponent();
            // Subscribed in the constructor, so the scanner enumerators are switched off for this
            // view before it is disposed.
            BeforeDispose += new WrapperVoidDel(NetMikePropertiesControl_BeforeDispose);
        }

        private void NetMikePropertiesControl_BeforeDispose()
        {
            Wrapper.Scanner.ScannerExternal.DisableEnumerator(this);
            Wrapper.Scanner.ScannerExternal.DisableBonjourEnumerator(this);
        }
        #endregion
        #region IDbCommonView Members
        public override void Init()
        {
            base.Init();
            int netSpeakersPar = AddNeededPar(Constants.ELLELIX_SRVT_SPEAKERS.TableName, string.Format("Par({0})", Constants.ELLELIX_SRVT_SPEAKERS.SpeakerId.ColumnName), "");
            int netSpeakersInfoPar = AddNeededPar(Constants.ELLELIX_SRVT_SPEAKERS_INFO.TableName, string.Format("Par({0})", Constants.ELLELIX_SRVT_SPEAKERS_INFO.SpeakerId.ColumnName), "");
            int bonjourPar = AddNeededPar(Constants.ELLELIX_SRVT_SCANNER_BONJOUR_PARTS.TableName, "", "");
            m_source = new AxisC8033Source(this);
            // The indices are passed in the same order AddNeededPar produced them, and the source
            // is initialised before AddSource registers it.
            m_source.Init(netSpeakersPar, netSpeakersInfoPar, bonjourPar);
            AddSource(m_source);
        }
        #endregion

        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            elNetMike.Edit();
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Focus is recorded on mouse-down, before the click can move it, so the element
            // focused before the click is stored ahead of Edit on mouse-up.
            elNetMike.LastFocusedElement = Keyboard.FocusedElement;
        }
    }
}
