// Stand-in for the Telerik UI for WPF grid (RadGridView, GridViewColumn/GridViewDataColumn, GridViewRow, the column
// filters FilteringControl/IColumnFilterDescriptor and the filter enums of Telerik.Windows.Data; the library cannot be
// had here). RadGridView hosts a WPF DataGrid whose rows are GridViewRow; each column's header carries a filter
// button that opens the column's FilteringControl in a popup, and the column filters (distinct values plus up to two
// conditions) decide which items the grid's view shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Telerik.Windows.Data
{
	public enum FilterOperator
	{
		IsLessThan,
		IsLessThanOrEqualTo,
		IsEqualTo,
		IsNotEqualTo,
		IsGreaterThanOrEqualTo,
		IsGreaterThan,
		StartsWith,
		EndsWith,
		Contains,
		DoesNotContain,
		IsContainedIn,
		IsNotContainedIn,
		IsNull,
		IsNotNull,
		IsEmpty,
		IsNotEmpty
	}

	public enum FilterCompositionLogicalOperator
	{
		And,
		Or
	}
}

namespace Telerik.Windows.Controls
{
	using Telerik.Windows.Controls.GridView;
	using Telerik.Windows.Data;

	/// <summary>Selection change of a RadGridView.</summary>
	public class SelectionChangeEventArgs : RadRoutedEventArgs
	{
		public SelectionChangeEventArgs(RoutedEvent routedEvent, object source, IList<object> added, IList<object> removed) : base(routedEvent, source)
		{
			AddedItems = added;
			RemovedItems = removed;
		}

		public IList<object> AddedItems { get; private set; }
		public IList<object> RemovedItems { get; private set; }
	}

	/// <summary>Replaces the texts of the Telerik controls (this stand-in has only the filter texts).</summary>
	public class LocalizationManager
	{
		public static LocalizationManager Manager { get; set; }

		public virtual string GetStringOverride(string key)
		{
			return null;
		}

		internal static string GetString(string key, string defaultText)
		{
			string text = Manager != null ? Manager.GetStringOverride(key) : null;
			return string.IsNullOrEmpty(text) ? defaultText : text;
		}
	}

	/// <summary>
	/// Telerik's column is not a WPF DataGrid column. This one derives from DataGridTextColumn, so
	/// every column here shows its cell value as text.
	/// </summary>
	public abstract class GridViewColumn : DataGridTextColumn
	{
		public static readonly DependencyProperty UniqueNameProperty = DependencyProperty.Register("UniqueName", typeof(string), typeof(GridViewColumn));

		ColumnFilterDescriptor m_filter;
		FrameworkElement m_filteringControl;

		protected GridViewColumn()
		{
			// Columns start out read-only here. Telerik's columns allow editing unless IsReadOnly
			// is set.
			IsReadOnly = true;
			HeaderTemplate = CreateHeaderTemplate();
		}

		/// <summary>The column's name (default: the x:Name given in XAML, else the bound member).</summary>
		public string UniqueName
		{
			get
			{
				string name = (string)GetValue(UniqueNameProperty);
				if (string.IsNullOrEmpty(name))
				{
					name = (string)GetValue(FrameworkElement.NameProperty);
				}
				if (string.IsNullOrEmpty(name))
				{
					name = MemberPath;
				}
				return name;
			}
			set { SetValue(UniqueNameProperty, value); }
		}

		public bool IsVisible
		{
			get { return Visibility == Visibility.Visible; }
			set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
		}

		internal RadGridView Grid { get; set; }

		internal virtual string MemberPath
		{
			get { return null; }
		}

		/// <summary>The filter of this column (created on first use and registered in the grid's FilterDescriptors).</summary>
		public IColumnFilterDescriptor ColumnFilterDescriptor
		{
			get
			{
				if (m_filter == null)
				{
					m_filter = new ColumnFilterDescriptor(this);
				}
				if (Grid != null && !Grid.FilterDescriptors.Contains(m_filter))
				{
					Grid.FilterDescriptors.Add(m_filter);
				}
				return m_filter;
			}
		}

		internal ColumnFilterDescriptor FilterIfAny
		{
			get { return m_filter; }
		}

		/// <summary>The control the header's filter button shows (default: a FilteringControl of this column).</summary>
		public FrameworkElement FilteringControl
		{
			get
			{
				if (m_filteringControl == null)
				{
					m_filteringControl = new Telerik.Windows.Controls.GridView.FilteringControl(this);
				}
				return m_filteringControl;
			}
			set { m_filteringControl = value; }
		}

