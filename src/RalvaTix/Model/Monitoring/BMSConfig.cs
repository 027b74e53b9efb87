/*
 * Holds one editable setting as text: a title, a value kept as a formatted string, an inclusive
 * numeric range and a flag for whole numbers. Text typed into NewValue is parsed, checked for a
 * decimal point when IsInt is set, and checked against minValue and maxValue before it is stored
 * in a fixed format. Any failure shows an error notice and keeps the old value. SetValue is the
 * unchecked path, and both constructors use it.
 */
using GalaSoft.MvvmLight;
using System;
using System.Linq;

namespace RalvaTix.Model.Monitoring
{
    /// <summary>
    /// BMS配置
    /// </summary>
    public class BMSConfig : ObservableObject
    {
        private string title = "设置项";
        private bool isInt = false;
        /// <summary>
        /// Both bounds are inclusive and are read only by the NewValue setter. With the
        /// parameterless constructor they stay 0, so only an entry of 0 passes.
        /// </summary>
        public double minValue;//只允许传递最小值和最大值
        public double maxValue;
        private string newValue;

        /// <summary>
        /// 标题
        /// </summary>
        [System.ComponentModel.DisplayName("设置项")]
        [Panuon.UI.Silver.Core.ReadOnlyColumnAttribute]
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        public BMSConfig()
        {

        }

        /// <summary>
        /// The given value is taken through SetValue, without the range check: the protocols pass 0
        /// for a value not read yet, which is often below minValue.
        /// </summary>
        public BMSConfig(string title, double writeValue, double minValue, double maxValue)
        {
            Title = title;
            SetValue(writeValue);
            this.minValue = minValue;
            this.maxValue = maxValue;
        }

        /// <summary>
        /// 是否要限制设置小数和整数
        /// </summary>
        public bool IsInt
        {
            get
            {
                return isInt;
            }

            set
            {
                isInt = value;
                RaisePropertyChanged("IsInt");
                // Turning IsInt on replaces the stored value with "0", so a value set earlier is
                // lost. Turning it off leaves the value and its format alone.
                if (value)
                    SetValue(0);
            }
        }

        /// <summary>
        /// The value is taken after IsInt, whose reset to "0" would replace it, and in its format.
        /// </summary>
        public BMSConfig(string title, double writeValue, double minValue, double maxValue, bool _isInt)
        {
            Title = title;
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.IsInt = _isInt;
            SetValue(writeValue);
        }

        /// <summary>
        /// 要写的值
        /// </summary>
        [System.ComponentModel.DisplayName("设置值")]
        public string NewValue
        {
            get { return newValue; }
            set
            {
                double val = 0;
                if (double.TryParse(value, out val))
                {
                    // With IsInt set, any text containing '.' is refused even if it parses to a
                    // whole number, so "12.0" fails while "12" is stored.
                    if (IsInt && value.Contains('.'))
                    {
                        Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice4"), ResourceManager.Current.GetStringResourceByKey("ParameterSetting"), 3, Panuon.UI.Silver.MessageBoxIcon.Error);
                        return;
                    }
                    if (val < minValue || val > maxValue)
                    {
                        Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice2") + minValue.ToString() + "-" + maxValue.ToString() + ResourceManager.Current.GetStringResourceByKey("ErrNotice3"), ResourceManager.Current.GetStringResourceByKey("ParameterSetting"), 3, Panuon.UI.Silver.MessageBoxIcon.Error);
                        return;
                    }

                    // Whole numbers are stored by plain ToString and all others get two decimals,
                    // so "3.456" becomes "3.46" and "5" becomes "5.00".
                    if (IsInt)
                        this.newValue = val.ToString();
                    else
                        this.newValue = val.ToString("f2");
                    RaisePropertyChanged("NewValue");
                }
                else
                {
                    Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice1"), ResourceManager.Current.GetStringResourceByKey("ParameterSetting"), 3, Panuon.UI.Silver.MessageBoxIcon.Error);
                    return;
                }
            }
        }

        /// <summary>
        /// Formats the same way as the setter but skips parsing, the decimal-point check and the
        /// range check. It also does not round when IsInt is set, so SetValue(2.7) stores "2.7".
        /// </summary>
        public void SetValue(double val)
        {
            if (IsInt)
                this.newValue = val.ToString();
            else
                this.newValue = val.ToString("f2");
            RaisePropertyChanged("NewValue");
        }
    }
}
