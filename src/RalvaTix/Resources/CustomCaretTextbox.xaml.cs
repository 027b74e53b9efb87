/*
 * A user control that draws its own caret element over an inner text box. Every selection change
 * moves that element to the screen position of the character at the caret index, and the element
 * is hidden while the text box has lost focus and shown again when it regains it.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalvaTix.Resources
{
    public partial class CustomCaretTextBox : UserControl
    {
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            // The value goes into the dependency property and is also copied into the inner text
            // box, so setting Text in code changes what is displayed.
            set {
                SetValue(TextProperty, value);
                CustomTextBox.Text = value;
            }
        }

        // Using a DependencyProperty as the backing store for Text.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.RegisterAttached("Text", typeof(string), typeof(CustomCaretTextBox));

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            
        }

        public CustomCaretTextBox()
        {
            InitializeComponent();
            // SelectionChanged also fires when the caret moves with nothing selected, so arrow
            // keys and clicks reposition the drawn caret.
            CustomTextBox.SelectionChanged += (sender, e) => { MoveCustomCaret(); };
            CustomTextBox.LostFocus += (sender, e) => { Caret.Visibility = Visibility.Collapsed; };
            CustomTextBox.GotFocus += (sender, e) => { Caret.Visibility = Visibility.Visible; };
        }

        void MoveCustomCaret()
        {
            Point Position = CustomTextBox.GetRectFromCharacterIndex(CustomTextBox.CaretIndex).Location;
            // An infinite coordinate, as carried by an empty Rect, is skipped on that axis only,
            // leaving the caret where it last was on that axis.
            if (!double.IsInfinity(Position.X))
                Canvas.SetLeft(Caret, Position.X);
            if (!double.IsInfinity(Position.Y))
                Canvas.SetTop(Caret, Position.Y);
        }
    }
}
