// Stand-in for the Telerik UI for WPF drag-and-drop manager (DragDropManager, DragDropPayloadManager, IDragPayload and
// the drag event arguments; the library cannot be had here). Built on WPF's System.Windows.DragDrop: a drag starts
// from an element marked DragDropManager.AllowDrag (or an item container inside it) once the mouse moves past the
// system drag distance, the DragInitialize handlers fill the payload (a DataObject), and the WPF drag events of the
// targets are handed to the registered handlers as Telerik.Windows.DragDrop.DragEventArgs.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows.DragDrop.Behaviors
{
	/// <summary>Data carried by a drag, stored under string keys.</summary>
	public interface IDragPayload
	{
		void SetData(string format, object data);
	}
}

namespace Telerik.Windows.DragDrop
{
	using Telerik.Windows.Controls;
	using Telerik.Windows.DragDrop.Behaviors;

	/// <summary>A payload: the WPF DataObject that the drag carries.</summary>
	class DragPayload : IDragPayload
	{
		internal readonly DataObject m_Data = new DataObject();

		public void SetData(string format, object data)
		{
			m_Data.SetData(format, data);
		}
	}

	public static class DragDropPayloadManager
	{
		/// <summary>A new, empty payload (the argument is not used by this stand-in).</summary>
		public static IDragPayload GeneratePayload(object dataConverter)
		{
			return new DragPayload();
		}

		/// <summary>The data stored under format in a payload / data object, or null.</summary>
		public static object GetDataFromObject(object draggedData, string format)
		{
			IDataObject data = draggedData is DragPayload ? ((DragPayload)draggedData).m_Data : draggedData as IDataObject;
			if (data == null || !data.GetDataPresent(format))
			{
				return null;
			}
			return data.GetData(format);
		}
	}

	public class DragInitializeEventArgs : RoutedEventArgs
	{
		public DragInitializeEventArgs(object source, Point relativeStartPoint) : base(null, source)
		{
			RelativeStartPoint = relativeStartPoint;
			AllowedEffects = DragDropEffects.All;
		}

		public DragDropEffects AllowedEffects { get; set; }
		public object Data { get; set; }
		public object DragVisual { get; set; }
		public Point DragVisualOffset { get; set; }
		/// <summary>Where the mouse was pressed, relative to the dragged element.</summary>
		public Point RelativeStartPoint { get; private set; }
		public bool Cancel { get; set; }
	}

	/// <summary>A WPF drag event as the handlers see it.</summary>
	public class DragEventArgs : RoutedEventArgs
	{
		readonly System.Windows.DragEventArgs m_Args;

		public DragEventArgs(System.Windows.DragEventArgs args) : base(args.RoutedEvent, args.OriginalSource)
		{
			m_Args = args;
		}

		public object Data
		{
			get { return m_Args.Data; }
		}

		public DragDropEffects Effects
		{
			get { return m_Args.Effects; }
			set { m_Args.Effects = value; }
		}

		public new bool Handled
		{
			get { return m_Args.Handled; }
			set { m_Args.Handled = value; }
		}

		public new object OriginalSource
		{
			get { return m_Args.OriginalSource; }
		}

		public Point GetPosition(IInputElement relativeTo)
		{
			return m_Args.GetPosition(relativeTo);
		}
	}

	public class DragDropCompletedEventArgs : RoutedEventArgs
	{
		public DragDropCompletedEventArgs(object source, DragDropEffects effects) : base(null, source)
		{
			Effects = effects;
		}

		public DragDropEffects Effects { get; private set; }
	}

	public static class GiveFeedbackEventArgsExtensions
	{
		/// <summary>Shows the given cursor during the drag instead of the default drag cursors.</summary>
		public static void SetCursor(this GiveFeedbackEventArgs args, Cursor cursor)
		{
			args.UseDefaultCursors = false;
			Mouse.SetCursor(cursor);
		}
	}

	public static class DragDropManager
	{
		public static readonly DependencyProperty AllowDragProperty = DependencyProperty.RegisterAttached("AllowDrag", typeof(bool),
			typeof(DragDropManager), new PropertyMetadata(false));

		public static bool GetAllowDrag(DependencyObject element)
		{
			return (bool)element.GetValue(AllowDragProperty);
		}

