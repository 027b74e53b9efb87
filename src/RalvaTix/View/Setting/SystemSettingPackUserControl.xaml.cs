/*
 * Builds a group of setting rows from a SystemSettingPack. Assigning SystemSettingPacks fires
 * OnValueChanged, which makes the pack the DataContext and replaces the contents of Stacks with
 * one SingleSystemSettingUserControl for each entry in Configs. When HasRead or HasWrite is set,
 * it also adds pack-level Read and Write buttons to Grids. Each child row gets its config through
 * its own SingleSystemConfig property, and assigning that property is what builds the row.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RalvaTix.Model;
using RalvaTix.Model.Setting;

namespace RalvaTix.View.Setting
{
    /// <summary>
    /// SystemSettingPackUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSettingPackUserControl : UserControl
    {
        public SystemSettingPackUserControl()
        {
            InitializeComponent();
        }

        //----------------------------------------------------- DependencyProperty
        #region
        /// <summary>
        /// SystemSettingPacks  SystemSettingPack绑定属性
        /// </summary>
        public static readonly DependencyProperty SystemConfigArrayProperty = DependencyProperty.RegisterAttached(
            "SystemSettingPacks",
            typeof(SystemSettingPack),
            typeof(SystemSettingPackUserControl),
            new PropertyMetadata(new SystemSettingPack(new BMS()), new PropertyChangedCallback(OnValueChanged)));
        public SystemSettingPack SystemSettingPacks
        {
            get
            {
                return (SystemSettingPack)GetValue(SystemConfigArrayProperty);
            }
            set
            {
                SetValue(SystemConfigArrayProperty, value);
            }
        }
        /// <summary>
        /// e.NewValue is cast directly, so a null pack throws when teninfo.Configs is read.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SystemSettingPack teninfo = (SystemSettingPack)e.NewValue;
            SystemSettingPackUserControl pe = (SystemSettingPackUserControl)d;

            pe.DataContext = teninfo;
            // Clearing first means that assigning a new pack rebuilds the rows rather than
            // appending them after the old ones.
            pe.Stacks.Children.Clear();
            foreach (SystemConfig item in teninfo.Configs)
            {
                SingleSystemSettingUserControl singleSystem2 = new SingleSystemSettingUserControl();
                // Assigning this fires the child's callback, which builds the row and sets the
                // child's DataContext to item. The row's bindings therefore resolve against its
                // config instead of inheriting this pack.
                singleSystem2.SingleSystemConfig = item;
                pe.Stacks.Children.Add(singleSystem2);
            }

            // Read goes into column 0 and Write into column 3 of Grids; both bind Command against
            // the pack through the DataContext set above.
            if (teninfo.HasRead)
            {
                Button maskedTextBox7 = new Button();
                maskedTextBox7.VerticalAlignment = VerticalAlignment.Center;
                maskedTextBox7.HorizontalAlignment = HorizontalAlignment.Center;
                maskedTextBox7.Content = Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_Read");
                maskedTextBox7.Margin = new Thickness(2, 2, 2, 2);
                maskedTextBox7.Width = 100;
                maskedTextBox7.FontSize = 14;
                maskedTextBox7.SetValue(Grid.ColumnProperty, 0);
                           

                Panuon.UI.Silver.ButtonHelper.SetClickStyle(maskedTextBox7, Panuon.UI.Silver.ClickStyle.Sink);
                Panuon.UI.Silver.ButtonHelper.SetButtonStyle(maskedTextBox7, Panuon.UI.Silver.ButtonStyle.Hollow);
                Panuon.UI.Silver.ButtonHelper.SetCornerRadius(maskedTextBox7, new CornerRadius(5, 5, 5, 5));
                maskedTextBox7.BorderBrush = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FFB7B7B7"));
                maskedTextBox7.Foreground = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FF3F3F3F"));
                Panuon.UI.Silver.ButtonHelper.SetHoverBrush(maskedTextBox7, (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FF0081CD")));
                maskedTextBox7.Background = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FFE2E2E2"));
                maskedTextBox7.Height = 25;
                // Uses the path-string overload. This Read button has no IsEnabled binding, while
                // Write below is gated by role through OperatorRoleCvt.
                maskedTextBox7.SetBinding(Button.CommandProperty, "Read");
                pe.Grids.Children.Add(maskedTextBox7);
            }
            if (teninfo.HasWrite)
            {
                Button maskedTextBox7 = new Button();
                maskedTextBox7.VerticalAlignment = VerticalAlignment.Center;
                maskedTextBox7.HorizontalAlignment = HorizontalAlignment.Center;
                maskedTextBox7.Content = Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_Write");
                maskedTextBox7.Margin = new Thickness(2, 2, 2, 2);
                maskedTextBox7.FontSize = 14;
                maskedTextBox7.Width = 100;
                maskedTextBox7.SetValue(Grid.ColumnProperty, 3);
               

                Panuon.UI.Silver.ButtonHelper.SetClickStyle(maskedTextBox7, Panuon.UI.Silver.ClickStyle.Sink);
                Panuon.UI.Silver.ButtonHelper.SetButtonStyle(maskedTextBox7, Panuon.UI.Silver.ButtonStyle.Hollow);
                Panuon.UI.Silver.ButtonHelper.SetHoverBrush(maskedTextBox7, (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FF0081CD")));
                Panuon.UI.Silver.ButtonHelper.SetCornerRadius(maskedTextBox7, new CornerRadius(5, 5, 5, 5));
                maskedTextBox7.BorderBrush = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FFB7B7B7"));
                maskedTextBox7.Foreground = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FF3F3F3F"));
                maskedTextBox7.Background = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FFE2E2E2"));
                maskedTextBox7.Height = 25;
                // Enables the Write button according to BmsInstance.CurrentRole on the pack,
                // converted by OperatorRoleCvt, the same rule the per-row Write buttons use.
                System.Windows.Data.Binding binding = new System.Windows.Data.Binding("BmsInstance.CurrentRole");
                binding.Converter = new Converter.OperatorRoleCvt();

                maskedTextBox7.SetBinding(Button.IsEnabledProperty, binding);
                maskedTextBox7.SetBinding(Button.CommandProperty, new System.Windows.Data.Binding("Write"));

                pe.Grids.Children.Add(maskedTextBox7);
            }
        }
        #endregion
    }
}
