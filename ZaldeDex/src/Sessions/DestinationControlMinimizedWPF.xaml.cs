/*
 * Compact destination view bound to a Destination, so DataContext must hold one. Checking mute
 * clears the row's active flag, and unchecking sets it.
 */
using System.Windows;
using System.Windows.Controls;

using Wrapper;
using ZaldeDex.Constants;

namespace ZaldeDex.Sessions {
    public partial class DestinationControlMinimizedWPF : UserControl {
        public DestinationControlMinimizedWPF() {
            InitializeComponent();
        }

        private Destination Destination {
            get {
                return DataContext as Destination;
            }
        }

        private void btnMute_Checked(object sender, RoutedEventArgs e) {
            // Writes straight to the DataRow, and the Destination's Mute property is not updated.
            Destination.Row[SDIndices.Flags_ACTIVE] = false;
        }

        private void btnMute_Unchecked(object sender, RoutedEventArgs e) {
            Destination.Row[SDIndices.Flags_ACTIVE] = true;
        }
    }
}