		internal object GetCellValue(object item)
		{
			string path = MemberPath;
			if (item == null || string.IsNullOrEmpty(path))
			{
				return null;
			}
			object value = item;
			foreach (string part in path.Split('.'))
			{
				if (value == null)
				{
					return null;
				}
				PropertyDescriptor property = TypeDescriptor.GetProperties(value)[part];
				value = property != null ? property.GetValue(value) : null;
			}
			return value;
		}

		DataTemplate CreateHeaderTemplate()
		{
			FrameworkElementFactory panel = new FrameworkElementFactory(typeof(DockPanel));
			FrameworkElementFactory button = new FrameworkElementFactory(typeof(ToggleButton));
			button.SetValue(DockPanel.DockProperty, Dock.Right);
			button.SetValue(ContentControl.ContentProperty, "\u25BE");
			button.SetValue(FrameworkElement.MarginProperty, new Thickness(4, 0, 0, 0));
			button.SetValue(Control.PaddingProperty, new Thickness(2, 0, 2, 0));
			button.AddHandler(ToggleButton.CheckedEvent, new RoutedEventHandler(OnFilterButtonChecked));
			panel.AppendChild(button);
			FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
			text.SetBinding(TextBlock.TextProperty, new Binding());
			panel.AppendChild(text);
			return new DataTemplate { VisualTree = panel };
		}

		void OnFilterButtonChecked(object sender, RoutedEventArgs e)
		{
			ToggleButton button = (ToggleButton)sender;
			FrameworkElement control = FilteringControl;
			Popup old = control.Parent as Popup;
			if (old != null)
			{
				old.Child = null;
			}
			Popup popup = new Popup { Child = control, PlacementTarget = button, Placement = PlacementMode.Bottom, StaysOpen = false };
			popup.Closed += (s, a) => { button.IsChecked = false; popup.Child = null; };
			Telerik.Windows.Controls.GridView.FilteringControl filtering = control as Telerik.Windows.Controls.GridView.FilteringControl;
			if (filtering != null)
			{
				filtering.Prepare();
			}
			popup.IsOpen = true;
			e.Handled = true;
		}
	}

	public class GridViewDataColumn : GridViewColumn
	{
		public static readonly DependencyProperty DataMemberBindingProperty = DependencyProperty.Register("DataMemberBinding", typeof(Binding),
			typeof(GridViewDataColumn), new PropertyMetadata(null, (d, e) => ((GridViewDataColumn)d).Binding = (Binding)e.NewValue));

		public Binding DataMemberBinding
		{
			get { return (Binding)GetValue(DataMemberBindingProperty); }
			set { SetValue(DataMemberBindingProperty, value); }
		}

		internal override string MemberPath
		{
			get { return DataMemberBinding != null && DataMemberBinding.Path != null ? DataMemberBinding.Path.Path : null; }
		}
	}

	/// <summary>The columns of a RadGridView; also found by unique name.</summary>
	public class GridViewColumnCollection : ObservableCollection<GridViewColumn>
	{
		public GridViewColumn this[string uniqueName]
		{
			get { return this.FirstOrDefault(c => c.UniqueName == uniqueName); }
		}
	}

	/// <summary>The items the grid shows after filtering.</summary>
	public class GridViewItems : INotifyCollectionChanged, IEnumerable
	{
		readonly ItemCollection m_Items;

		internal GridViewItems(ItemCollection items)
		{
			m_Items = items;
			((INotifyCollectionChanged)m_Items).CollectionChanged += (s, e) =>
			{
				NotifyCollectionChangedEventHandler handler = CollectionChanged;
				if (handler != null)
				{
					handler(this, e);
				}
			};
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		public int Count
		{
			get { return m_Items.Count; }
		}

		public object this[int index]
		{
			get { return m_Items[index]; }
		}

		public IEnumerator GetEnumerator()
		{
			return ((IEnumerable)m_Items).GetEnumerator();
		}
	}

	/// <summary>The filters of the grid's columns; while notifications are suspended the view is not refiltered.</summary>
	public class FilterDescriptorCollection : ObservableCollection<IColumnFilterDescriptor>
	{
		int m_Suspended;
		internal Action m_Changed;

