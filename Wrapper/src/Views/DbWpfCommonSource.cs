using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;

namespace Wrapper
{
    /// <summary>
    /// Data source of a DbWpfView: a binder whose parameters are named data views (AddDataView)
    /// and whose data object (Data) the WPF controls bind to. DbDataChanged is called with null
    /// after a load and with the changed row after a row change.
    /// </summary>
    public abstract class DbWpfCommonSource : DbAssignCommon
    {
        protected new DbWpfView m_View;
        readonly Dictionary<string, int> m_DataViews = new Dictionary<string, int>();
        object m_Data;

        protected DbWpfCommonSource(DbWpfView view)
            : base(view)
        {
            m_View = view;
        }

        public DbAccessor Accessor
        {
            get { return m_View.Accessor; }
        }

        /// <summary>
        /// The object the view's controls bind to.
        /// </summary>
        public object Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

        /// <summary>
        /// Starts a new set of data views.
        /// </summary>
        public void Init()
        {
            m_DataViews.Clear();
        }

        /// <summary>
        /// Tears the source down when its view exits.
        /// </summary>
        protected abstract void Exit();

        /// <summary>
        /// Names needed parameter par; needed makes the source inaccessible while it has no data.
        /// </summary>
        public void AddDataView(int par, string name, bool needed, params DbAssignColumn[] columns)
        {
            m_DataViews[name] = AddPar(par, needed, columns);
        }

        public DataView GetDataView(string name)
        {
            int idx;
            return m_DataViews.TryGetValue(name, out idx) ? GetPar(idx) : null;
        }

        /// <summary>
        /// The first row of the named data view, null when it is empty or missing.
        /// </summary>
        public DataRow GetDataRow(string name)
        {
            DataView dv = GetDataView(name);
            return dv == null || dv.Count == 0 ? null : dv[0].Row;
        }

        public void SetDataContext(FrameworkElement element)
        {
            element.DataContext = m_Data;
        }

        public void SetEnabledProperty(bool enabled)
        {
            m_View.IsEnabled = enabled;
        }

        public abstract void DbDataChanged(SetDataEvent e);

        public override void SetData(SetDataEvent e)
        {
            DbDataChanged(e);
        }

        public override void SetEnabled(bool enabled)
        {
        }

        /// <summary>
        /// A property of an item of the data changed by the user.
        /// </summary>
        protected virtual void UserDataChanged(object data, DependencyProperty property, object oldValue, object newValue)
        {
        }

        internal void OnUserDataChanged(object data, DependencyProperty property, object oldValue, object newValue)
        {
            UserDataChanged(data, property, oldValue, newValue);
        }

        public override void BeforeDispose()
        {
            Exit();
            base.BeforeDispose();
        }
    }

    /// <summary>
    /// Item of a DbWpfCollection; its property changes go to its source's UserDataChanged.
    /// </summary>
    public class DbWpfCollectionItem : DependencyObject
    {
        protected DbWpfCommonSource m_Source;

        public DbWpfCollectionItem()
        {
        }

        public DbWpfCollectionItem(DbWpfCommonSource source)
        {
            m_Source = source;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (m_Source != null)
                m_Source.OnUserDataChanged(this, e.Property, e.OldValue, e.NewValue);
        }
    }

    /// <summary>
    /// Observable list of the items a source shows.
    /// </summary>
    public class DbWpfCollection : ObservableCollection<DbWpfCollectionItem>
    {
    }
}
