using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUtils.Components
{
    public class FocusDetectorEventArgs : EventArgs
    {
        public Control focused;
        public Control previouslyFocused;

        public FocusDetectorEventArgs(Control focused, Control previouslyFocused)
        {
            this.focused = focused;
            this.previouslyFocused = previouslyFocused;
        }
    }

    /// <summary>One control watched by a FocusDetector.</summary>
    public class SlaveControl
    {
        private Control m_Slave;
        internal FocusDetector m_Detector;

        [DefaultValue(null)]
        public Control Slave
        {
            get { return m_Slave; }
            set
            {
                if (m_Detector != null)
                    m_Detector.Detach(this);
                m_Slave = value;
                if (m_Detector != null)
                    m_Detector.Attach(this);
            }
        }
    }

    /// <summary>
    /// Remembers which of its Slaves had the focus last (Focused, kept when the focus goes to
    /// another control), gives it FocusedBackColor and the others UnfocusedBackColor (when not
    /// Empty) and raises FocusChanged each time a slave gets the focus.
    /// </summary>
    public class FocusDetector : Component
    {
        public delegate void FocusDetectorEventHandler(object sender, FocusDetectorEventArgs fe);

        public event FocusDetectorEventHandler FocusChanged;

        private SlaveCollection m_Slaves;
        private Control m_Focused;
        private Color m_FocusedBackColor = Color.Empty;
        private Color m_UnfocusedBackColor = Color.Empty;

        public class SlaveCollection : Collection<SlaveControl>
        {
            private FocusDetector m_Owner;

            internal SlaveCollection(FocusDetector owner)
            {
                m_Owner = owner;
            }

            /// <summary>Adds a control as a slave.</summary>
            public void Add(Control control)
            {
                Add(new SlaveControl { Slave = control });
            }

            /// <summary>Removes the slave that holds the control; false when none does.</summary>
            public bool Remove(Control control)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].Slave == control)
                    {
                        RemoveAt(i);
                        return true;
                    }
                }
                return false;
            }

            protected override void InsertItem(int index, SlaveControl item)
            {
                base.InsertItem(index, item);
                item.m_Detector = m_Owner;
                m_Owner.Attach(item);
            }

            protected override void RemoveItem(int index)
            {
                m_Owner.Detach(this[index]);
                this[index].m_Detector = null;
                base.RemoveItem(index);
            }
        }

        public FocusDetector()
        {
            m_Slaves = new SlaveCollection(this);
        }

        public FocusDetector(IContainer container)
            : this()
        {
            if (container != null)
                container.Add(this);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SlaveCollection Slaves
        {
            get { return m_Slaves; }
        }

        /// <summary>The slave that had the focus last; setting it focuses nothing, it only marks it.</summary>
        [DefaultValue(null)]
        public Control Focused
        {
            get { return m_Focused; }
            set { SetFocused(value); }
        }

        public Color FocusedBackColor
        {
            get { return m_FocusedBackColor; }
            set { m_FocusedBackColor = value; UpdateColors(); }
        }

        public Color UnfocusedBackColor
        {
            get { return m_UnfocusedBackColor; }
            set { m_UnfocusedBackColor = value; UpdateColors(); }
        }

        internal void Attach(SlaveControl slave)
        {
            if (slave.Slave != null)
                slave.Slave.Enter += new EventHandler(Slave_Enter);
            UpdateColors();
        }

        internal void Detach(SlaveControl slave)
        {
            if (slave.Slave != null)
                slave.Slave.Enter -= new EventHandler(Slave_Enter);
            if (slave.Slave != null && slave.Slave == m_Focused)
                m_Focused = null;
        }

        private void Slave_Enter(object sender, EventArgs e)
        {
            SetFocused((Control)sender);
        }

        private void SetFocused(Control control)
        {
            Control previous = m_Focused;
            m_Focused = control;
            UpdateColors();
            if (FocusChanged != null)
                FocusChanged(this, new FocusDetectorEventArgs(control, previous));
        }

        private void UpdateColors()
        {
            foreach (SlaveControl slave in m_Slaves)
            {
                if (slave.Slave == null)
                    continue;
                Color color = slave.Slave == m_Focused ? m_FocusedBackColor : m_UnfocusedBackColor;
                if (!color.IsEmpty)
                    slave.Slave.BackColor = color;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (SlaveControl slave in m_Slaves)
                    Detach(slave);
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>ListView without flicker (double buffered) for lists refreshed often.</summary>
    public class ExtendedListView : ListView
    {
        public ExtendedListView()
        {
            DoubleBuffered = true;
        }
    }

    /// <summary>Button of a confirmation that the designer creates as a component of a container.</summary>
    public class WarningButton : Button
    {
        public WarningButton()
        {
        }

        public WarningButton(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }
    }

    /// <summary>A form that reports the messages its message filter sees; a handler may set returnVal to eat one.</summary>
    public interface IMessageFilterExt
    {
        event PreFilterMessageOccuredDel PreFilterMessageOccured;
    }

    public delegate void PreFilterMessageOccuredDel(ref Message m, ref bool returnVal);
}
