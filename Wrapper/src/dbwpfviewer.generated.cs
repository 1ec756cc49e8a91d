namespace Wrapper
{
    
    
    /// <summary>
    /// DbWpfViewer
    /// </summary>
    public partial class DbWpfViewer : System.Windows.Controls.UserControl
    {
    }
}
