/*
 * Code-behind for the main WPF window: the constructor loads the XAML layout, and the PREW
 * button's click handler reads that button's width.
 */
using System.IO;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using Brushes = System.Windows.Media.Brushes;
using Path = System.IO.Path;

namespace AudioControls
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // This must run first, because named XAML elements such as PREWButton stay null until
            // it has run.
            InitializeComponent();
        }

        private void PREWButton_Click(object sender, RoutedEventArgs e)
        {
            double temp = PREWButton.Width;
        }
    }
}
