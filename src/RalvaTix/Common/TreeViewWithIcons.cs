/*
 * Gives a tree view item a header made of a small icon followed by text. The constructor builds
 * the horizontal panel once, and the Icon and HeaderText properties then write directly into its
 * image and text block.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalvaTix.Common
{
    public class TreeViewWithIcons : TreeViewItem
    {
        private ImageSource iconSource;

        private TextBlock textBlock;
        private Image icon;

        public TreeViewWithIcons()
        {
            StackPanel stackPanel = new StackPanel();
            stackPanel.Orientation = Orientation.Horizontal;
            this.Header = stackPanel;

            icon = new Image();
            icon.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            // The icon is fixed at 10 by 10 with a 4-unit gap before the text.
            icon.Height = 10;
            icon.Width = 10;
            icon.Margin = new Thickness(0, 0, 4, 0);
            // iconSource is still null here, so the image stays empty until Icon is set.
            icon.Source = iconSource;
            stackPanel.Children.Add( icon );

            this.textBlock = new TextBlock();
            textBlock.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            stackPanel.Children.Add( textBlock );
        }
        public ImageSource Icon
        {
            get
            {
                return this.iconSource;
            }
            set
            {
                this.iconSource = value;
                // Stores the source and shows it at once, so later selection changes re-apply the
                // same image.
                this.icon.Source = iconSource;
            }
        }
        protected override void OnUnselected(System.Windows.RoutedEventArgs args)
        {
            base.OnUnselected(args);
            // Selection changes re-apply the stored source in both OnSelected and OnUnselected.
            this.icon.Source = this.iconSource;
        }
        protected override void OnSelected(System.Windows.RoutedEventArgs args)
        {
            base.OnSelected(args);
            this.icon.Source = this.iconSource;
        }
        public string HeaderText
        {
            get
            {
                return this.textBlock.Text;
            }
            set
            {
                this.textBlock.Text = value;
            }
        }
    }
}
