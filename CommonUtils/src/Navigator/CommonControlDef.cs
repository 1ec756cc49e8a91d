using System;
using System.Windows.Forms;

namespace CommonUtils.Navigator
{
    /// <summary>
    /// One entry of the navigator's logic structure (the menu tree as a flat array): a text key,
    /// its depth (0 = top level) and the type of the user control it opens.
    /// </summary>
    public class CommonControlDef
    {
        public string m_Text;
        public int m_Level;
        public Type m_Type;
        /// <summary>The control may be open in several separate forms at once.</summary>
        public bool m_MultiSeparable;

        public CommonControlDef()
        {
        }

        public CommonControlDef(string text, int level, Type type)
        {
            m_Text = text;
            m_Level = level;
            m_Type = type;
        }

        /// <summary>
        /// The nearest entry before def with a lower level, or null for a top-level entry or an
        /// entry that is not in defs.
        /// </summary>
        public static CommonControlDef GetParentDef(CommonControlDef[] defs, CommonControlDef def)
        {
            int index = Array.IndexOf(defs, def);
            for (int i = index - 1; i >= 0; i--)
            {
                if (defs[i].m_Level < def.m_Level)
                {
                    return defs[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The history entry of a control opened from this definition. Derived definitions that
        /// carry parameters return an entry that keeps them.
        /// </summary>
        public virtual CommonStateItem CreateStateItem(UserControl control)
        {
            return new CommonStateItem(this, control);
        }
    }

    /// <summary>A navigator history entry: the definition and the control it opened.</summary>
    public class CommonStateItem
    {
        public CommonControlDef m_Def;
        public UserControl m_UserControl;

        public CommonStateItem(CommonControlDef def, UserControl control)
        {
            m_Def = def;
            m_UserControl = control;
        }
    }

    /// <summary>Makes the menu item (tree node, button ...) that shows a definition.</summary>
    public delegate object ItemCreator(CommonControlDef def);
}