		public void SuspendNotifications()
		{
			m_Suspended++;
		}

		public void ResumeNotifications()
		{
			if (m_Suspended > 0)
			{
				m_Suspended--;
			}
			OnFiltersChanged();
		}

		internal void OnFiltersChanged()
		{
			if (m_Suspended == 0 && m_Changed != null)
			{
				m_Changed();
			}
		}

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			base.OnCollectionChanged(e);
			OnFiltersChanged();
		}
	}

	public class RadGridView : ContentControl
	{
		public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble,
			typeof(EventHandler<SelectionChangeEventArgs>), typeof(RadGridView));
		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(RadGridView),
			new PropertyMetadata(null, (d, e) => ((RadGridView)d).m_Grid.ItemsSource = (IEnumerable)e.NewValue));

		readonly InnerGrid m_Grid;
		readonly GridViewColumnCollection m_Columns = new GridViewColumnCollection();
		readonly ObservableCollection<object> m_SelectedItems = new ObservableCollection<object>();
		readonly FilterDescriptorCollection m_Filters = new FilterDescriptorCollection();
		readonly GridViewItems m_Items;
		bool m_Syncing;

		public RadGridView()
		{
			Focusable = true;
			// The inner grid is read-only and cannot add or delete rows. The in-place editing that
			// Telerik's grid offers is not available in this stub.
			m_Grid = new InnerGrid { AutoGenerateColumns = false, CanUserAddRows = false, CanUserDeleteRows = false, IsReadOnly = true };
			m_Items = new GridViewItems(m_Grid.Items);
			Content = m_Grid;
			m_Columns.CollectionChanged += OnColumnsChanged;
			m_Grid.SelectionChanged += OnGridSelectionChanged;
			m_SelectedItems.CollectionChanged += OnSelectedItemsChanged;
			m_Filters.m_Changed = ApplyFilters;
		}

		class InnerGrid : DataGrid
		{
			protected override DependencyObject GetContainerForItemOverride()
			{
				return new GridViewRow();
			}
		}

		public event EventHandler<SelectionChangeEventArgs> SelectionChanged { add { AddHandler(SelectionChangedEvent, value); } remove { RemoveHandler(SelectionChangedEvent, value); } }

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		public bool AutoGenerateColumns
		{
			get { return m_Grid.AutoGenerateColumns; }
			set { m_Grid.AutoGenerateColumns = value; }
		}

		public SelectionMode SelectionMode
		{
			// Multiple is stored as Extended, so setting SelectionMode.Multiple reads back as
			// Extended. Telerik's grid keeps Multiple as set.
			get { return m_Grid.SelectionMode == DataGridSelectionMode.Single ? SelectionMode.Single : SelectionMode.Extended; }
			set { m_Grid.SelectionMode = value == SelectionMode.Single ? DataGridSelectionMode.Single : DataGridSelectionMode.Extended; }
		}

		public GridViewColumnCollection Columns
		{
			get { return m_Columns; }
		}

		public GridViewItems Items
		{
			get { return m_Items; }
		}

		public ObservableCollection<object> SelectedItems
		{
			get { return m_SelectedItems; }
		}

		public FilterDescriptorCollection FilterDescriptors
		{
			get { return m_Filters; }
		}

		/// <summary>Reads the items again (after their data changed) and reapplies the filters.</summary>
		public void Rebind()
		{
			m_Grid.Items.Refresh();
		}

		void OnColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.OldItems != null)
			{
				foreach (GridViewColumn column in e.OldItems)
				{
					m_Grid.Columns.Remove(column);
					column.Grid = null;
				}
			}
			if (e.NewItems != null)
			{
				foreach (GridViewColumn column in e.NewItems)
				{
					column.Grid = this;
					m_Grid.Columns.Add(column);
				}
			}
		}

		internal IEnumerable<object> SourceItems
		{
			get { return m_Grid.ItemsSource != null ? m_Grid.ItemsSource.Cast<object>() : Enumerable.Empty<object>(); }
		}

		void ApplyFilters()
		{
			List<ColumnFilterDescriptor> active = m_Filters.OfType<ColumnFilterDescriptor>().Where(f => f.IsActive).ToList();
			m_Grid.Items.Filter = active.Count == 0 ? (Predicate<object>)null : (item => active.All(f => f.PassesFilter(item)));
		}

		void OnGridSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.OriginalSource != m_Grid)
			{
				return;
			}
			e.Handled = true;
			if (!m_Syncing)
			{
				m_Syncing = true;
				try
				{
					foreach (object item in e.RemovedItems)
					{
						m_SelectedItems.Remove(item);
					}
					foreach (object item in e.AddedItems)
					{
						if (!m_SelectedItems.Contains(item))
						{
							m_SelectedItems.Add(item);
						}
					}
				}
				finally
				{
					m_Syncing = false;
				}
			}
			RaiseEvent(new SelectionChangeEventArgs(SelectionChangedEvent, this, e.AddedItems.Cast<object>().ToList(), e.RemovedItems.Cast<object>().ToList()));
		}

		void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (m_Syncing)
			{
				return;
			}
			m_Syncing = true;
			try
			{
				if (m_Grid.SelectionMode == DataGridSelectionMode.Single)
				{
					m_Grid.SelectedItem = m_SelectedItems.FirstOrDefault();
				}
				else
				{
					m_Grid.SelectedItems.Clear();
					foreach (object item in m_SelectedItems)
					{
						m_Grid.SelectedItems.Add(item);
					}
				}
			}
			finally
			{
				m_Syncing = false;
			}
		}
	}
}

