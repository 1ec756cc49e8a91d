// Stand-in for the Extended WPF Toolkit's IntegerUpDown (third-party, cannot be had here).
// Its only caller (ZaldeDex Common/EventDateTimeSelectorControl.xaml) places three of them in a Grid; the
// control is a text box holding a whole number with up/down buttons (and the Up/Down keys) that step it.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Microsoft.Windows.Controls
{
	public class IntegerUpDown : UserControl
	{
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int?), typeof(IntegerUpDown),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

		readonly TextBox m_Text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };

		public IntegerUpDown()
		{
			RepeatButton up = new RepeatButton { Content = "\u25B2", FontSize = 6, Padding = new Thickness(0) };
			RepeatButton down = new RepeatButton { Content = "\u25BC", FontSize = 6, Padding = new Thickness(0) };
			up.Click += delegate { Step(1); };
			down.Click += delegate { Step(-1); };

			Grid buttons = new Grid { Width = 16 };
			buttons.RowDefinitions.Add(new RowDefinition());
			buttons.RowDefinitions.Add(new RowDefinition());
			Grid.SetRow(down, 1);
			buttons.Children.Add(up);
			buttons.Children.Add(down);

			DockPanel panel = new DockPanel();
			DockPanel.SetDock(buttons, Dock.Right);
			panel.Children.Add(buttons);
			panel.Children.Add(m_Text);
			Content = panel;

			m_Text.LostFocus += delegate { ReadText(); };
			m_Text.PreviewKeyDown += Text_PreviewKeyDown;
		}

		public int? Value
		{
			get { return (int?)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		/// <summary>
		/// Plain properties in this stub, unlike the toolkit, where Minimum, Maximum and Increment
		/// are dependency properties: here they cannot be bound or styled, and changing Minimum or
		/// Maximum does not coerce a Value already set again.
		/// </summary>
		public int Minimum { get; set; } = int.MinValue;
		public int Maximum { get; set; } = int.MaxValue;
		public int Increment { get; set; } = 1;

		public event RoutedPropertyChangedEventHandler<object> ValueChanged;

		void Step(int sign)
		{
			long v = (long)(Value ?? 0) + sign * (long)Increment;
			Value = (int)Math.Max(Minimum, Math.Min(Maximum, v));
		}

		void ReadText()
		{
			int v;
			if (string.IsNullOrWhiteSpace(m_Text.Text))
				Value = null;
			else if (int.TryParse(m_Text.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out v))
				Value = v;
			else
				m_Text.Text = Value.HasValue ? Value.Value.ToString(CultureInfo.CurrentCulture) : "";
		}

		void Text_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Up || e.Key == Key.Down)
			{
				ReadText();
				Step(e.Key == Key.Up ? 1 : -1);
				e.Handled = true;
			}
			else if (e.Key == Key.Enter)
			{
				ReadText();
			}
		}

		static object CoerceValue(DependencyObject d, object value)
		{
			IntegerUpDown c = (IntegerUpDown)d;
			int? v = (int?)value;
			if (!v.HasValue)
				return null;
			return Math.Max(c.Minimum, Math.Min(c.Maximum, v.Value));
		}

		static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			IntegerUpDown c = (IntegerUpDown)d;
			int? v = (int?)e.NewValue;
			c.m_Text.Text = v.HasValue ? v.Value.ToString(CultureInfo.CurrentCulture) : "";
			c.ValueChanged?.Invoke(c, new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue));
		}
	}
}

namespace WPFToolkit.Extended.Controls
{
	// The toolkit's controls namespace is imported by a caller that uses none of its types; this keeps the import valid.
	internal static class NamespaceMarker { }
}
