// Stand-in for the Telerik UI for WPF tree view (RadTreeView, RadTreeViewItem, EditableHeaderedItemsControl and their
// event arguments; the library cannot be had here). Built on the WPF TreeView/TreeViewItem: editing swaps the item's
// header for the tree's ItemEditTemplate, Extended selection keeps its own SelectedItems list, and the events the
// callers handle (ItemPrepared, EditStarted/PreviewEdited/Edited/EditCanceled, SelectionChanged, ItemDoubleClick,
// Selected, PreviewDragEnded) are raised from the WPF ones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows
{
	/// <summary>Routed event arguments of the stand-in's own events.</summary>
	public class RadRoutedEventArgs : RoutedEventArgs
	{
		/// <summary>
		/// Imitates Telerik's tree on top of WPF's TreeView. RadTreeViewItem containers report
		/// preparation, selection and double-clicks to the nearest ancestor RadTreeView, which
		/// raises them as its own routed events. Editing swaps an item's HeaderTemplate for the
		/// tree's ItemEditTemplate and hooks the TextBoxes found in it: Enter or lost focus pushes
		/// their bindings and raises PreviewEdited and then Edited, while Escape restores the saved
		/// texts. The tree keeps its SelectedItem property and SelectedItems collection in step
		/// with WPF's own selection, using m_syncing to stop the handlers from feeding into each
		/// other, and paints extra selected items with highlight brushes. Dragging one item onto
		/// another raises PreviewDragEnded.
		/// </summary>
		public RadRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
	}

	public delegate void RadRoutedEventHandler(object sender, RadRoutedEventArgs e);
}

namespace Telerik.Windows.Controls
{
	using Telerik.Windows.Controls.TreeView;

	public class RadTreeViewItemEditedEventArgs : RadRoutedEventArgs
	{
		public RadTreeViewItemEditedEventArgs(RoutedEvent routedEvent, object source, object newValue, object oldValue)
			: base(routedEvent, source)
		{
			NewValue = newValue;
			OldValue = oldValue;
		}

		public object NewValue { get; private set; }
		public object OldValue { get; private set; }
	}

	public delegate void RadTreeViewItemEditedEventHandler(object sender, RadTreeViewItemEditedEventArgs e);

	public class RadTreeViewItemPreparedEventArgs : RadRoutedEventArgs
	{
		public RadTreeViewItemPreparedEventArgs(RoutedEvent routedEvent, RadTreeViewItem item) : base(routedEvent, item)
		{
			PreparedItem = item;
		}

		public RadTreeViewItem PreparedItem { get; private set; }
	}

	public delegate void RadTreeViewItemPreparedEventHandler(object sender, RadTreeViewItemPreparedEventArgs e);

	/// <summary>Extension methods the callers use on elements.</summary>
	public static class ParentOfTypeExtensions
	{
		/// <summary>The nearest visual (or, for popups, logical) ancestor of type T, or null.</summary>
		public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
		{
			if (element == null)
			{
				return null;
			}
			DependencyObject parent = GetParent(element);
			while (parent != null && !(parent is T))
			{
				parent = GetParent(parent);
			}
			return parent as T;
		}

		static DependencyObject GetParent(DependencyObject element)
		{
			DependencyObject parent = null;
			if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
			{
				parent = VisualTreeHelper.GetParent(element);
			}
			if (parent == null)
			{
				parent = LogicalTreeHelper.GetParent(element);
			}
			return parent;
		}
	}

	/// <summary>
	/// A headered items control that can be switched into edit mode. It is the base of RadTreeViewItem (and derives
	/// from TreeViewItem so that WPF's TreeView can host it).
	/// </summary>
	public class EditableHeaderedItemsControl : TreeViewItem
	{
		public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register("IsInEditMode", typeof(bool),
			typeof(EditableHeaderedItemsControl), new PropertyMetadata(false, (d, e) => ((EditableHeaderedItemsControl)d).OnIsInEditModeChanged((bool)e.NewValue)));

		public bool IsInEditMode
		{
			get { return (bool)GetValue(IsInEditModeProperty); }
			set { SetValue(IsInEditModeProperty, value); }
		}