namespace Telerik.Windows.Controls.GridView
{
	using Telerik.Windows.Data;

	/// <summary>A row of a RadGridView.</summary>
	public class GridViewRow : DataGridRow
	{
	}

	public interface IFieldFilter
	{
		bool IsActive { get; }
		FilterOperator Operator { get; set; }
		object Value { get; set; }
	}

	public interface IFieldFilterDescriptor
	{
		FilterCompositionLogicalOperator LogicalOperator { get; set; }
		IFieldFilter Filter1 { get; }
		IFieldFilter Filter2 { get; }
	}

	public interface IDistinctValuesFilterDescriptor
	{
		IEnumerable<object> DistinctValues { get; }
		void AddDistinctValue(object value);
	}

	public interface IColumnFilterDescriptor
	{
		Telerik.Windows.Controls.GridViewColumn Column { get; }
		IDistinctValuesFilterDescriptor DistinctFilter { get; }
		IFieldFilterDescriptor FieldFilter { get; }
		bool IsActive { get; }
		void Clear();
	}

	class FieldFilter : IFieldFilter
	{
		readonly ColumnFilterDescriptor m_Owner;
		FilterOperator m_Operator = FilterOperator.IsEqualTo;
		object m_Value = UnsetValue;

		internal static readonly object UnsetValue = new object();

		public FieldFilter(ColumnFilterDescriptor owner)
		{
			m_Owner = owner;
		}

		/// <summary>A condition is active once it has a value (the null/empty tests need none).</summary>
		public bool IsActive
		{
			get
			{
				return m_Value != UnsetValue || m_Operator == FilterOperator.IsNull || m_Operator == FilterOperator.IsNotNull
					|| m_Operator == FilterOperator.IsEmpty || m_Operator == FilterOperator.IsNotEmpty;
			}
		}

		public FilterOperator Operator
		{
			get { return m_Operator; }
			set { m_Operator = value; m_Owner.Changed(); }
		}

		public object Value
		{
			get { return m_Value == UnsetValue ? null : m_Value; }
			set { m_Value = value; m_Owner.Changed(); }
		}

		internal void Clear()
		{
			m_Operator = FilterOperator.IsEqualTo;
			m_Value = UnsetValue;
		}

		internal bool Passes(object value)
		{
			string text = value == null ? null : Convert.ToString(value, CultureInfo.CurrentCulture);
			string wanted = Value == null ? null : Convert.ToString(Value, CultureInfo.CurrentCulture);
			switch (m_Operator)
			{
				case FilterOperator.IsNull: return value == null;
				case FilterOperator.IsNotNull: return value != null;
				case FilterOperator.IsEmpty: return string.IsNullOrEmpty(text);
				case FilterOperator.IsNotEmpty: return !string.IsNullOrEmpty(text);
				case FilterOperator.StartsWith: return text != null && wanted != null && text.StartsWith(wanted, StringComparison.CurrentCultureIgnoreCase);
				case FilterOperator.EndsWith: return text != null && wanted != null && text.EndsWith(wanted, StringComparison.CurrentCultureIgnoreCase);
				case FilterOperator.Contains: return text != null && wanted != null && text.IndexOf(wanted, StringComparison.CurrentCultureIgnoreCase) >= 0;
				case FilterOperator.DoesNotContain: return text == null || wanted == null || text.IndexOf(wanted, StringComparison.CurrentCultureIgnoreCase) < 0;
				case FilterOperator.IsContainedIn: return text != null && wanted != null && wanted.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;
				case FilterOperator.IsNotContainedIn: return text == null || wanted == null || wanted.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) < 0;
			}
			int cmp = Compare(value, Value);
			switch (m_Operator)
			{
				case FilterOperator.IsEqualTo: return cmp == 0;
				case FilterOperator.IsNotEqualTo: return cmp != 0;
				case FilterOperator.IsLessThan: return cmp < 0;
				case FilterOperator.IsLessThanOrEqualTo: return cmp <= 0;
				case FilterOperator.IsGreaterThan: return cmp > 0;
				default: return cmp >= 0;
			}
		}

