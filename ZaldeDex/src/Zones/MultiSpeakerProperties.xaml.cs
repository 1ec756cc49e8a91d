/*
 * Code-behind for a WPF view that edits properties of several speakers. Init registers the tables
 * and parameters the view needs and hands the resulting counts to a MultiSpeakerPropertiesSource
 * bound to this view. Each event handler casts the sender's DataContext to
 * MultiSpeakerPropertiesData and forwards the action to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Wrapper;
using ZaldeDex.Constants;
using Telerik.Windows.Controls;
using System.Globalization;
using System.Linq;
using System.Windows.Input;

namespace ZaldeDex.Zones
{
    public partial class MultiSpeakerProperties : DbWpfView
    {
        public MultiSpeakerProperties()
            :
            base()
        {
            // Must run first, because the named controls used below are created here.
            this.InitializeComponent();

            // Delay input accepts 40 to 10000.
            this.nudDelay.Minimum = 40;
            this.nudDelay.Maximum = 10000;

            // The three RTP inputs format numbers by Czech culture rules rather than the current
            // UI culture.
            var eInvariant = CultureInfo.GetCultureInfo("cs-CZ");
            nudRTPTargetPort.NumberFormatInfo = eInvariant.NumberFormat;
            nudRTPSourcePort.NumberFormatInfo = eInvariant.NumberFormat;
            nudRTPDelay.NumberFormatInfo = eInvariant.NumberFormat;
        }

        public override void Init()
        {
            base.Init();

            // Each AddNeededPar result is passed to the source's Init in this order, so a new
            // registration must also be added to that argument list in the matching position.
            int count = AddNeededPar("ELLELIX_SRVT_SPEAKERS");
            int count3 = AddNeededPar("ELLELIX_SRVT_SPEAKERS_INFO");
            int count4 = AddNeededPar("ELLELIX_SRVT_DETECTED_SPEAKERS");
            int count6 = AddNeededPar("MSGBT_CHAN");
            string sSpeakerId = Constants.BasicTable.CreatePar("SpeakerId");
            // Limits the key rows to DeviceType 'SPEAKER' whose DeviceId equals the SpeakerId
            // parameter created on BasicTable just above.
            int count7 = AddNeededPar(Constants.ELLELIX_SRVT_KEYS.TableName, "", "", string.Format("{0}='SPEAKER' AND {1}={2}", ELLELIX_SRVT_KEYS.DeviceType.ColumnName, ELLELIX_SRVT_KEYS.DeviceId.ColumnName, sSpeakerId));
            int count8 = AddNeededPar(ELLELIX_SRVT_PROXIES.TableName);
            int count9 = AddNeededPar(MSGBT_APP.TableName);
            int count10 = AddNeededPar(ELLELIX_SEST_SESSIONS.TableName);
            int count11 = AddNeededPar(ELLELIX_SRVT_HTTP_DESTS.TableName);

            MultiSpeakerPropertiesSource eMultiSpeakerSrc = new MultiSpeakerPropertiesSource(this);

            eMultiSpeakerSrc.Init(count, count3, count4, count6, count7, count8, count9, count10, count11);

            AddSource(eMultiSpeakerSrc);
        }
        /// <summary>
        /// Every flag checkbox shares this handler: the flag to set is read from an attached
        /// property on the checkbox itself.
        /// </summary>
        private void chbProps_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox eCheckBox = (CheckBox)sender;
            MultiSpeakerPropertiesData.SpeakerPropertyFlags eFlags = (MultiSpeakerPropertiesData.SpeakerPropertyFlags)eCheckBox.GetValue(AttachedProperties.SpeakerPropertyFlagsProperty);
            ((MultiSpeakerPropertiesData)eCheckBox.DataContext).AddPropertyMask(eFlags);
        }

        /// <summary>
        /// Mirror of the Checked handler; unchecking clears the same flag.
        /// </summary>
        private void chbProps_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox eCheckBox = (CheckBox)sender;
            MultiSpeakerPropertiesData.SpeakerPropertyFlags eFlags = (MultiSpeakerPropertiesData.SpeakerPropertyFlags)eCheckBox.GetValue(AttachedProperties.SpeakerPropertyFlagsProperty);
            ((MultiSpeakerPropertiesData)eCheckBox.DataContext).RemovePropertyMask(eFlags);
        }

        /// <summary>
        /// This and the button handlers below assume the button's DataContext is
        /// MultiSpeakerPropertiesData, otherwise the cast throws.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            ((MultiSpeakerPropertiesData)((Button)sender).DataContext).ApplyChanges();
        }

        private void btnRestart_Click(object sender, RoutedEventArgs e)
        {
            ((MultiSpeakerPropertiesData)((Button)sender).DataContext).ResetSpeakers();
        }

        private void btnBlink_Click(object sender, RoutedEventArgs e)
        {
            ((MultiSpeakerPropertiesData)((Button)sender).DataContext).BlinkSpeaker();
        }

        private void btnSync_Click(object sender, RoutedEventArgs e)
        {
            ((MultiSpeakerPropertiesData)((Button)sender).DataContext).SyncSDCards();
        }

        private void btnFormat_Click(object sender, RoutedEventArgs e)
        {
            ((MultiSpeakerPropertiesData)((Button)sender).DataContext).FormatSDCards();
        }

        private void tbName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled discards the typed text, and null text is discarded as
            // well.
            e.Handled = e.Text == null || e.Text.Contains(';');  //";" nenechame zadat protoze se pouziva jako oddelovac v textovem parametru se seznamem reproduktoru
        }
    }
}
