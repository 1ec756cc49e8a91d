using System.ComponentModel;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>ListBox that the designer can also create as a component of a container.</summary>
    public class ExtendedListBox : ListBox
    {
        public ExtendedListBox()
        {
        }

        public ExtendedListBox(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }
    }
}