		/// <summary>Compares as numbers when both read as numbers, else as texts (ignoring case).</summary>
		static int Compare(object a, object b)
		{
			double x, y;
			string sa = a == null ? "" : Convert.ToString(a, CultureInfo.CurrentCulture);
			string sb = b == null ? "" : Convert.ToString(b, CultureInfo.CurrentCulture);
			if (double.TryParse(sa, NumberStyles.Any, CultureInfo.CurrentCulture, out x) && double.TryParse(sb, NumberStyles.Any, CultureInfo.CurrentCulture, out y))
			{
				return x.CompareTo(y);
			}
			return string.Compare(sa, sb, StringComparison.CurrentCultureIgnoreCase);
		}
	}

	class ColumnFilterDescriptor : IColumnFilterDescriptor, IFieldFilterDescriptor, IDistinctValuesFilterDescriptor
	{
		readonly Telerik.Windows.Controls.GridViewColumn m_Column;
		readonly FieldFilter m_Filter1;
		readonly FieldFilter m_Filter2;
		readonly List<object> m_Distinct = new List<object>();
		FilterCompositionLogicalOperator m_Logical = FilterCompositionLogicalOperator.And;

		public ColumnFilterDescriptor(Telerik.Windows.Controls.GridViewColumn column)
		{
			m_Column = column;
			m_Filter1 = new FieldFilter(this);
			m_Filter2 = new FieldFilter(this);
		}

		public Telerik.Windows.Controls.GridViewColumn Column { get { return m_Column; } }
		public IDistinctValuesFilterDescriptor DistinctFilter { get { return this; } }
		public IFieldFilterDescriptor FieldFilter { get { return this; } }
		public IFieldFilter Filter1 { get { return m_Filter1; } }
		public IFieldFilter Filter2 { get { return m_Filter2; } }
		public IEnumerable<object> DistinctValues { get { return m_Distinct; } }

		public FilterCompositionLogicalOperator LogicalOperator
		{
			get { return m_Logical; }
			set { m_Logical = value; Changed(); }
		}

		public bool IsActive
		{
			get { return m_Distinct.Count > 0 || m_Filter1.IsActive || m_Filter2.IsActive; }
		}

		public void AddDistinctValue(object value)
		{
			if (!m_Distinct.Any(v => Equals(v, value)))
			{
				m_Distinct.Add(value);
				Changed();
			}
		}

		internal void RemoveDistinctValue(object value)
		{
			m_Distinct.RemoveAll(v => Equals(v, value));
			Changed();
		}

		public void Clear()
		{
			m_Distinct.Clear();
			m_Filter1.Clear();
			m_Filter2.Clear();
			m_Logical = FilterCompositionLogicalOperator.And;
			Changed();
		}

		internal void Changed()
		{
			if (m_Column.Grid != null)
			{
				m_Column.Grid.FilterDescriptors.OnFiltersChanged();
			}
		}

		/// <summary>The item's value is one of the distinct values (if any are chosen) and meets the conditions.</summary>
		internal bool PassesFilter(object item)
		{
			object value = m_Column.GetCellValue(item);
			if (m_Distinct.Count > 0 && !m_Distinct.Any(v => Equals(v, value) || (v != null && value != null && v.ToString() == value.ToString())))
			{
				return false;
			}
			bool active1 = m_Filter1.IsActive, active2 = m_Filter2.IsActive;
			if (!active1 && !active2)
			{
				return true;
			}
			if (active1 && active2)
			{
				return m_Logical == FilterCompositionLogicalOperator.And
					? m_Filter1.Passes(value) && m_Filter2.Passes(value)
					: m_Filter1.Passes(value) || m_Filter2.Passes(value);
			}
			return active1 ? m_Filter1.Passes(value) : m_Filter2.Passes(value);
		}
	}

	/// <summary>
	/// The filter editor of one column: a check list of the column's values, one "contains" condition, and the
	/// Filter / Clear buttons (OnApplyFilter / OnClearFilter).
	/// </summary>
	public class FilteringControl : ContentControl
	{
		readonly Telerik.Windows.Controls.GridViewColumn m_Column;
		readonly ListBox m_Values = new ListBox { MaxHeight = 200, MinWidth = 150 };
		readonly TextBox m_Text = new TextBox { Margin = new Thickness(0, 4, 0, 4) };

		public FilteringControl(Telerik.Windows.Controls.GridViewColumn column)
		{
			m_Column = column;
			StackPanel panel = new StackPanel { Margin = new Thickness(4), Background = SystemColors.ControlBrush };
			panel.Children.Add(m_Values);
			panel.Children.Add(new TextBlock { Text = Telerik.Windows.Controls.LocalizationManager.GetString("GridViewFilterContains", "Contains:") });
			panel.Children.Add(m_Text);
			StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
			Button apply = new Button { Content = Telerik.Windows.Controls.LocalizationManager.GetString("GridViewFilter", "Filter"), Margin = new Thickness(0, 0, 4, 0), MinWidth = 60 };
			Button clear = new Button { Content = Telerik.Windows.Controls.LocalizationManager.GetString("GridViewClearFilter", "Clear"), MinWidth = 60 };
			apply.Click += (s, e) => OnApplyFilter();
			clear.Click += (s, e) => OnClearFilter();
			buttons.Children.Add(apply);
			buttons.Children.Add(clear);
			panel.Children.Add(buttons);
			Content = new Border { BorderBrush = SystemColors.ActiveBorderBrush, BorderThickness = new Thickness(1), Child = panel };
		}

		/// <summary>Fills the check list with the column's present values and the current filter.</summary>
		internal void Prepare()
		{
			m_Values.Items.Clear();
			if (m_Column.Grid == null)
			{
				return;
			}
			IColumnFilterDescriptor filter = m_Column.ColumnFilterDescriptor;
			foreach (object value in m_Column.Grid.SourceItems.Select(i => m_Column.GetCellValue(i)).Distinct().OrderBy(v => v == null ? "" : v.ToString()))
			{
				m_Values.Items.Add(new CheckBox
				{
					Content = value == null ? "" : value.ToString(),
					Tag = value,
					IsChecked = filter.DistinctFilter.DistinctValues.Any(v => Equals(v, value))
				});
			}
			m_Text.Text = filter.FieldFilter.Filter1.IsActive && filter.FieldFilter.Filter1.Value != null ? filter.FieldFilter.Filter1.Value.ToString() : "";
		}

		/// <summary>
		/// Only Filter1 is ever set here, and only with Contains. Filter2 and LogicalOperator keep
		/// their cleared values. Telerik's filtering control lets the user choose the operator of
		/// both conditions and the And/Or between them.
		/// </summary>
		protected virtual void OnApplyFilter()
		{
			IColumnFilterDescriptor filter = m_Column.ColumnFilterDescriptor;
			m_Column.Grid.FilterDescriptors.SuspendNotifications();
			try
			{
				filter.Clear();
				foreach (CheckBox box in m_Values.Items.OfType<CheckBox>().Where(b => b.IsChecked == true))
				{
					filter.DistinctFilter.AddDistinctValue(box.Tag);
				}
				if (!string.IsNullOrEmpty(m_Text.Text))
				{
					filter.FieldFilter.Filter1.Operator = FilterOperator.Contains;
					filter.FieldFilter.Filter1.Value = m_Text.Text;
				}
			}
			finally
			{
				m_Column.Grid.FilterDescriptors.ResumeNotifications();
			}
		}

		protected virtual void OnClearFilter()
		{
			if (m_Column.FilterIfAny != null)
			{
				m_Column.FilterIfAny.Clear();
			}
			m_Text.Text = "";
			foreach (CheckBox box in m_Values.Items.OfType<CheckBox>())
			{
				box.IsChecked = false;
			}
		}
	}
}
