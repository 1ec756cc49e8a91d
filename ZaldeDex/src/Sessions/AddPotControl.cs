/*
 * Shows a collapsible picker for adding a source to a session. The flow panel holds two children,
 * and only the one whose index equals the current State is visible: the icon panel when Shrinked,
 * the list panel when Activated. Clicking the icon opens the picker. The close button, a click on
 * the list panel, or the list losing focus collapses it. Picking a single item inserts it into the
 * session through the embedded SourcesList. Init publishes the configured session id as the
 * provided parameter "SessionId".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;
using ZaldeDex.Sources;

namespace ZaldeDex.Sessions
{
  public class AddPotControlCfg
  {
    /// <summary>
    /// Session id that Init publishes as the "SessionId" provided parameter.
    /// </summary>
    internal decimal m_sessionId;

    public AddPotControlCfg(decimal sessionId)
    {
      m_sessionId = sessionId;
    }
  }

  [CommonUtils.Grab(false)]
  public partial class AddPotControl : DbBasicView
  {
    AddPotControlCfg m_cfg;
    ControlState m_state;
    /// <summary>
    /// Optional: if left null, Init takes the configuration from m_Parameter instead.
    /// </summary>
    public AddPotControlCfg Cfg
    { 
      get
      {
        return m_cfg;
      }
      set
      {
        m_cfg = value;
      }
    }

    public AddPotControl()
    {
      InitializeComponent();

      AddChildView(sourcesList1);

      // Start collapsed, so that only the icon panel is visible.
      State = ControlState.Shrinked;
      Height = SessionsHelper.PotHeight;
      MinimumSize = new Size(30, SessionsHelper.PotHeight);

      // Each panel is sized to PotHeight minus its own vertical margins, so both fit the pot row
      // height.
      panel1.Height = SessionsHelper.PotHeight - (panel1.Margin.Top + panel1.Margin.Bottom);
      panel2.Height = SessionsHelper.PotHeight - (panel2.Margin.Top + panel2.Margin.Bottom);

      sourcesList1.View.BorderStyle = BorderStyle.FixedSingle;
      sourcesList1.View.MultiSelect = false;
      sourcesList1.View.SelectedIndexChanged += View_SelectedIndexChanged;
      sourcesList1.ShowContextMenu = false;
      sourcesList1.View.View = System.Windows.Forms.View.List;
      sourcesList1.View.LostFocus += View_LostFocus;
    }
    public override void Init()
    {
      base.Init();
      // Either Cfg is set before Init or m_Parameter must be an AddPotControlCfg; otherwise m_cfg
      // is still null when m_sessionId is read below.
      if (m_cfg == null)
      {
        m_cfg = m_Parameter as AddPotControlCfg;
      }
      ProvidedUpdateBegin();
      SetProvidedPar("SessionId", m_cfg.m_sessionId);
      ProvidedUpdateEnd();
    }
    #region Свойства

    [Browsable(true), Category("State"), DefaultValue(ControlState.Shrinked)]
    ControlState State
    {
      get
      {
        return m_state;
      }
      set
      {
        // Despite its name, "old" is true when the state actually changes, so focus moves to the
        // list only on a real switch to Activated.
        bool old = m_state != value;
        m_state = value;
        // Relies on the designer order of flowLayoutPanel1.Controls: panel1 is index 0 (Shrinked)
        // and panel2 is index 1 (Activated).
        for (int n = 0; n < flowLayoutPanel1.Controls.Count; n++)
        {
          flowLayoutPanel1.Controls[n].Visible = (n == (int)m_state);
        }
        if (m_state == ControlState.Activated && old)
        {
          sourcesList1.View.Select();
          sourcesList1.View.Focus();
        }
      }
    }
    #endregion
    #region Управление состояниями и графической оболочкой
    private void panel1_Click(object sender, EventArgs e)
    {
      State = ControlState.Activated;
    }

    private void panel2_Click(object sender, EventArgs e)
    {
      State = ControlState.Shrinked;
    }

    private void panel1_MouseLeave(object sender, EventArgs e)
    {
      // Restores the normal background when the hover ends.
      panel1.BackColor = panel1.Parent.BackColor;
    }

    private void panel1_MouseEnter(object sender, EventArgs e)
    {
      // Hover highlight lightens each channel of the parent colour by 32; for example, Gray
      // (128,128,128) becomes (160,160,160).
      int delta = 32;
      Color c = panel1.Parent.BackColor;
      panel1.BackColor = Color.FromArgb((byte)(c.R + delta), (byte)(c.G + delta), (byte)(c.B + delta));
    }
    #endregion

    #region Поведение при закрытии
    private void View_SelectedIndexChanged(object sender, EventArgs e)
    {
      // MultiSelect is off, so a count of 1 is a real pick; the event also fires with 0 selected
      // items on deselection, and that case is ignored.
      if (sourcesList1.View.SelectedItems.Count == 1)
      {
        sourcesList1.InsertSelectedToSession();
      }
    }

    /// <summary>
    /// Clicking away from the list collapses the picker.
    /// </summary>
    private void View_LostFocus(object sender, EventArgs e)
    {
      State = ControlState.Shrinked;
    }

    private void button1_Click(object sender, EventArgs e)
    {
      State = ControlState.Shrinked;
    }
    #endregion

    /// <summary>
    /// The values double as indices into flowLayoutPanel1.Controls.
    /// </summary>
    private enum ControlState
    {
      Shrinked = 0,
      Activated = 1,
    }
  }
}
