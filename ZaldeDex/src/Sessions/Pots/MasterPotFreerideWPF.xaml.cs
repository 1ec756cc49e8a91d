/*
 * Master pot variant whose listening-in toggle switches listening-in on or off through
 * EnableListeningIn. Toggle events raised while TemplateChanging is set are ignored, so a template
 * swap does not change the setting.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZaldeDex.Sessions.Pots
{
    /// <summary>
    /// Interaction logic for MasterPotFreerideWPF.xaml
    /// </summary>
    public partial class MasterPotFreerideWPF : BasicMasterPotWPF
    {
        public MasterPotFreerideWPF()
        {
            InitializeComponent();
        }

        private void btnListeningIn_Checked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging)
                return;

            this.EnableListeningIn(true);
        }

        private void btnListeningIn_Unchecked(object sender, RoutedEventArgs e)
        {
            if (TemplateChanging)
                return;

            this.EnableListeningIn(false);
        }
    }
}
