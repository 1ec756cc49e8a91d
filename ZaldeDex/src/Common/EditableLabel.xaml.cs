/*
 * Control that swaps a label for a text box. Releasing the left mouse button on the label shows
 * the box and focuses it. Return or losing focus copies the box's text into the label, and Escape
 * undoes edits back to the text captured when editing began. Pressing the button records the
 * focused element, so leaving edit mode can return focus there.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZaldeDex.Common
{
	public partial class EditableLabel : UserControl
	{
		/// <summary>
		/// Text defaults to empty and TextBoxWidth below defaults to 100; both bind two-way unless
		/// a binding says otherwise.
		/// </summary>
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), 
            typeof(EditableLabel), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty TextBoxWidthProperty = DependencyProperty.Register("TextBoxWidth", typeof(double),
			typeof(EditableLabel), new FrameworkPropertyMetadata((Double)100, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
		}

	    public double TextBoxWidth
		{
	        get { return (double)GetValue(TextBoxWidthProperty); }
            set { SetValue(TextBoxWidthProperty, value); }
		}

        public EditableLabel()
        {
            InitializeComponent();
        }
        private void lblText_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void txtText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                lblText.Content = txtText.Text;
                Edit(false);
            }
            if (e.Key == Key.Escape)
            {
                // Each pass undoes one edit. When the undo stack is exhausted, the text is
                // assigned directly, which ends the loop.
                while (txtText.Text != m_initialText)
                {
                    if (!txtText.Undo())
                    {
                        txtText.Text = m_initialText;
                    }
                }

                Edit(false);
            }
        }

        public void Edit()
        {
            Edit(true);
            // Entry point for code. LastFocusedElement is not updated here, so leaving edit mode
            // restores whatever the last mouse press recorded.
            txtText.Focus();
        }

        private void Edit(bool edit)
        {
            txtText.Visibility = edit ? Visibility.Visible : Visibility.Collapsed;
            lblText.Visibility = edit ? Visibility.Collapsed : Visibility.Visible;
            if (edit)
            {
                m_initialText = txtText.Text;
            }
            else
            {
                if (LastFocusedElement != null)
                {
                    LastFocusedElement.Focus();
                }
            }
        }

       

        private string m_initialText = string.Empty;

        private void txtText_LostFocus(object sender, RoutedEventArgs e)
        {
            Edit(false);
            lblText.Content = txtText.Text;
            
        }

        private void lblText_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Edit(true);
            txtText.Focus();
        }

        public IInputElement LastFocusedElement { get; set; }

        private void lblText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Runs before the button-up handler focuses the text box, so the element that had
            // focus before editing is what gets recorded.
            LastFocusedElement = Keyboard.FocusedElement;
        }
    }
}
