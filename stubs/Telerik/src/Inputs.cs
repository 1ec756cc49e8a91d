// Stand-in for the Telerik UI for WPF input controls (RadNumericUpDown, RadDatePicker, RadTimePicker, RadListBox and
// RadRangeBaseValueChangedEventArgs; the library cannot be had here). RadNumericUpDown is a text box with up/down
// buttons that keeps a nullable value within Minimum..Maximum; the pickers edit a nullable DateTime (date part /
// time-of-day part) on the WPF DatePicker and a text box.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
	public class RadRangeBaseValueChangedEventArgs : RadRoutedEventArgs
	{
		public RadRangeBaseValueChangedEventArgs(RoutedEvent routedEvent, object source, double? oldValue, double? newValue)
			: base(routedEvent, source)
		{
			OldValue = oldValue;
			NewValue = newValue;
		}

		public double? OldValue { get; private set; }
		public double? NewValue { get; private set; }
	}

	public class RadNumericUpDown : Control
	{
		public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
			typeof(EventHandler<RadRangeBaseValueChangedEventArgs>), typeof(RadNumericUpDown));
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double?), typeof(RadNumericUpDown),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));
		public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(RadNumericUpDown),
			new PropertyMetadata(0.0, (d, e) => d.CoerceValue(ValueProperty)));
		public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(RadNumericUpDown),
			new PropertyMetadata(100.0, (d, e) => d.CoerceValue(ValueProperty)));
		public static readonly DependencyProperty SmallChangeProperty = DependencyProperty.Register("SmallChange", typeof(double), typeof(RadNumericUpDown),
			new PropertyMetadata(1.0));
		public static readonly DependencyProperty NumberDecimalDigitsProperty = DependencyProperty.Register("NumberDecimalDigits", typeof(int),
			typeof(RadNumericUpDown), new PropertyMetadata(-1, (d, e) => ((RadNumericUpDown)d).ShowValue()));
		public static readonly DependencyProperty IsIntegerProperty = DependencyProperty.Register("IsInteger", typeof(bool), typeof(RadNumericUpDown),
			new PropertyMetadata(false, (d, e) => { d.CoerceValue(ValueProperty); ((RadNumericUpDown)d).ShowValue(); }));

		readonly TextBox m_Text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
		NumberFormatInfo m_Format;

		public RadNumericUpDown()
		{
			Grid grid = new Grid();
			grid.ColumnDefinitions.Add(new ColumnDefinition());
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition());
			grid.RowDefinitions.Add(new RowDefinition());
			Grid.SetRowSpan(m_Text, 2);
			grid.Children.Add(m_Text);
			RepeatButton up = new RepeatButton { Content = "\u25B4", FontSize = 8, Padding = new Thickness(2, 0, 2, 0) };
			RepeatButton down = new RepeatButton { Content = "\u25BE", FontSize = 8, Padding = new Thickness(2, 0, 2, 0) };
			Grid.SetColumn(up, 1);
			Grid.SetColumn(down, 1);
			Grid.SetRow(down, 1);
			up.Click += (s, e) => Step(1);
			down.Click += (s, e) => Step(-1);
			grid.Children.Add(up);
			grid.Children.Add(down);
			AddVisualChild(grid);
			m_Root = grid;
			m_Text.LostKeyboardFocus += (s, e) => ReadText();
			m_Text.KeyDown += (s, e) =>
			{
				if (e.Key == Key.Enter) ReadText();
				else if (e.Key == Key.Up) Step(1);
				else if (e.Key == Key.Down) Step(-1);
			};
			ShowValue();
		}

		readonly Grid m_Root;

		protected override int VisualChildrenCount { get { return 1; } }

		protected override Visual GetVisualChild(int index) { return m_Root; }

		protected override Size MeasureOverride(Size constraint)
		{
			m_Root.Measure(constraint);
			return m_Root.DesiredSize;
		}

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			m_Root.Arrange(new Rect(arrangeBounds));
			return arrangeBounds;
		}

		public event EventHandler<RadRangeBaseValueChangedEventArgs> ValueChanged { add { AddHandler(ValueChangedEvent, value); } remove { RemoveHandler(ValueChangedEvent, value); } }

		public double? Value
		{
			get { return (double?)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public double Minimum
		{
			get { return (double)GetValue(MinimumProperty); }
			set { SetValue(MinimumProperty, value); }
		}

		public double Maximum
		{
			get { return (double)GetValue(MaximumProperty); }
			set { SetValue(MaximumProperty, value); }
		}

		public double SmallChange
		{
			get { return (double)GetValue(SmallChangeProperty); }
			set { SetValue(SmallChangeProperty, value); }
		}

		/// <summary>Decimal places shown (-1: those of NumberFormatInfo).</summary>
		public int NumberDecimalDigits
		{
			get { return (int)GetValue(NumberDecimalDigitsProperty); }
			set { SetValue(NumberDecimalDigitsProperty, value); }
		}

		/// <summary>Whole numbers only.</summary>
		public bool IsInteger
		{
			get { return (bool)GetValue(IsIntegerProperty); }
			set { SetValue(IsIntegerProperty, value); }
		}

		/// <summary>Number format of the text (default: the current culture's).</summary>
		public NumberFormatInfo NumberFormatInfo
		{
			get { return m_Format ?? CultureInfo.CurrentCulture.NumberFormat; }
			set { m_Format = value; ShowValue(); }
		}

		static object CoerceValue(DependencyObject d, object value)
		{
			RadNumericUpDown control = (RadNumericUpDown)d;
			double? v = (double?)value;
			if (!v.HasValue)
			{
				return null;
			}
			double result = Math.Max(control.Minimum, Math.Min(control.Maximum, v.Value));
			if (control.IsInteger)
			{
				result = Math.Round(result);
			}
			return result;
		}

		static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			RadNumericUpDown control = (RadNumericUpDown)d;
			control.ShowValue();
			control.RaiseEvent(new RadRangeBaseValueChangedEventArgs(ValueChangedEvent, control, (double?)e.OldValue, (double?)e.NewValue));
		}

		void Step(int direction)
		{
			Value = (Value ?? Minimum) + direction * SmallChange;
		}

		void ReadText()
		{
			double value;
			if (string.IsNullOrWhiteSpace(m_Text.Text))
			{
				Value = null;
			}
			else if (double.TryParse(m_Text.Text, NumberStyles.Number, NumberFormatInfo, out value))
			{
				Value = value;
			}
			ShowValue();
		}

		void ShowValue()
		{
			if (m_Text == null)
			{
				return;
			}
			double? value = Value;
			int digits = IsInteger ? 0 : NumberDecimalDigits;
			m_Text.Text = !value.HasValue ? "" : digits >= 0 ? value.Value.ToString("N" + digits, NumberFormatInfo) : value.Value.ToString(NumberFormatInfo);
		}
	}

	/// <summary>Date picker editing the date part of SelectedValue (the time of day is kept).</summary>
	public class RadDatePicker : DatePicker
	{
		public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register("SelectedValue", typeof(DateTime?), typeof(RadDatePicker),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
				(d, e) => ((RadDatePicker)d).SelectedDate = ((DateTime?)e.NewValue).HasValue ? ((DateTime?)e.NewValue).Value.Date : (DateTime?)null));

		public RadDatePicker()
		{
			SelectedDateChanged += (s, e) =>
			{
				DateTime? old = SelectedValue;
				DateTime? date = SelectedDate;
				DateTime? value = date.HasValue ? date.Value.Date + (old.HasValue ? old.Value.TimeOfDay : TimeSpan.Zero) : (DateTime?)null;
				if (value != old)
				{
					SelectedValue = value;
				}
			};
		}

		public DateTime? SelectedValue
		{
			get { return (DateTime?)GetValue(SelectedValueProperty); }
			set { SetValue(SelectedValueProperty, value); }
		}
	}

	/// <summary>Time box editing the time of day of SelectedValue (the date is kept; today when none).</summary>
	public class RadTimePicker : Control
	{
		public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register("SelectedValue", typeof(DateTime?), typeof(RadTimePicker),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((RadTimePicker)d).ShowValue()));

		/// <summary>
		/// This picker is only a text box. A time is typed and read on Enter or when focus leaves.
		/// Unlike Telerik's RadTimePicker, there is no drop-down list of times to pick from.
		/// </summary>
		readonly TextBox m_Text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };

		public RadTimePicker()
		{
			AddVisualChild(m_Text);
			m_Text.LostKeyboardFocus += (s, e) => ReadText();
			m_Text.KeyDown += (s, e) => { if (e.Key == Key.Enter) ReadText(); };
		}

		protected override int VisualChildrenCount { get { return 1; } }

		protected override Visual GetVisualChild(int index) { return m_Text; }

		protected override Size MeasureOverride(Size constraint)
		{
			m_Text.Measure(constraint);
			return m_Text.DesiredSize;
		}

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			m_Text.Arrange(new Rect(arrangeBounds));
			return arrangeBounds;
		}

		public DateTime? SelectedValue
		{
			get { return (DateTime?)GetValue(SelectedValueProperty); }
			set { SetValue(SelectedValueProperty, value); }
		}

		void ReadText()
		{
			DateTime time;
			if (string.IsNullOrWhiteSpace(m_Text.Text))
			{
				SelectedValue = null;
			}
			else if (DateTime.TryParse(m_Text.Text, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out time))
			{
				DateTime day = SelectedValue.HasValue ? SelectedValue.Value.Date : DateTime.Today;
				SelectedValue = day + time.TimeOfDay;
			}
			ShowValue();
		}

		void ShowValue()
		{
			m_Text.Text = SelectedValue.HasValue ? SelectedValue.Value.ToString("t", CultureInfo.CurrentCulture) : "";
		}
	}

	/// <summary>
	/// With an empty body this behaves as the plain WPF ListBox. It has none of the drag-and-drop
	/// support that Telerik's RadListBox adds.
	/// </summary>
	public class RadListBox : ListBox
	{
	}
}