		public static void SetAllowDrag(DependencyObject element, bool value)
		{
			element.SetValue(AllowDragProperty, value);
		}

		class DragSource
		{
			public UIElement m_Element;
			public readonly List<EventHandler<DragInitializeEventArgs>> m_Initialize = new List<EventHandler<DragInitializeEventArgs>>();
			public readonly List<EventHandler<DragDropCompletedEventArgs>> m_Completed = new List<EventHandler<DragDropCompletedEventArgs>>();
			public Point m_Start;
			public FrameworkElement m_Pressed;
			public bool m_Dragging;
		}

		static readonly Dictionary<UIElement, DragSource> s_Sources = new Dictionary<UIElement, DragSource>();
		static Popup s_Visual;
		static Point s_VisualOffset;

		static DragSource GetSource(UIElement element)
		{
			DragSource source;
			if (!s_Sources.TryGetValue(element, out source))
			{
				source = new DragSource { m_Element = element };
				s_Sources[element] = source;
				element.AddHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler((s, e) => OnMouseDown(source, e)), true);
				element.AddHandler(UIElement.PreviewMouseMoveEvent, new MouseEventHandler((s, e) => OnMouseMove(source, e)), true);
				element.AddHandler(UIElement.GiveFeedbackEvent, new GiveFeedbackEventHandler((s, e) => MoveVisual()), true);
			}
			return source;
		}

		public static void AddDragInitializeHandler(DependencyObject element, EventHandler<DragInitializeEventArgs> handler)
		{
			AddDragInitializeHandler(element, handler, false);
		}

		public static void AddDragInitializeHandler(DependencyObject element, EventHandler<DragInitializeEventArgs> handler, bool handledEventsToo)
		{
			// The handledEventsToo argument is ignored in this stub, and the handler is kept in
			// the source's own list. In Telerik, the argument is passed on when the handler is
			// registered, so the handler also runs for DragInitialize events that were already
			// marked handled.
			GetSource((UIElement)element).m_Initialize.Add(handler);
		}

		public static void AddDragDropCompletedHandler(DependencyObject element, EventHandler<DragDropCompletedEventArgs> handler)
		{
			GetSource((UIElement)element).m_Completed.Add(handler);
		}

		public static void AddGiveFeedbackHandler(DependencyObject element, GiveFeedbackEventHandler handler)
		{
			((UIElement)element).AddHandler(UIElement.GiveFeedbackEvent, handler);
		}

		public static void AddDragEnterHandler(DependencyObject element, EventHandler<DragEventArgs> handler)
		{
			AddDragEnterHandler(element, handler, false);
		}

		public static void AddDragEnterHandler(DependencyObject element, EventHandler<DragEventArgs> handler, bool handledEventsToo)
		{
			AddTargetHandler(element, System.Windows.DragDrop.DragEnterEvent, handler, handledEventsToo);
		}

		public static void AddDragLeaveHandler(DependencyObject element, EventHandler<DragEventArgs> handler, bool handledEventsToo)
		{
			AddTargetHandler(element, System.Windows.DragDrop.DragLeaveEvent, handler, handledEventsToo);
		}

		public static void AddDragOverHandler(DependencyObject element, EventHandler<DragEventArgs> handler)
		{
			AddDragOverHandler(element, handler, false);
		}

		public static void AddDragOverHandler(DependencyObject element, EventHandler<DragEventArgs> handler, bool handledEventsToo)
		{
			AddTargetHandler(element, System.Windows.DragDrop.DragOverEvent, handler, handledEventsToo);
		}

		public static void AddDropHandler(DependencyObject element, EventHandler<DragEventArgs> handler)
		{
			AddDropHandler(element, handler, false);
		}

		public static void AddDropHandler(DependencyObject element, EventHandler<DragEventArgs> handler, bool handledEventsToo)
		{
			AddTargetHandler(element, System.Windows.DragDrop.DropEvent, handler, handledEventsToo);
		}

		static void AddTargetHandler(DependencyObject element, RoutedEvent wpfEvent, EventHandler<DragEventArgs> handler, bool handledEventsToo)
		{
			UIElement target = (UIElement)element;
			target.AllowDrop = true;
			target.AddHandler(wpfEvent, new DragEventHandler((s, e) => handler(s, new DragEventArgs(e))), handledEventsToo);
		}

