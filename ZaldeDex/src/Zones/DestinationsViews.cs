using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CommonUtils;
using Wrapper;

namespace ZaldeDex.Zones
{
	/// <summary>
	/// Right-hand properties pane of the zones screen: shows the view for what DestinationsControl has selected
	/// (its "DestinationProperties" parameter): the speakers' properties, the web stream's properties, or the
	/// "nothing to edit" view for an empty or mixed selection.
	/// </summary>
	public class DestinationsPropertiesVariableControl : DbWpfVariableView
	{
		public override void Init()
		{
			base.Init();
			AddView(DestinationsPropertiesType.Speakers, typeof(MultiSpeakerProperties));
			AddView(DestinationsPropertiesType.Http, typeof(HttpProperties));
			SetDefaultView(typeof(NoDestinationPropertiesControl));
			AddProvidedParFromParent(DestinationsControl.SpeakersParameter, DestinationsControl.SpeakerIdParameter, DestinationsControl.CommonIdParameter,
				DestinationsControl.HttpIdParameter, DestinationsControl.SelectedDestinationsParameter);
			SetVariablePar(DestinationsControl.VariableParameter);
		}
	}

	/// <summary>
	/// Keeps the information controls of the open screens (e.g. the destination counts), each created for its data.
	/// </summary>
	public class InformationController
	{
		private static readonly InformationController s_instance = new InformationController();
		private readonly List<FrameworkElement> m_controls = new List<FrameworkElement>();

		public static InformationController Instance
		{
			get { return s_instance; }
		}

		/// <summary>The information controls created so far.</summary>
		public IList<FrameworkElement> Controls
		{
			get { return m_controls.AsReadOnly(); }
		}

		/// <summary>Creates a control of the given type showing the given data.</summary>
		public FrameworkElement InitializeControl(Type controlType, object data)
		{
			FrameworkElement control = (FrameworkElement)Activator.CreateInstance(controlType);
			control.DataContext = data;
			m_controls.Add(control);
			return control;
		}

		public void ClearControls()
		{
			foreach (FrameworkElement control in m_controls)
			{
				control.DataContext = null;
			}
			m_controls.Clear();
		}
	}

	/// <summary>Shows the destination counts (DestinationsInformation: total, filtered, selected).</summary>
	public class DestinationsInformationUserControl : UserControl
	{
		public DestinationsInformationUserControl()
		{
			StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
			panel.Children.Add(Part("DESTINATIONS_INFO_TOTAL", "Total"));
			panel.Children.Add(Part("DESTINATIONS_INFO_FILTERED", "Filtered"));
			panel.Children.Add(Part("DESTINATIONS_INFO_SELECTED", "Selected"));
			Content = panel;
		}

		private static TextBlock Part(string textKey, string property)
		{
			TextBlock text = new TextBlock { Margin = new Thickness(0, 0, 12, 0) };
			text.SetBinding(TextBlock.TextProperty, new Binding(property) { StringFormat = National.GetText(textKey) + " {0}" });
			return text;
		}
	}

	/// <summary>Gives the Telerik controls the application's texts (keys TELERIK_&lt;key&gt; in Lang.ini).</summary>
	public class TelerikLocalizationManager : Telerik.Windows.Controls.LocalizationManager
	{
		public override string GetStringOverride(string key)
		{
			string textKey = "TELERIK_" + key;
			return National.TextExists(textKey) ? National.GetText(textKey) : null;
		}
	}

	/// <summary>Attached properties used in the XAML of the zone views.</summary>
	public static class AttachedProperties
	{
		/// <summary>The speaker property (MultiSpeakerPropertiesData.SpeakerPropertyFlags) a check box stands for.</summary>
		public static readonly DependencyProperty SpeakerPropertyFlagsProperty = DependencyProperty.RegisterAttached("SpeakerPropertyFlags",
			typeof(MultiSpeakerPropertiesData.SpeakerPropertyFlags), typeof(AttachedProperties), new PropertyMetadata(default(MultiSpeakerPropertiesData.SpeakerPropertyFlags)));

