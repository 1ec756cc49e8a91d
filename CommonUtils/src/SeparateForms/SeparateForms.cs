using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CommonUtils.SeparateForms
{
    /// <summary>
    /// Keeps the forms into which controls of the main window were moved out ("separated"), by
    /// key, and reports when the user closes one.
    /// </summary>
    public class SeparateForms
    {
        /// <summary>One separate form: its key, the form and the control moved into it.</summary>
        public class FormItem
        {
            public string m_Key;
            public Form m_Form;
            public Control m_Control;

            public FormItem(string key, Form form, Control control)
            {
                m_Key = key;
                m_Form = form;
                m_Control = control;
            }
        }

        public delegate void FormClosed(FormItem item, FormClosedEventArgs e);

        public event FormClosed m_FormClosed;

        protected List<FormItem> m_Items = new List<FormItem>();

        public SeparateForms()
        {
        }

        public FormItem[] Items
        {
            get { return m_Items.ToArray(); }
        }

        /// <summary>The item with this key, or null.</summary>
        public FormItem Find(string key)
        {
            return m_Items.Find(i => i.m_Key == key);
        }

        /// <summary>Registers the item; when its form closes it is removed and m_FormClosed is raised.</summary>
        protected void Add(FormItem item)
        {
            m_Items.Add(item);
            item.m_Form.FormClosed += delegate(object sender, FormClosedEventArgs e)
            {
                m_Items.Remove(item);
                OnFormClosed(item, e);
            };
        }

        protected virtual void OnFormClosed(FormItem item, FormClosedEventArgs e)
        {
            if (m_FormClosed != null)
            {
                m_FormClosed(item, e);
            }
        }
    }
}
