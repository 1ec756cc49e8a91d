/*
 * Shows a notice that the selected destinations cannot be edited when the parent supplies a
 * nonzero SelectedDestinations count, and an empty label otherwise.
 */
using System.Windows.Controls;
using CommonUtils;
using Wrapper;

namespace ZaldeDex.Zones
{
    /// <summary>
    /// Interaction logic for NoDestinationPropertiesControl.xaml
    /// </summary>
    public partial class NoDestinationPropertiesControl : DbWpfView
    {
        public const string SelectedDestinationsParameter = "SelectedDestinations";

        public NoDestinationPropertiesControl()
        {
            InitializeComponent();
        }


        public override void Init()
        {
            base.Init();

            var pSpeakers = GetProvidedParFromParent(SelectedDestinationsParameter);

            // A missing value and 0 both clear the text, while a value such as 3 shows the
            // localized DESTINATIONS_CANNOT_EDIT_MESSAGE. A non-null value must be a boxed int for
            // the cast to succeed.
            if (pSpeakers == null || ((int) pSpeakers) == 0)
            {
                lblMessage.Text = string.Empty;
            }
            else
            {
                lblMessage.Text = National.GetText("DESTINATIONS_CANNOT_EDIT_MESSAGE");
            }
        }
    }
}
