/*
 * Provides the building blocks for the rows of the scheduler's table view of session actions.
 * SchedulerActionWrapper exposes one action's editable values to WPF bindings and raises change
 * notifications. ActionComparer orders actions by time offset and then by id. WpfNumericUpDown is
 * a number box made from a text box and two repeat buttons. The factory creates labels, panels,
 * sliders, images, text boxes, number boxes and buttons with a shared margin style. The panels
 * take a wrapper as DataContext, so their sliders and number boxes bind by path to the wrapper's
 * properties. An edit passes through the converter into the wrapper, which writes to the action
 * and then notifies the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace ZaldeDex.Scheduler
{
    /// <summary>
    /// Bindable face of one action in the table view: the editors bind Delta, CmdPar2, CmdPar3 and
    /// CmdPar4, which read and write the action (and so its ELLELIX_SRVT_SEQUENCES_ACTIONS row).
    /// Setting Data hands over a new row of the same action and refreshes every editor.
    /// </summary>
    public class SchedulerActionWrapper : INotifyPropertyChanged
    {
        /// <summary>
        /// The wrapper stays tied to this one action. Only the row behind the action is replaced,
        /// through Data.
        /// </summary>
        private readonly DbAssignSchedulerContainer.SchedAction m_Action;

        public SchedulerActionWrapper(DbAssignSchedulerContainer.SchedAction action)
        {
            m_Action = action;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public DataRow Data
        {
            set
            {
                m_Action.Data = value;
                // An empty property name tells WPF that every property changed, so each bound
                // editor re-reads its value from the new row.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
            }
        }

        public TimeSpan Delta
        {
            get { return m_Action.TimeDelta; }
            set { m_Action.TimeDelta = value; Changed("Delta"); }
        }

        public decimal CmdPar2
        {
            get
            {
                // CmdPar2 is read directly from the row, whereas CmdPar3 and CmdPar4 go through
                // the action. A missing, deleted or detached row gives -1; reading a deleted row's
                // current values would throw. A non-decimal value, such as DBNull, also gives -1.
                DataRow row = m_Action.Data;
                if (row == null || row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
                    return decimal.MinusOne;
                return row[SCHAIndices.CmdPar2] is decimal ? (decimal)row[SCHAIndices.CmdPar2] : decimal.MinusOne;
            }
            set
            {
                DataRow row = m_Action.Data;
                // When the row is missing, deleted or detached, nothing is written and no change
                // is raised.
                if (row != null && row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
                {
                    row[SCHAIndices.CmdPar2] = value;
                    Changed("CmdPar2");
                }
            }
        }

        public decimal CmdPar3
        {
            get { return m_Action.CmdPar3; }
            set { m_Action.CmdPar3 = value; Changed("CmdPar3"); }
        }

        public decimal CmdPar4
        {
            get { return m_Action.CmdPar4; }
            set { m_Action.CmdPar4 = value; Changed("CmdPar4"); }
        }

        /// <summary>
        /// Naming a single property refreshes only the bindings to that property.
        /// </summary>
        void Changed(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// Orders the actions of a session by their time offset, then by id (creation order).
    /// </summary>
    public class ActionComparer : IComparer<DbAssignSchedulerContainer.SchedAction>
    {
        public int Compare(DbAssignSchedulerContainer.SchedAction x, DbAssignSchedulerContainer.SchedAction y)
        {
            // Actions are compared by Delta first. On equal Delta, the lower ActionId comes first:
            // two actions at 5 s with ids 12 and 7 sort as 7, then 12.
            int c = x.Delta.CompareTo(y.Delta);
            return c != 0 ? c : x.ActionId.CompareTo(y.ActionId);
        }
    }

    /// <summary>
    /// A number box (text box with up/down buttons) for the table view, in Panel; the value is
    /// bound two-way through the given converter.
    /// </summary>
    public class WpfNumericUpDown
    {
        private readonly TextBox m_Text;

        public WpfNumericUpDown(Style style, IValueConverter converter, string path)
        {
            m_Text = new TextBox();
            m_Text.Width = 50;
            m_Text.VerticalContentAlignment = VerticalAlignment.Center;
            Binding b = new Binding(path);
            b.Converter = converter;
            b.Mode = BindingMode.TwoWay;
            // Typed text reaches the source only when the box loses focus. Step pushes its result
            // to the source itself.
            b.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;
            m_Text.SetBinding(TextBox.TextProperty, b);
            m_Text.PreviewKeyDown += delegate (object sender, KeyEventArgs e)
            {
                // The Up and Down keys step the value just as the buttons do. Marking the key
                // handled keeps the TextBox from also acting on it.
                if (e.Key == Key.Up || e.Key == Key.Down)
                {
                    Step(e.Key == Key.Up ? 1 : -1);
                    e.Handled = true;
                }
            };

            // A RepeatButton keeps raising Click while it is held down, so holding it steps the
            // value repeatedly.
            RepeatButton up = new RepeatButton { Content = "\u25B2", FontSize = 6, Padding = new Thickness(0) };
            RepeatButton down = new RepeatButton { Content = "\u25BC", FontSize = 6, Padding = new Thickness(0) };
            up.Click += delegate { Step(1); };
            down.Click += delegate { Step(-1); };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Vertical, Width = 16 };
            buttons.Children.Add(up);
            buttons.Children.Add(down);

            Panel = new StackPanel { Orientation = Orientation.Horizontal };
            // The factory passes its margin style here, which may be null. When it is null, the
            // panel keeps its default look and, unlike other factory controls, gets no 2-pixel
            // margin.
            if (style != null)
                Panel.Style = style;
            Panel.Children.Add(m_Text);
            Panel.Children.Add(buttons);
        }

        public StackPanel Panel { get; private set; }

        /// <summary>Adds sign x 1 to the shown number (never below 0) and writes it back.</summary>
        void Step(int sign)
        {
            decimal value;
            // The text is parsed with the current culture. Empty or unparsable text counts as 0,
            // so Up gives 1 and Down gives 0. Examples: "2.5" plus Up gives 3.5; "0.4" plus Down
            // gives max(0, -0.6), which is 0.
            if (!decimal.TryParse(m_Text.Text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.CurrentCulture, out value))
                value = 0;
            value = Math.Max(0, value + sign);
            m_Text.Text = value.ToString(System.Globalization.CultureInfo.CurrentCulture);
            // Pushes the new value to the source immediately instead of waiting for LostFocus.
            // There is no binding expression when the box has no binding.
            BindingExpression be = m_Text.GetBindingExpression(TextBox.TextProperty);
            if (be != null)
                be.UpdateSource();
        }
    }

    /// <summary>
    /// Builds the controls of the table view's rows with the view's common margin style.
    /// </summary>
    public class SchedulerActionsTabViewFactory
    {
        /// <summary>
        /// May be null; ApplyStyle then falls back to a plain 2-pixel margin.
        /// </summary>
        private readonly Style m_MarginStyle;

        public SchedulerActionsTabViewFactory(Style marginStyle)
        {
            m_MarginStyle = marginStyle;
        }

        void ApplyStyle(FrameworkElement e)
        {
            // When a style is given, the margin comes from the style; the fallback margin is not
            // added on top.
            if (m_MarginStyle != null)
                e.Style = m_MarginStyle;
            else
                e.Margin = new Thickness(2);
        }

        public Label CreateLabel(string text, bool styled)
        {
            Label l = new Label();
            l.Content = text;
            l.VerticalAlignment = VerticalAlignment.Center;
            // Passing false leaves the label without the margin style or the fallback margin.
            if (styled)
                ApplyStyle(l);
            return l;
        }

        /// <summary>A horizontal panel whose children bind to the given action.</summary>
        public StackPanel CreateStackPanel(SchedulerActionWrapper dataContext)
        {
            StackPanel p = new StackPanel();
            p.Orientation = Orientation.Horizontal;
            p.VerticalAlignment = VerticalAlignment.Center;
            // With a null context, DataContext is not set here, so the panel inherits one from its
            // parent in the visual tree.
            if (dataContext != null)
                p.DataContext = dataContext;
            return p;
        }

        public ComboBox CreateComboBox()
        {
            ComboBox c = new ComboBox();
            c.VerticalAlignment = VerticalAlignment.Center;
            ApplyStyle(c);
            return c;
        }

        /// <summary>A slider from min to max in steps of step, bound two-way to path through converter.</summary>
        public Slider CreateSlider(double min, double max, IValueConverter converter, string path, double step)
        {
            Slider s = new Slider();
            s.Minimum = min;
            s.Maximum = max;
            s.SmallChange = step;
            // Example: min 0, max 100, step 5 snaps to 0, 5, ..., 100. Arrow keys move by 5, while
            // clicking the track or pressing Page Up/Down moves by 50.
            s.LargeChange = step * 10;
            s.TickFrequency = step;
            s.IsSnapToTickEnabled = true;
            s.Width = 150;
            s.VerticalAlignment = VerticalAlignment.Center;
            Binding b = new Binding(path);
            b.Converter = converter;
            b.Mode = BindingMode.TwoWay;
            s.SetBinding(RangeBase.ValueProperty, b);
            ApplyStyle(s);
            return s;
        }

        /// <summary>An image from the owner's resource key, size x size, with a hand cursor when clickable.</summary>
        public Image CreateImage(FrameworkElement owner, string resourceKey, double size, string toolTip, bool clickable)
        {
            Image i = new Image();
            // A missing key, or a resource that is not an ImageSource, leaves Source null. The
            // image still takes up size x size.
            i.Source = owner.TryFindResource(resourceKey) as ImageSource;
            i.Width = size;
            i.Height = size;
            i.VerticalAlignment = VerticalAlignment.Center;
            if (toolTip != null)
                i.ToolTip = toolTip;
            // Only the cursor is set here; no click handler is attached.
            if (clickable)
                i.Cursor = Cursors.Hand;
            ApplyStyle(i);
            return i;
        }

        public TextBox CreateTextBox()
        {
            TextBox t = new TextBox();
            t.VerticalContentAlignment = VerticalAlignment.Center;
            t.MinWidth = 60;
            ApplyStyle(t);
            return t;
        }

        public WpfNumericUpDown CreateNumericUpDown(IValueConverter converter, string path)
        {
            // Hands over the raw margin style, so a null style gives a number box without the
            // fallback margin.
            return new WpfNumericUpDown(m_MarginStyle, converter, path);
        }

        public Button CreateButton(object content)
        {
            Button b = new Button();
            b.Content = content;
            // Left alignment keeps the button at its content width instead of stretching it across
            // the row.
            b.HorizontalAlignment = HorizontalAlignment.Left;
            ApplyStyle(b);
            return b;
        }
    }
}