		public static MultiSpeakerPropertiesData.SpeakerPropertyFlags GetSpeakerPropertyFlags(DependencyObject element)
		{
			return (MultiSpeakerPropertiesData.SpeakerPropertyFlags)element.GetValue(SpeakerPropertyFlagsProperty);
		}

		public static void SetSpeakerPropertyFlags(DependencyObject element, MultiSpeakerPropertiesData.SpeakerPropertyFlags value)
		{
			element.SetValue(SpeakerPropertyFlagsProperty, value);
		}
	}

	/// <summary>
	/// Converter of the rename box of the (older) zone tree: a new name that IsValid refuses is replaced by the
	/// original one (GetOriginal).
	/// </summary>
	public class RadTreeViewRenameConverter : System.Windows.Data.IValueConverter
	{
		public static Func<string, bool> IsValid { get; set; }
		public static Func<string> GetOriginal { get; set; }

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string name = value as string;
			if (IsValid != null && !IsValid(name))
			{
				return GetOriginal != null ? GetOriginal() : DependencyProperty.UnsetValue;
			}
			return name;
		}
	}

	/// <summary>Column choice dialog of the destinations grid: which columns show, in which order.</summary>
	public class DestinationsSettings : System.Windows.Forms.Form
	{
		private readonly System.Windows.Forms.CheckedListBox m_columns = new System.Windows.Forms.CheckedListBox();
		private readonly List<string> m_names = new List<string>();

		public DestinationsSettings()
		{
			Text = National.GetText("ZONES_DESTINATIONS_SETTINGS");
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ClientSize = new System.Drawing.Size(300, 330);
			m_columns.SetBounds(8, 8, 220, 280);
			m_columns.CheckOnClick = true;
			System.Windows.Forms.Button up = new System.Windows.Forms.Button { Text = "\u25B2", Bounds = new System.Drawing.Rectangle(236, 8, 56, 26) };
			System.Windows.Forms.Button down = new System.Windows.Forms.Button { Text = "\u25BC", Bounds = new System.Drawing.Rectangle(236, 40, 56, 26) };
			System.Windows.Forms.Button ok = new System.Windows.Forms.Button { Text = National.GetText("COMMON_OK"), DialogResult = System.Windows.Forms.DialogResult.OK, Bounds = new System.Drawing.Rectangle(136, 296, 75, 26) };
			System.Windows.Forms.Button cancel = new System.Windows.Forms.Button { Text = National.GetText("COMMON_CANCEL"), DialogResult = System.Windows.Forms.DialogResult.Cancel, Bounds = new System.Drawing.Rectangle(217, 296, 75, 26) };
			up.Click += (s, e) => Move(-1);
			down.Click += (s, e) => Move(1);
			Controls.AddRange(new System.Windows.Forms.Control[] { m_columns, up, down, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public void AddColumnSetting(string name, string header, bool isVisible)
		{
			m_names.Add(name);
			m_columns.Items.Add(header ?? name, isVisible);
		}

		private void Move(int step)
		{
			int index = m_columns.SelectedIndex;
			int target = index + step;
			if (index < 0 || target < 0 || target >= m_columns.Items.Count)
			{
				return;
			}
			object item = m_columns.Items[index];
			bool isChecked = m_columns.GetItemChecked(index);
			string name = m_names[index];
			m_columns.Items.RemoveAt(index);
			m_names.RemoveAt(index);
			m_columns.Items.Insert(target, item);
			m_names.Insert(target, name);
			m_columns.SetItemChecked(target, isChecked);
			m_columns.SelectedIndex = target;
		}

		/// <summary>The columns in the chosen order (Index = position) with their visibility.</summary>
		public List<DestinationConfiguration> GetSettings()
		{
			List<DestinationConfiguration> settings = new List<DestinationConfiguration>();
			for (int i = 0; i < m_names.Count; i++)
			{
				settings.Add(new DestinationConfiguration { Name = m_names[i], Index = i, IsVisible = m_columns.GetItemChecked(i) });
			}
			return settings;
		}
	}
}