		internal virtual void OnIsInEditModeChanged(bool editing) { }
	}

	public class RadTreeViewItem : EditableHeaderedItemsControl
	{
		public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable", typeof(bool),
			typeof(RadTreeViewItem), new PropertyMetadata(true));

		object m_headerBeforeEdit;
		DataTemplate m_templateBeforeEdit;
		List<KeyValuePair<TextBox, string>> m_editTexts;
		bool m_committing;

		public RadTreeViewItem()
		{
			MouseDoubleClick += OnMouseDoubleClick;
		}

		/// <summary>The data item this container shows.</summary>
		public object Item
		{
			get
			{
				ItemsControl owner = ItemsControl.ItemsControlFromItemContainer(this);
				object item = owner != null ? owner.ItemContainerGenerator.ItemFromContainer(this) : DependencyProperty.UnsetValue;
				return item == DependencyProperty.UnsetValue ? DataContext : item;
			}
		}

		/// <summary>False when the tree is not editable or the item itself is marked not editable.</summary>
		public bool IsEditable
		{
			get
			{
				RadTreeView tree = ParentTreeView;
				return (bool)GetValue(IsEditableProperty) && (tree == null || tree.IsEditable);
			}
			set { SetValue(IsEditableProperty, value); }
		}

		internal RadTreeView ParentTreeView
		{
			get { return this.ParentOfType<RadTreeView>(); }
		}

		/// <summary>
		/// Edit mode begins only through this call or by setting IsInEditMode. Telerik's tree also
		/// enters it on F2 when editing is allowed.
		/// </summary>
		public void BeginEdit()
		{
			IsInEditMode = true;
		}

		protected override DependencyObject GetContainerForItemOverride()
		{
			return new RadTreeViewItem();
		}

