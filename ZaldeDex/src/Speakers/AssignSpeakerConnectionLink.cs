/*
 * Shows in a single control the channel the view currently holds. With exactly one channel row
 * that has a non-empty name, the control is enabled, shows that name and keeps the channel id in
 * Tag. In every other case it shows the localized none text, holds -1 in Tag and is disabled.
 */
namespace ZaldeDex.Speakers
{
  using System;
  using System.Windows.Forms;

  using Wrapper;
  using CommonUtils;
  /// <summary> Connection Link for connection in properties 
  /// - list or one link showing source['name' or 'none] connection
  /// <para>/> *--'Modules:'--*<br/>
  /// </para> /> >Channels<br/>
  /// </summary>
  public class AssignSpeakerConnectionLink : DbAssignCommon
  {
    Control m_control;
    
    int m_chanPar = -1;

    /// <summary>
    /// Static, so the column positions come from the first instance's table and are reused by all
    /// instances.
    /// </summary>
    static bool     indicesFilled       = false;
    static int indexOfChan_id = -1;
    static int indexOfChan_pName = -1;
    public AssignSpeakerConnectionLink(DbBasicView view, Control control, int chanPar)
      : base(view)
    {
      m_control = control;

      m_chanPar = AddPar(chanPar, true,
        new DbAssignColumn("Id", typeof(decimal)),
        new DbAssignColumn("Name", typeof(String)));
    }

    public override void SetData(SetDataEvent e)
    {
      var chans = GetPar(m_chanPar);

      if (!indicesFilled)
      {
        indexOfChan_id = chans.Table.Columns.IndexOf("Id");
        indexOfChan_pName = chans.Table.Columns.IndexOf("Name");
        indicesFilled = true;
      }

      if (chans.Count == 1)
      {
        decimal chanId = (decimal)chans[0][indexOfChan_id];
        // The as cast turns a DBNull name into null, so an unnamed channel falls through to the
        // none state even though the control was just enabled.
        string chanName = chans[0][indexOfChan_pName] as string;

        m_control.Enabled = true;
        if (!string.IsNullOrEmpty(chanName))
        {
          m_control.Tag = chanId;
          m_control.Text = chanName;
          return;
        }
      }
      m_control.Tag = -1M;
      m_control.Text = National.GetText("SPKS_CONN_PROP_ASSIGNED_CON_NONE");
      m_control.Enabled = false;          
      return;
    }
  } // AssignSpeakerConnection
}