		static void OnMouseDown(DragSource source, MouseButtonEventArgs e)
		{
			source.m_Pressed = FindDragElement(source.m_Element, e.OriginalSource as DependencyObject);
			source.m_Start = e.GetPosition(source.m_Element);
		}

		/// <summary>
		/// The element that is dragged: the nearest ancestor of the pressed element (up to the source) marked AllowDrag;
		/// when that is an items control, the item container that was pressed inside it.
		/// </summary>
		static FrameworkElement FindDragElement(UIElement root, DependencyObject pressed)
		{
			DependencyObject current = pressed;
			DependencyObject container = null;
			while (current != null)
			{
				if (current is TreeViewItem || current is ListBoxItem || current is DataGridRow)
				{
					if (container == null)
					{
						container = current;
					}
				}
				if (GetAllowDrag(current))
				{
					return current is ItemsControl && container != null ? container as FrameworkElement : current as FrameworkElement;
				}
				if (current == root)
				{
					break;
				}
				current = current is Visual ? VisualTreeHelper.GetParent(current) : LogicalTreeHelper.GetParent(current);
			}
			// A source without any AllowDrag mark drags its pressed item container (a grid row, list item, tree item).
			return GetAllowDragAnywhere(root) ? null : container as FrameworkElement;
		}

		static bool GetAllowDragAnywhere(UIElement root)
		{
			return root.ReadLocalValue(AllowDragProperty) != DependencyProperty.UnsetValue;
		}

		static void OnMouseMove(DragSource source, MouseEventArgs e)
		{
			if (source.m_Pressed == null || source.m_Dragging || e.LeftButton != MouseButtonState.Pressed)
			{
				return;
			}
			Vector moved = e.GetPosition(source.m_Element) - source.m_Start;
			if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
			{
				return;
			}
			FrameworkElement dragged = source.m_Pressed;
			source.m_Pressed = null;
			Point start = source.m_Element.TranslatePoint(source.m_Start, dragged);
			DragInitializeEventArgs args = new DragInitializeEventArgs(dragged, start);
			foreach (EventHandler<DragInitializeEventArgs> handler in source.m_Initialize)
			{
				handler(source.m_Element, args);
			}
			if (args.Cancel || args.Data == null)
			{
				return;
			}
			source.m_Dragging = true;
			DragDropEffects result = DragDropEffects.None;
			try
			{
				ShowVisual(args.DragVisual, args.DragVisualOffset);
				object data = args.Data is DragPayload ? ((DragPayload)args.Data).m_Data : args.Data;
				result = System.Windows.DragDrop.DoDragDrop(dragged, data, args.AllowedEffects);
			}
			finally
			{
				HideVisual();
				source.m_Dragging = false;
			}
			DragDropCompletedEventArgs completed = new DragDropCompletedEventArgs(dragged, result);
			foreach (EventHandler<DragDropCompletedEventArgs> handler in source.m_Completed)
			{
				handler(source.m_Element, completed);
			}
		}

		static void ShowVisual(object visual, Point offset)
		{
			if (visual == null)
			{
				return;
			}
			UIElement child = visual as UIElement ?? new ContentControl { Content = visual };
			child.IsHitTestVisible = false;
			s_VisualOffset = offset;
			s_Visual = new Popup { Child = child, AllowsTransparency = true, Placement = PlacementMode.AbsolutePoint, IsHitTestVisible = false };
			MoveVisual();
			s_Visual.IsOpen = true;
		}

		static void MoveVisual()
		{
			if (s_Visual == null)
			{
				return;
			}
			POINT p;
			if (GetCursorPos(out p))
			{
				s_Visual.HorizontalOffset = p.X - s_VisualOffset.X;
				s_Visual.VerticalOffset = p.Y - s_VisualOffset.Y;
			}
		}

		static void HideVisual()
		{
			if (s_Visual != null)
			{
				s_Visual.IsOpen = false;
				s_Visual.Child = null;
				s_Visual = null;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		struct POINT
		{
			public int X;
			public int Y;
		}

		[DllImport("user32.dll")]
		static extern bool GetCursorPos(out POINT point);
	}
}