		protected override bool IsItemItsOwnContainerOverride(object item)
		{
			return item is RadTreeViewItem;
		}

		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			base.PrepareContainerForItemOverride(element, item);
			RadTreeView tree = ParentTreeView;
			if (tree != null)
			{
				tree.OnItemPrepared((RadTreeViewItem)element);
			}
		}

		protected override void OnSelected(RoutedEventArgs e)
		{
			base.OnSelected(e);
			RadTreeView tree = ParentTreeView;
			if (tree != null && e.OriginalSource == this)
			{
				tree.OnContainerSelected(this);
			}
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			RadTreeView tree = ParentTreeView;
			// Ctrl and Shift both toggle just the clicked item here, and a plain click selects a
			// single item even in Multiple mode. In Telerik's tree, Shift in Extended mode selects
			// a range, and a plain click toggles in Multiple mode.
			if (tree != null && tree.SelectionMode != SelectionMode.Single && e.OriginalSource is DependencyObject
				&& ((DependencyObject)e.OriginalSource).ParentOfType<RadTreeViewItem>() == this
				&& (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0)
			{
				tree.ToggleInSelection(Item);
				e.Handled = true;
				return;
			}
			base.OnMouseLeftButtonDown(e);
		}

		void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// WPF raises MouseDoubleClick on every ancestor item: only the innermost one reports it.
			if (e.OriginalSource is DependencyObject && ((DependencyObject)e.OriginalSource).ParentOfType<RadTreeViewItem>() != this
				&& e.OriginalSource != this)
			{
				return;
			}
			RadTreeView tree = ParentTreeView;
			if (tree != null)
			{
				tree.RaiseEvent(new RadRoutedEventArgs(RadTreeView.ItemDoubleClickEvent, this));
			}
		}

		internal override void OnIsInEditModeChanged(bool editing)
		{
			RadTreeView tree = ParentTreeView;
			if (editing)
			{
				if (!IsEditable || tree == null || tree.ItemEditTemplate == null)
				{
					IsInEditMode = false;
					return;
				}
				// Here NewValue and OldValue are both the data item in every edit event. In
				// Telerik's tree they carry the value after and before the edit.
				tree.RaiseEvent(new RadTreeViewItemEditedEventArgs(RadTreeView.EditStartedEvent, this, Item, Item));
				m_headerBeforeEdit = Header;
				m_templateBeforeEdit = HeaderTemplate;
				HeaderTemplate = tree.ItemEditTemplate;
				Dispatcher.BeginInvoke(new Action(FocusEditor), System.Windows.Threading.DispatcherPriority.Loaded);
			}
			else if (m_templateBeforeEdit != null || m_headerBeforeEdit != null)
			{
				HeaderTemplate = m_templateBeforeEdit;
				m_templateBeforeEdit = null;
				m_headerBeforeEdit = null;
				m_editTexts = null;
			}
		}

		void FocusEditor()
		{
			m_editTexts = new List<KeyValuePair<TextBox, string>>();
			foreach (TextBox box in FindEditors(this))
			{
				m_editTexts.Add(new KeyValuePair<TextBox, string>(box, box.Text));
				box.KeyDown += OnEditorKeyDown;
				box.LostKeyboardFocus += OnEditorLostFocus;
			}
			if (m_editTexts.Count > 0)
			{
				m_editTexts[0].Key.Focus();
				m_editTexts[0].Key.SelectAll();
			}
		}

		IEnumerable<TextBox> FindEditors(DependencyObject parent)
		{
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(parent, i);
				if (child is RadTreeViewItem)
				{
					continue;
				}
				if (child is TextBox)
				{
					yield return (TextBox)child;
				}
				foreach (TextBox box in FindEditors(child))
				{
					yield return box;
				}
			}
		}

		void OnEditorKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
			{
				CommitEdit();
				e.Handled = true;
			}
			else if (e.Key == Key.Escape)
			{
				CancelEdit();
				e.Handled = true;
			}
		}

		void OnEditorLostFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			if (IsInEditMode && !m_committing)
			{
				CommitEdit();
			}
		}

		/// <summary>Writes the edited texts to the item; PreviewEdited may refuse them (Handled), then editing goes on.</summary>
		internal void CommitEdit()
		{
			if (!IsInEditMode || m_editTexts == null)
			{
				return;
			}
			RadTreeView tree = ParentTreeView;
			m_committing = true;
			try
			{
				foreach (KeyValuePair<TextBox, string> box in m_editTexts)
				{
					BindingExpression binding = box.Key.GetBindingExpression(TextBox.TextProperty);
					if (binding != null)
					{
						binding.UpdateSource();
					}
				}
				RadTreeViewItemEditedEventArgs preview = new RadTreeViewItemEditedEventArgs(RadTreeView.PreviewEditedEvent, this, Item, Item);
				tree.RaiseEvent(preview);
				if (preview.Handled)
				{
					if (m_editTexts.Count > 0)
					{
						m_editTexts[0].Key.Focus();
					}
					return;
				}
				IsInEditMode = false;
				tree.RaiseEvent(new RadTreeViewItemEditedEventArgs(RadTreeView.EditedEvent, this, Item, Item));
			}
			finally
			{
				m_committing = false;
			}
		}

		/// <summary>Puts the texts the edit started with back into the item.</summary>
		internal void CancelEdit()
		{
			if (!IsInEditMode || m_editTexts == null)
			{
				return;
			}
			m_committing = true;
			try
			{
				foreach (KeyValuePair<TextBox, string> box in m_editTexts)
				{
					box.Key.Text = box.Value;
					BindingExpression binding = box.Key.GetBindingExpression(TextBox.TextProperty);
					if (binding != null)
					{
						binding.UpdateSource();
					}
				}
				RadTreeView tree = ParentTreeView;
				IsInEditMode = false;
				tree.RaiseEvent(new RadTreeViewItemEditedEventArgs(RadTreeView.EditCanceledEvent, this, Item, Item));
			}
			finally
			{
				m_committing = false;
			}
		}
	}

	public class RadTreeView : System.Windows.Controls.TreeView
	{
		public static readonly RoutedEvent ItemPreparedEvent = EventManager.RegisterRoutedEvent("ItemPrepared", RoutingStrategy.Bubble,
			typeof(RadTreeViewItemPreparedEventHandler), typeof(RadTreeView));
		public static readonly RoutedEvent EditStartedEvent = EventManager.RegisterRoutedEvent("EditStarted", RoutingStrategy.Bubble,
			typeof(RadTreeViewItemEditedEventHandler), typeof(RadTreeView));
		public static readonly RoutedEvent PreviewEditedEvent = EventManager.RegisterRoutedEvent("PreviewEdited", RoutingStrategy.Bubble,
			typeof(RadTreeViewItemEditedEventHandler), typeof(RadTreeView));
		public static readonly RoutedEvent EditedEvent = EventManager.RegisterRoutedEvent("Edited", RoutingStrategy.Bubble,
			typeof(RadTreeViewItemEditedEventHandler), typeof(RadTreeView));
		public static readonly RoutedEvent EditCanceledEvent = EventManager.RegisterRoutedEvent("EditCanceled", RoutingStrategy.Bubble,
			typeof(RadTreeViewItemEditedEventHandler), typeof(RadTreeView));
		public static readonly RoutedEvent ItemDoubleClickEvent = EventManager.RegisterRoutedEvent("ItemDoubleClick", RoutingStrategy.Bubble,
			typeof(RadRoutedEventHandler), typeof(RadTreeView));
		public static readonly RoutedEvent SelectedEvent = EventManager.RegisterRoutedEvent("Selected", RoutingStrategy.Bubble,
			typeof(RadRoutedEventHandler), typeof(RadTreeView));
		public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble,
			typeof(SelectionChangedEventHandler), typeof(RadTreeView));
		public static readonly RoutedEvent PreviewDragEndedEvent = EventManager.RegisterRoutedEvent("PreviewDragEnded", RoutingStrategy.Bubble,
			typeof(RadTreeViewDragEndedEventHandler), typeof(RadTreeView));

		public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable", typeof(bool), typeof(RadTreeView),
			new PropertyMetadata(false));
		public static readonly DependencyProperty IsDragDropEnabledProperty = DependencyProperty.Register("IsDragDropEnabled", typeof(bool),
			typeof(RadTreeView), new PropertyMetadata(false));
		public static readonly DependencyProperty ItemEditTemplateProperty = DependencyProperty.Register("ItemEditTemplate", typeof(DataTemplate),
			typeof(RadTreeView), new PropertyMetadata(null));
		public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register("SelectionMode", typeof(SelectionMode),
			typeof(RadTreeView), new PropertyMetadata(SelectionMode.Single));
		/// <summary>Settable selection (the WPF TreeView's own SelectedItem is read-only); binds TwoWay by default.</summary>
		public static readonly new DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object),
			typeof(RadTreeView), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
				(d, e) => ((RadTreeView)d).OnSelectedItemSet(e.OldValue, e.NewValue)));

		readonly ObservableCollection<object> m_selectedItems = new ObservableCollection<object>();
		bool m_syncing;
		RadTreeViewItem m_selectedContainer;
		Point m_dragStart;
		RadTreeViewItem m_dragItem;

		public RadTreeView()
		{
			m_selectedItems.CollectionChanged += OnSelectedItemsChanged;
			SelectedItemChanged += OnWpfSelectedItemChanged;
		}

		public event RadTreeViewItemPreparedEventHandler ItemPrepared { add { AddHandler(ItemPreparedEvent, value); } remove { RemoveHandler(ItemPreparedEvent, value); } }
		public event RadTreeViewItemEditedEventHandler EditStarted { add { AddHandler(EditStartedEvent, value); } remove { RemoveHandler(EditStartedEvent, value); } }
		public event RadTreeViewItemEditedEventHandler PreviewEdited { add { AddHandler(PreviewEditedEvent, value); } remove { RemoveHandler(PreviewEditedEvent, value); } }
		public event RadTreeViewItemEditedEventHandler Edited { add { AddHandler(EditedEvent, value); } remove { RemoveHandler(EditedEvent, value); } }
		public event RadTreeViewItemEditedEventHandler EditCanceled { add { AddHandler(EditCanceledEvent, value); } remove { RemoveHandler(EditCanceledEvent, value); } }
		public event RadRoutedEventHandler ItemDoubleClick { add { AddHandler(ItemDoubleClickEvent, value); } remove { RemoveHandler(ItemDoubleClickEvent, value); } }
		public event RadRoutedEventHandler Selected { add { AddHandler(SelectedEvent, value); } remove { RemoveHandler(SelectedEvent, value); } }
		public event SelectionChangedEventHandler SelectionChanged { add { AddHandler(SelectionChangedEvent, value); } remove { RemoveHandler(SelectionChangedEvent, value); } }
		public event RadTreeViewDragEndedEventHandler PreviewDragEnded { add { AddHandler(PreviewDragEndedEvent, value); } remove { RemoveHandler(PreviewDragEndedEvent, value); } }

		public bool IsEditable
		{
			get { return (bool)GetValue(IsEditableProperty); }
			set { SetValue(IsEditableProperty, value); }
		}

		/// <summary>Items of the tree may be dragged onto other items; the drop raises PreviewDragEnded.</summary>
		public bool IsDragDropEnabled
		{
			get { return (bool)GetValue(IsDragDropEnabledProperty); }
			set { SetValue(IsDragDropEnabledProperty, value); }
		}

		public DataTemplate ItemEditTemplate
		{
			get { return (DataTemplate)GetValue(ItemEditTemplateProperty); }
			set { SetValue(ItemEditTemplateProperty, value); }
		}

		/// <summary>Single: one selected item. Multiple/Extended: Ctrl- or Shift-click adds items to SelectedItems.</summary>
		public SelectionMode SelectionMode
		{
			get { return (SelectionMode)GetValue(SelectionModeProperty); }
			set { SetValue(SelectionModeProperty, value); }
		}

		public new object SelectedItem
		{
			get { return GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		public ObservableCollection<object> SelectedItems
		{
			get { return m_selectedItems; }
		}

		/// <summary>The container of the selected item, when it is generated.</summary>
		public RadTreeViewItem SelectedContainer
		{
			get
			{
				if (m_selectedContainer != null && m_selectedContainer.Item == SelectedItem)
				{
					return m_selectedContainer;
				}
				return SelectedItem != null ? ContainerFromItemRecursive(SelectedItem) : null;
			}
		}

		protected override DependencyObject GetContainerForItemOverride()
		{
			return new RadTreeViewItem();
		}

		protected override bool IsItemItsOwnContainerOverride(object item)
		{
			return item is RadTreeViewItem;
		}

		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			base.PrepareContainerForItemOverride(element, item);
			OnItemPrepared((RadTreeViewItem)element);
		}

		internal void OnItemPrepared(RadTreeViewItem item)
		{
			if (m_selectedItems.Contains(item.Item))
			{
				MarkSelected(item, true);
			}
			RaiseEvent(new RadTreeViewItemPreparedEventArgs(ItemPreparedEvent, item));
		}

		internal void OnContainerSelected(RadTreeViewItem item)
		{
			m_selectedContainer = item;
			RaiseEvent(new RadRoutedEventArgs(SelectedEvent, item));
		}

		/// <summary>Finds (generating on the way) the container of an item anywhere in the tree.</summary>
		public RadTreeViewItem ContainerFromItemRecursive(object item)
		{
			return FindContainer(this, item);
		}

		static RadTreeViewItem FindContainer(ItemsControl parent, object item)
		{
			if (parent == null)
			{
				return null;
			}
			RadTreeViewItem container = parent.ItemContainerGenerator.ContainerFromItem(item) as RadTreeViewItem;
			if (container != null)
			{
				return container;
			}
			foreach (object child in parent.Items)
			{
				RadTreeViewItem childContainer = parent.ItemContainerGenerator.ContainerFromItem(child) as RadTreeViewItem;
				if (childContainer == null)
				{
					continue;
				}
				if (childContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated && childContainer.Items.Count > 0)
				{
					bool expanded = childContainer.IsExpanded;
					childContainer.IsExpanded = true;
					childContainer.UpdateLayout();
					RadTreeViewItem found = FindContainer(childContainer, item);
					if (found == null)
					{
						childContainer.IsExpanded = expanded;
					}
					if (found != null)
					{
						return found;
					}
					continue;
				}
				RadTreeViewItem inner = FindContainer(childContainer, item);
				if (inner != null)
				{
					return inner;
				}
			}
			return null;
		}

		/// <summary>Expands every item of the tree (containers are generated level by level).</summary>
		public void ExpandAll()
		{
			if (!IsLoaded)
			{
				Loaded += ExpandAllWhenLoaded;
				return;
			}
			ExpandItems(this);
		}

		void ExpandAllWhenLoaded(object sender, RoutedEventArgs e)
		{
			Loaded -= ExpandAllWhenLoaded;
			ExpandItems(this);
		}

		static void ExpandItems(ItemsControl parent)
		{
			foreach (object child in parent.Items)
			{
				TreeViewItem container = parent.ItemContainerGenerator.ContainerFromItem(child) as TreeViewItem;
				if (container == null)
				{
					parent.UpdateLayout();
					container = parent.ItemContainerGenerator.ContainerFromItem(child) as TreeViewItem;
				}
				if (container != null)
				{
					container.IsExpanded = true;
					container.UpdateLayout();
					ExpandItems(container);
				}
			}
		}

		/// <summary>True while the mouse is over one of the tree's scroll bars.</summary>
		public bool IsMouseOverScrollbar()
		{
			DependencyObject over = Mouse.DirectlyOver as DependencyObject;
			while (over != null && over != this)
			{
				if (over is ScrollBar)
				{
					return true;
				}
				over = over is Visual ? VisualTreeHelper.GetParent(over) : LogicalTreeHelper.GetParent(over);
			}
			return false;
		}

		void OnWpfSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (m_syncing)
			{
				return;
			}
			SelectedItem = base.SelectedItem;
		}

		void OnSelectedItemSet(object oldItem, object newItem)
		{
			if (m_syncing)
			{
				return;
			}
			m_syncing = true;
			try
			{
				if (newItem == null)
				{
					RadTreeViewItem old = oldItem != null ? ContainerFromItemRecursive(oldItem) : null;
					if (old != null)
					{
						old.IsSelected = false;
					}
				}
				else if (base.SelectedItem != newItem)
				{
					RadTreeViewItem container = newItem as RadTreeViewItem ?? ContainerFromItemRecursive(newItem);
					if (container != null)
					{
						container.IsSelected = true;
						m_selectedContainer = container;
					}
				}
				ClearMarks();
				m_selectedItems.Clear();
				if (newItem != null)
				{
					m_selectedItems.Add(newItem);
				}
			}
			finally
			{
				m_syncing = false;
			}
			List<object> removed = new List<object>();
			List<object> added = new List<object>();
			if (oldItem != null)
			{
				removed.Add(oldItem);
			}
			if (newItem != null)
			{
				added.Add(newItem);
			}
			RaiseEvent(new SelectionChangedEventArgs(SelectionChangedEvent, removed, added));
		}

		internal void ToggleInSelection(object item)
		{
			m_syncing = true;
			try
			{
				if (m_selectedItems.Contains(item))
				{
					m_selectedItems.Remove(item);
				}
				else
				{
					m_selectedItems.Add(item);
				}
			}
			finally
			{
				m_syncing = false;
			}
			RefreshMarks();
			RaiseEvent(new SelectionChangedEventArgs(SelectionChangedEvent, new List<object>(), new List<object> { item }));
		}

		void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (m_syncing)
			{
				return;
			}
			// Changed by the caller (Clear, Add): the first entry is the selected item.
			if (m_selectedItems.Count == 0 && SelectedItem != null)
			{
				m_syncing = true;
				try
				{
					RadTreeViewItem old = ContainerFromItemRecursive(SelectedItem);
					if (old != null)
					{
						old.IsSelected = false;
					}
					SetValue(SelectedItemProperty, null);
				}
				finally
				{
					m_syncing = false;
				}
			}
			RefreshMarks();
		}

		readonly List<RadTreeViewItem> m_marked = new List<RadTreeViewItem>();

		void RefreshMarks()
		{
			ClearMarks();
			foreach (object item in m_selectedItems)
			{
				RadTreeViewItem container = ContainerFromItemRecursive(item);
				if (container != null && !container.IsSelected)
				{
					MarkSelected(container, true);
				}
			}
		}

		void ClearMarks()
		{
			foreach (RadTreeViewItem item in m_marked)
			{
				item.ClearValue(Control.BackgroundProperty);
				item.ClearValue(Control.ForegroundProperty);
			}
			m_marked.Clear();
		}

		void MarkSelected(RadTreeViewItem item, bool selected)
		{
			if (selected && !m_marked.Contains(item))
			{
				item.Background = SystemColors.HighlightBrush;
				item.Foreground = SystemColors.HighlightTextBrush;
				m_marked.Add(item);
			}
		}

		#region Dragging items onto items (IsDragDropEnabled)

		protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseLeftButtonDown(e);
			m_dragStart = e.GetPosition(this);
			m_dragItem = IsDragDropEnabled && e.OriginalSource is DependencyObject ? (e.OriginalSource as DependencyObject).ParentOfType<RadTreeViewItem>() : null;
			if (e.OriginalSource is RadTreeViewItem && IsDragDropEnabled)
			{
				m_dragItem = (RadTreeViewItem)e.OriginalSource;
			}
		}

		protected override void OnPreviewMouseMove(MouseEventArgs e)
		{
			base.OnPreviewMouseMove(e);
			if (m_dragItem == null || e.LeftButton != MouseButtonState.Pressed || m_dragItem.IsInEditMode)
			{
				return;
			}
			Vector moved = e.GetPosition(this) - m_dragStart;
			if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
			{
				return;
			}
			RadTreeViewItem dragged = m_dragItem;
			m_dragItem = null;
			DataObject data = new DataObject(typeof(RadTreeViewItem), dragged);
			System.Windows.DragDrop.DoDragDrop(this, data, DragDropEffects.Move);
		}

		protected override void OnDragOver(System.Windows.DragEventArgs e)
		{
			base.OnDragOver(e);
			if (IsDragDropEnabled && e.Data.GetDataPresent(typeof(RadTreeViewItem)))
			{
				RadTreeViewItem target = (e.OriginalSource as DependencyObject) is RadTreeViewItem ? (RadTreeViewItem)e.OriginalSource
					: (e.OriginalSource as DependencyObject).ParentOfType<RadTreeViewItem>();
				e.Effects = target != null && target != e.Data.GetData(typeof(RadTreeViewItem)) ? DragDropEffects.Move : DragDropEffects.None;
				e.Handled = true;
			}
		}

		protected override void OnDrop(System.Windows.DragEventArgs e)
		{
			base.OnDrop(e);
			if (!IsDragDropEnabled || !e.Data.GetDataPresent(typeof(RadTreeViewItem)))
			{
				return;
			}
			RadTreeViewItem dragged = (RadTreeViewItem)e.Data.GetData(typeof(RadTreeViewItem));
			RadTreeViewItem target = (e.OriginalSource as DependencyObject) is RadTreeViewItem ? (RadTreeViewItem)e.OriginalSource
				: (e.OriginalSource as DependencyObject).ParentOfType<RadTreeViewItem>();
			if (target == null || target == dragged)
			{
				return;
			}
			// The event always reports exactly one dragged item dropped onto the target, with no
			// before or after position. Telerik's tree drags the selected items and reports where
			// among its items they land.
			RadTreeViewDragEndedEventArgs args = new RadTreeViewDragEndedEventArgs(PreviewDragEndedEvent, this, new List<object> { dragged.Item }, target);
			RaiseEvent(args);
			e.Handled = true;
		}

		#endregion
	}
}

namespace Telerik.Windows.Controls.TreeView
{
	/// <summary>Raised when tree items were dragged onto another item (RadTreeView.IsDragDropEnabled).</summary>
	public class RadTreeViewDragEndedEventArgs : RadRoutedEventArgs
	{
		public RadTreeViewDragEndedEventArgs(RoutedEvent routedEvent, object source, IEnumerable<object> draggedItems, Telerik.Windows.Controls.RadTreeViewItem target)
			: base(routedEvent, source)
		{
			DraggedItems = new List<object>(draggedItems);
			TargetDropItem = target;
		}

		public IEnumerable<object> DraggedItems { get; private set; }
		public Telerik.Windows.Controls.RadTreeViewItem TargetDropItem { get; private set; }
	}

	public delegate void RadTreeViewDragEndedEventHandler(object sender, RadTreeViewDragEndedEventArgs e);
}
