using System;
using System.Windows.Forms;

namespace CommonUtils.Navigator
{
    /// <summary>
    /// Makes and disposes the user controls the navigator opens; registered per control type.
    /// The base creates a new instance of the type through its parameterless constructor.
    /// </summary>
    public class CommonCreator
    {
        /// <summary>A creator registered for a type.</summary>
        public class Def
        {
            public Type m_Type;
            public CommonCreator m_Creator;

            public Def(Type type, CommonCreator creator)
            {
                m_Type = type;
                m_Creator = creator;
            }
        }

        public virtual UserControl CreateControl(Control container, Type type)
        {
            UserControl control = (UserControl)Activator.CreateInstance(type);
            control.Parent = container;
            return control;
        }

        /// <summary>Called by the navigator; creators that need the whole definition override it.</summary>
        public virtual UserControl CreateControl(Control container, CommonControlDef def)
        {
            return CreateControl(container, def.m_Type);
        }

        public virtual void DisposeControl(UserControl control)
        {
            control.Parent = null;
            control.Dispose();
        }
    }
}
