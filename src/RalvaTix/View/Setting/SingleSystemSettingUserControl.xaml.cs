/*
 * Builds one setting row at run time from a SystemConfig. Assigning SingleSystemConfig fires
 * OnValueChanged, which makes the config the DataContext and stores it in a static field shared by
 * every instance. It then adds to SettingPack one editor (a text box, a check box, or else a combo
 * box) and then the Calibration, Reset, Read and Write buttons that the Can flags allow. Every
 * control binds by path to that config, so edits and commands go through it. The static
 * Button_Click sends the stored config to messenger recipients under the Calibration token.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Model;
using RalvaTix.Model.Setting;

namespace RalvaTix.View.Setting
{
    /// <summary>
    /// SingleSystemSettingUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class SingleSystemSettingUserControl : UserControl
    {
        public SingleSystemSettingUserControl()
        {
            InitializeComponent();
        }

        //----------------------------------------------------- DependencyProperty
        #region
        /// <summary>
        /// SingleSystemConfig  SystemConfig绑定属性
        /// </summary>
        public static readonly DependencyProperty SystemConfigProperty = DependencyProperty.RegisterAttached(
            "SingleSystemConfig",
            typeof(SystemConfig),
            typeof(SingleSystemSettingUserControl),
            new PropertyMetadata(new SystemConfig("设置1", 0,new BMS()), new PropertyChangedCallback(OnValueChanged)));
        /// <summary>
        /// CLR wrapper over SystemConfigProperty; assigning it from code, as
        /// SystemSettingPackUserControl does, is what builds the row.
        /// </summary>
        public SystemConfig SingleSystemConfig
        {
            get
            {
                return (SystemConfig)GetValue(SystemConfigProperty);
            }
            set
            {
                SetValue(SystemConfigProperty, value);
            }
        }
        /// <summary>
        /// Both d and e.NewValue are cast directly, so a value of another type throws
        /// InvalidCastException and a null config throws at teninfo.IsTextBox.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SystemConfig teninfo = (SystemConfig)e.NewValue;
            SingleSystemSettingUserControl pe = (SingleSystemSettingUserControl)d;

            // Set before any control is created so that every path binding below (SetValue,
            // BValue, Reset, BmsInstance.CurrentRole and the rest) resolves against this config.
            pe.DataContext = teninfo;

            // Each row built overwrites this static field, so it holds the config of the most
            // recently assigned row, which is what Button_Click sends.
            Config = teninfo;
            if (teninfo.IsTextBox)
            {
                TextBox maskedTextBox = new TextBox();
                maskedTextBox.VerticalAlignment = VerticalAlignment.Center;

                // With no action buttons, the right margin of -60 lets the text box run past its
                // column into the space the buttons would otherwise take.
                if (teninfo.CanWrite==false && teninfo.CanCalibration == false && teninfo.CanRead == false && teninfo.CanReset == false)
                {
                    maskedTextBox.Margin = new Thickness(2, 2, -60, 2);
                }
                else
                {
                    maskedTextBox.Margin = new Thickness(2, 2, 2, 2);
                }

                maskedTextBox.FontSize = 14;
                // The editor takes column 1; the buttons go into columns 2 and 3.
                maskedTextBox.SetValue(Grid.ColumnProperty, 1);
               
                // A missing CaretStyle key leaves the style null; a resource of another type makes
                // the cast throw.
                Style RoundCornerTextBox = (Style)Application.Current.Resources["CaretStyle"];
                
                maskedTextBox.Style = RoundCornerTextBox;
                maskedTextBox.Height = 25;
                maskedTextBox.MinWidth = 60;

                // Config was just set to teninfo, so this reads the same object. Text values bind
                // to SetStrValue, span two columns and are capped at 40 characters; all other
                // values bind to SetValue.
                if (Config.IsText)
                {
                    maskedTextBox.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding("SetStrValue"));
                    maskedTextBox.SetValue(Grid.ColumnSpanProperty, 2);
                    maskedTextBox.MaxLength = 40;
                }
                else
                    maskedTextBox.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding("SetValue"));

                pe.SettingPack.Children.Add(maskedTextBox);
            }
            else if (teninfo.IsCheckBox)
            {
                // A Panuon Switch2-style toggle bound to BValue: it reads Low on a gray background
                // when unchecked and High on green when checked.
                CheckBox maskedTextBox = new CheckBox();
                maskedTextBox.VerticalAlignment = VerticalAlignment.Center;

                maskedTextBox.Margin = new Thickness(2, 2, 2, 2);
                maskedTextBox.FontSize = 14;
                maskedTextBox.SetValue(Grid.ColumnProperty, 1);
                

                maskedTextBox.Height = 25;
                maskedTextBox.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
                maskedTextBox.SetBinding(CheckBox.IsCheckedProperty, new System.Windows.Data.Binding("BValue"));

                maskedTextBox.Content = "Low";
                Panuon.UI.Silver.CheckBoxHelper.SetBoxHeight(maskedTextBox, 20);
                Panuon.UI.Silver.CheckBoxHelper.SetBoxWidth(maskedTextBox, 40);
                Panuon.UI.Silver.CheckBoxHelper.SetCheckedBackground(maskedTextBox, new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Green));

                Panuon.UI.Silver.CheckBoxHelper.SetCheckBoxStyle(maskedTextBox, Panuon.UI.Silver.CheckBoxStyle.Switch2);
                Panuon.UI.Silver.CheckBoxHelper.SetCheckedContent(maskedTextBox, "High");

                pe.SettingPack.Children.Add(maskedTextBox);

            }
            else
            {
                // Used when neither IsTextBox nor IsCheckBox is set. Items come from NewValueArray
                // and the selection binds to SetValue, so SetValue must equal one of the array
                // entries for an item to appear selected.
                ComboBox maskedTextBox = new ComboBox();
                maskedTextBox.VerticalAlignment = VerticalAlignment.Center;

                maskedTextBox.Margin = new Thickness(2, 2, 2, 2);
                maskedTextBox.FontSize = 14;
                maskedTextBox.SetValue(Grid.ColumnProperty, 1);
                maskedTextBox.Height = 25;
                maskedTextBox.SetBinding(ComboBox.SelectedValueProperty, new System.Windows.Data.Binding("SetValue"));
                maskedTextBox.SetBinding(ComboBox.ItemsSourceProperty, new System.Windows.Data.Binding("NewValueArray"));

                pe.SettingPack.Children.Add(maskedTextBox);

            }
            if (teninfo.CanCalibration)
            {
                Button maskedTextBox = new Button();
                maskedTextBox.VerticalAlignment = VerticalAlignment.Center;

                maskedTextBox.Content = Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_Calibration");
                maskedTextBox.Margin = new Thickness(2, 2, 2, 2);
                maskedTextBox.FontSize = 12;

                maskedTextBox.SetValue(Grid.ColumnProperty, 2);
           
                Panuon.UI.Silver.ButtonHelper.SetClickStyle(maskedTextBox, Panuon.UI.Silver.ClickStyle.Sink);
                Panuon.UI.Silver.ButtonHelper.SetButtonStyle(maskedTextBox, Panuon.UI.Silver.ButtonStyle.Hollow);
                Panuon.UI.Silver.ButtonHelper.SetHoverBrush(maskedTextBox, (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FF0081CD")));
                maskedTextBox.Background = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FFE2E2E2"));
                Panuon.UI.Silver.ButtonHelper.SetCornerRadius(maskedTextBox, new CornerRadius(5, 5, 5, 5));
                maskedTextBox.BorderBrush = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FFB7B7B7"));
                maskedTextBox.Foreground = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FF3F3F3F"));
                maskedTextBox.Height = 25;

                // IsEnabled follows BmsInstance.CurrentRole through OperatorRoleCvt, so whether
                // the button can be pressed depends on the operator role as that converter maps
                // it.
                System.Windows.Data.Binding binding = new System.Windows.Data.Binding("BmsInstance.CurrentRole");
                binding.Converter = new Converter.OperatorRoleCvt();

                maskedTextBox.SetBinding(Button.IsEnabledProperty, binding);
                // This overload takes the path string directly, binding Command to the config's
                // Calibration property just as the Binding objects below do.
                maskedTextBox.SetBinding(Button.CommandProperty, "Calibration");
                pe.SettingPack.Children.Add(maskedTextBox);

            }
            // Reset goes into column 3 and uses the same role-based IsEnabled binding as
            // Calibration.
            if (teninfo.CanReset)
            {
                Button maskedTextBox = new Button();
                maskedTextBox.VerticalAlignment = VerticalAlignment.Center;
                maskedTextBox.Content = Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_Reset");
                maskedTextBox.Margin = new Thickness(2, 2, 2, 2);
                maskedTextBox.FontSize = 14;
                maskedTextBox.SetValue(Grid.ColumnProperty, 3);
             
                Panuon.UI.Silver.ButtonHelper.SetClickStyle(maskedTextBox, Panuon.UI.Silver.ClickStyle.Sink);
                Panuon.UI.Silver.ButtonHelper.SetButtonStyle(maskedTextBox, Panuon.UI.Silver.ButtonStyle.Hollow);
                Panuon.UI.Silver.ButtonHelper.SetHoverBrush(maskedTextBox, (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FF0081CD")));
                maskedTextBox.Background = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FFE2E2E2"));
                Panuon.UI.Silver.ButtonHelper.SetCornerRadius(maskedTextBox, new CornerRadius(5, 5, 5, 5));
                maskedTextBox.BorderBrush = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FFB7B7B7"));
                maskedTextBox.Foreground = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FF3F3F3F"));

                System.Windows.Data.Binding binding = new System.Windows.Data.Binding("BmsInstance.CurrentRole");
                binding.Converter = new Converter.OperatorRoleCvt();

                maskedTextBox.SetBinding(Button.IsEnabledProperty, binding);
                maskedTextBox.Height = 25;
                maskedTextBox.SetBinding(Button.CommandProperty, new System.Windows.Data.Binding("Reset"));
                pe.SettingPack.Children.Add(maskedTextBox);
            }
            // Read goes into column 2 and has no IsEnabled binding, so unlike Calibration, Reset
            // and Write it is not gated by the operator role.
            if (teninfo.CanRead)
            {
                Button maskedTextBox = new Button();
                maskedTextBox.VerticalAlignment = VerticalAlignment.Center;
                maskedTextBox.Content = Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_Read");
                maskedTextBox.Margin = new Thickness(2, 2, 2, 2);
                maskedTextBox.FontSize = 14;

                maskedTextBox.SetValue(Grid.ColumnProperty, 2);
                Panuon.UI.Silver.ButtonHelper.SetClickStyle(maskedTextBox, Panuon.UI.Silver.ClickStyle.Sink);
                Panuon.UI.Silver.ButtonHelper.SetButtonStyle(maskedTextBox, Panuon.UI.Silver.ButtonStyle.Hollow);
                Panuon.UI.Silver.ButtonHelper.SetHoverBrush(maskedTextBox, (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FF0081CD")));
                maskedTextBox.Background = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FFE2E2E2"));
                Panuon.UI.Silver.ButtonHelper.SetCornerRadius(maskedTextBox, new CornerRadius(5, 5, 5, 5));
                maskedTextBox.BorderBrush = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FFB7B7B7"));
                maskedTextBox.Foreground = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FF3F3F3F"));

                maskedTextBox.Height = 25;
                maskedTextBox.SetBinding(Button.CommandProperty, new System.Windows.Data.Binding("Read"));
                pe.SettingPack.Children.Add(maskedTextBox);
            }
            // Write uses column 3 and the role-based binding, and its Command binds to the
            // config's Write property.
            if (teninfo.CanWrite)
            {
                Button maskedTextBox = new Button();
                maskedTextBox.VerticalAlignment = VerticalAlignment.Center;
                maskedTextBox.Content = Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_Write");
                maskedTextBox.Margin = new Thickness(2, 2, 2, 2);
                maskedTextBox.FontSize = 14;
                maskedTextBox.SetValue(Grid.ColumnProperty, 3);
           
                Panuon.UI.Silver.ButtonHelper.SetClickStyle(maskedTextBox, Panuon.UI.Silver.ClickStyle.Sink);
                Panuon.UI.Silver.ButtonHelper.SetButtonStyle(maskedTextBox, Panuon.UI.Silver.ButtonStyle.Hollow);
                Panuon.UI.Silver.ButtonHelper.SetHoverBrush(maskedTextBox, (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FF0081CD")));
                maskedTextBox.Background = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FFE2E2E2"));
                Panuon.UI.Silver.ButtonHelper.SetCornerRadius(maskedTextBox, new CornerRadius(5, 5, 5, 5));
                maskedTextBox.BorderBrush = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FFB7B7B7"));
                maskedTextBox.Foreground = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFromString("#FF3F3F3F"));

                maskedTextBox.Height = 25;
                System.Windows.Data.Binding binding = new System.Windows.Data.Binding("BmsInstance.CurrentRole");
                binding.Converter = new Converter.OperatorRoleCvt();

                maskedTextBox.SetBinding(Button.IsEnabledProperty, binding);
                maskedTextBox.SetBinding(Button.CommandProperty, new System.Windows.Data.Binding("Write"));
                pe.SettingPack.Children.Add(maskedTextBox);
            }
        }
        #endregion
        /// <summary>
        /// Static, so every row shares it; OnValueChanged is its only writer.
        /// </summary>
        private static SystemConfig Config;
        /// <summary>
        /// Sends the stored config to recipients registered for the Calibration token; the payload
        /// is null if no row has been assigned a config yet.
        /// </summary>
        private static void Button_Click(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Send(Config, "Calibration");
        }
    }
}
