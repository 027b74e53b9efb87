// Stand-in for Panuon.UI.Silver's ButtonHelper and CheckBoxHelper (the library is not served):
// attached properties holding the look the code asks for; the stand-in applies the hover brush,
// corner radius and checked background/content itself.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Panuon.UI.Silver
{
    public enum ClickStyle
    {
        None,
        Sink,
    }

    public enum ButtonStyle
    {
        Standard,
        Hollow,
    }

    public enum CheckBoxStyle
    {
        Standard,
        Switch2,
    }

    public static class ButtonHelper
    {
        public static readonly DependencyProperty ClickStyleProperty = DependencyProperty.RegisterAttached("ClickStyle", typeof(ClickStyle), typeof(ButtonHelper));
        public static readonly DependencyProperty ButtonStyleProperty = DependencyProperty.RegisterAttached("ButtonStyle", typeof(ButtonStyle), typeof(ButtonHelper));
        public static readonly DependencyProperty HoverBrushProperty = DependencyProperty.RegisterAttached("HoverBrush", typeof(Brush), typeof(ButtonHelper), new PropertyMetadata(null, OnHoverBrushChanged));
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(ButtonHelper), new PropertyMetadata(default(CornerRadius), OnCornerRadiusChanged));

        public static void SetClickStyle(DependencyObject element, ClickStyle value) => element.SetValue(ClickStyleProperty, value);
        public static void SetButtonStyle(DependencyObject element, ButtonStyle value) => element.SetValue(ButtonStyleProperty, value);
        public static void SetHoverBrush(DependencyObject element, Brush value) => element.SetValue(HoverBrushProperty, value);
        public static void SetCornerRadius(DependencyObject element, CornerRadius value) => element.SetValue(CornerRadiusProperty, value);

        private static void OnHoverBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Control control)
            {
                Brush normal = null;
                control.MouseEnter += (s, a) => { normal = control.Background; control.Background = (Brush)control.GetValue(HoverBrushProperty); };
                control.MouseLeave += (s, a) => control.Background = normal;
            }
        }

        private static void OnCornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement element)
                element.Loaded += (s, a) =>
                {
                    if (VisualTreeHelper.GetChildrenCount(element) > 0 && VisualTreeHelper.GetChild(element, 0) is Border border)
                        border.CornerRadius = (CornerRadius)e.NewValue;
                };
        }
    }

    public static class CheckBoxHelper
    {
        public static readonly DependencyProperty BoxHeightProperty = DependencyProperty.RegisterAttached("BoxHeight", typeof(double), typeof(CheckBoxHelper));
        public static readonly DependencyProperty BoxWidthProperty = DependencyProperty.RegisterAttached("BoxWidth", typeof(double), typeof(CheckBoxHelper));
        public static readonly DependencyProperty CheckBoxStyleProperty = DependencyProperty.RegisterAttached("CheckBoxStyle", typeof(CheckBoxStyle), typeof(CheckBoxHelper));
        public static readonly DependencyProperty CheckedBackgroundProperty = DependencyProperty.RegisterAttached("CheckedBackground", typeof(Brush), typeof(CheckBoxHelper), new PropertyMetadata(null, OnCheckedLookChanged));
        public static readonly DependencyProperty CheckedContentProperty = DependencyProperty.RegisterAttached("CheckedContent", typeof(object), typeof(CheckBoxHelper), new PropertyMetadata(null, OnCheckedLookChanged));

        public static void SetBoxHeight(DependencyObject element, double value) => element.SetValue(BoxHeightProperty, value);
        public static void SetBoxWidth(DependencyObject element, double value) => element.SetValue(BoxWidthProperty, value);
        public static void SetCheckBoxStyle(DependencyObject element, CheckBoxStyle value) => element.SetValue(CheckBoxStyleProperty, value);
        public static void SetCheckedBackground(DependencyObject element, Brush value) => element.SetValue(CheckedBackgroundProperty, value);
        public static void SetCheckedContent(DependencyObject element, object value) => element.SetValue(CheckedContentProperty, value);

        private static readonly DependencyProperty UncheckedLookProperty = DependencyProperty.RegisterAttached("UncheckedLook", typeof(object[]), typeof(CheckBoxHelper));

        // Swaps background and content while the box is checked, and back when it is not.
        private static void OnCheckedLookChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ToggleButton box) || box.GetValue(UncheckedLookProperty) != null)
                return;
            box.SetValue(UncheckedLookProperty, new object[0]);
            void Apply()
            {
                var look = (object[])box.GetValue(UncheckedLookProperty);
                if (box.IsChecked == true)
                {
                    if (look.Length == 0)
                        box.SetValue(UncheckedLookProperty, new[] { box.Background, box.Content });
                    box.Background = (Brush)box.GetValue(CheckedBackgroundProperty) ?? box.Background;
                    box.Content = box.GetValue(CheckedContentProperty) ?? box.Content;
                }
                else if (look.Length == 2)
                {
                    box.Background = (Brush)look[0];
                    box.Content = look[1];
                    box.SetValue(UncheckedLookProperty, new object[0]);
                }
            }
            box.Checked += (s, a) => Apply();
            box.Unchecked += (s, a) => Apply();
        }
    }
}
