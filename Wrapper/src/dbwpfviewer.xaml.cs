/*
 * Wraps the WinForms DbViewer in a WPF user control through windowsFormsHost1.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;

using CommonUtils;

namespace Wrapper
{
  public partial class DbWpfViewer : System.Windows.Controls.UserControl
  {
     internal DbViewer m_DbViewer;

     public DbViewer DbViewer
     {
       get { return m_DbViewer; }
       set
       {
         m_DbViewer = value;
         // Swapping the host child keeps the hosted control and the field in step.
         windowsFormsHost1.Child = m_DbViewer;
       }
     }

     public DbWpfViewer()
     {
       // InitializeComponent must run first, because the setter uses windowsFormsHost1.
       InitializeComponent();
       this.DbViewer = new DbViewer();
     }
  }
}
