namespace ZaldeDex.Speakers
{
  using System;
  using System.Data;
  using System.Windows.Forms;

  using Wrapper;
  using CommonUtils;
  using ZaldeDex.Common;
  /// <summary> Link for Speaker in properties 
  /// - list or one link showing source speaker['name' or 'detected speaker' or 'none] each speaker 
  /// <para>/> *--'Modules:'--*<br/>
  /// </para> />>Speakers<br/>
  /// </summary>
  public class AssignConnectionSpeakerLink : DbAssignCommon
  {
    Control m_control;
    
    // handle of datatable for data
    int             m_detSpks = -1;
    // handle of datatable for speakers
    int             m_spks = -1;

    /// <summary>
    /// Static: indices are filled once from the first instance's tables and shared by all
    /// instances.
    /// </summary>
    static bool     indicesFilled       = false;

    /// <summary> Constructor only stores params </summary>
    /// <param name="view">view, where is reported.</param>
    /// <param name="control">control, where applied assign</param>
    /// <param name="detSpksPar">speakers detections par</param>
    /// <param name="spksPar">speakers par</param>
    public AssignConnectionSpeakerLink(DbBasicView view, Control control, int detSpksPar, int spksPar)
      : base(view)
    {
      m_control = control;

      m_detSpks = AddPar(detSpksPar, true, 
        new DbAssignColumn("SpeakerId", typeof(decimal)),
        new DbAssignColumn("ChanId", typeof(decimal)),
        new DbAssignColumn("ConnId", typeof(decimal)));

      m_spks = AddPar(spksPar, true, 
        new DbAssignColumn("SpeakerId", typeof(decimal)), 
        new DbAssignColumn("pName", typeof(String)));
    }

    /// <summary> SetData setting control and showing assignment - only one record </summary>
    /// <param name="e">possible event for update property</param>
    public override void SetData(SetDataEvent e)
    {
      var detSpks = GetPar(m_detSpks);
      var spks = GetPar(m_spks);

      if (!indicesFilled)
      {
        IndicesFiller.Fill(detSpks.Table, typeof(DSIndices));
        IndicesFiller.Fill(spks.Table, typeof(SIndices));
        indicesFilled = true;
      }

      // Only exactly one detection row is shown; zero or several disable the control.
      if (detSpks.Count == 1)
      {
        m_control.Enabled = true;

        var unikey = (string)detSpks[0][DSIndices.UniKey_Serial];
        var specId = (decimal)detSpks[0][DSIndices.SpeakerId];
        // A speaker id of -1 is a detection without an assigned speaker; Tag then holds the serial
        // string instead of a decimal.
        if (specId == -1)
        {
          m_control.Tag = unikey;
          m_control.Text = "Detected speaker (serial:" + unikey + ")";
          return;
        }
        var found = spks.Table.Select("SpeakerId="+specId);
        // With no match or several, the control stays enabled and keeps its previous Text and Tag.
        if (found.Length == 1)
        {
          m_control.Tag = specId;
          m_control.Text = (string)found[0][SIndices.pName];
        }
        return;
      }
      // Tag is left as it was.
      m_control.Text = National.GetText("SPKS_CONN_PROP_ASSIGNED_SPK_NONE");
      m_control.Enabled = false;
    }
  } // AssignConnectionSpeakerLink
}
