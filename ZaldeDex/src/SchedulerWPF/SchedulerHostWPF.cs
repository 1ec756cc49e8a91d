/*
 * A WinForms view whose InitializeComponent fills it with a docked ElementHost showing a
 * SchedulerMainWPF control.
 */
using System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;

using Wrapper;
using ZaldeDex;

namespace ZaldeDex.SchedulerWPF
{ 
  public partial class SchedulerHostWPF : NetSpkBasicView
  { 
    // Konstruktor uživatelského rozhraní                                                    //
    public SchedulerHostWPF()
    {
      InitializeComponent();
    }
  }  
}
