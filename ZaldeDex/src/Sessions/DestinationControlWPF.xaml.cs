/*
 * Full destination view bound to a Destination. It shows an editable name, maps the mute toggle to
 * the inverted active flag in the row, and removes the destination through a database task.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Wrapper;
using ZaldeDex.Constants;

namespace ZaldeDex.Sessions {
    public partial class DestinationControlWPF : UserControl {

        public DestinationControlWPF() {            
            InitializeComponent();
        }

        public string DestinationName {
            get { return txtName.Text.ToString(); }
            set { txtName.Text = value; }
        }
        
        private Destination Destination {
            get {
                return DataContext as Destination;
            }
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e) {
            DbXmlTaskDone deleteDone = (task) => {
                DbMain.CheckSaved(false, false, null);
            };
            string xmlTaskName = "DeleteDestinationFromSession";
            // Deletes by destination id and type name, then runs the save check once the task
            // completes.
            DbXmlExecutor.Execute(xmlTaskName, deleteDone, new object[]{
                Destination.DestinationId
                ,Destination.DestinationType.ToString()
                ,false
            });
        }

        private void btnMute_Checked(object sender, RoutedEventArgs e) {
            // Muted means inactive, so checking stores false.
            Destination.Row[SDIndices.Flags_ACTIVE] = false;
        }

        private void btnMute_Unchecked(object sender, RoutedEventArgs e) {
            Destination.Row[SDIndices.Flags_ACTIVE] = true;
        }
        
    }
}
