/*
 * Database-bound WPF view without logic of its own; its constructor only loads the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Wrapper;

namespace ZaldeDex.Sites
{
    /// <summary>
    /// Interaction logic for SitesVariablePropNullWPF.xaml
    /// </summary>
    public partial class SitesVariablePropNullWPF : DbWpfView
    {
        public SitesVariablePropNullWPF()
        {
            InitializeComponent();
        }
    }
}
