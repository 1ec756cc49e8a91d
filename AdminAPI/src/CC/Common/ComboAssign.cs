/*
 * Binds a combo box and its caption to parameter par and column through the base assignment class,
 * filling its items from the named enum through AddEnumFiller with the given prefix.
 */
using System;
using System.Windows.Forms;
using Wrapper;

namespace AdminAPI.CC.Common
{
  class ComboAssign : DbAssignComboBox
  {
    public ComboAssign(DbBasicView view, ComboBox combo_box, Control caption, int par, String column,
      String enum_name, String localized_prefix, bool WantDefault)
      : base(view, combo_box, caption, par, column)
    {

      // With WantDefault false, the DEFAULT enum item is disabled.
      DbAssignEnumFiller enum_filler = AddEnumFiller(enum_name, localized_prefix);
      enum_filler.EnableItem("DEFAULT", WantDefault);
      m_WantDefault = WantDefault;
      m_Parameter = par;

    }
    private bool m_WantDefault;
    /// <summary>
    /// Same parameter index that the constructor also passes to the base class as par.
    /// </summary>
    private int m_Parameter;

  }
}
