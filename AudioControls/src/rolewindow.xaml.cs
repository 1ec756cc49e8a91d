using System.Windows;
using System.Windows.Controls;

namespace AudioControls
{
    /// <summary>
    /// Lógica de interacción para RoleWindow.xaml
    /// </summary>
    public partial class RoleWindow : Window
    {
        /// <summary>
        /// Shows the role choice window; its background path and logout button come from the
        /// markup, with no handlers attached.
        /// </summary>
        public RoleWindow()
        {
            InitializeComponent();
        }
    }
}
