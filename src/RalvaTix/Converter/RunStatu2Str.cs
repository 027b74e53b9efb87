/*
 * Converts a RunStatusEnum value into a localized status label for WPF bindings, looked up by key
 * through ResourceManager.Current.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using RalvaTix.Model;

namespace RalvaTix.Converter
{
    public class RunStatu2Str : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The Init label is the default, returned for null and for any status not matched
            // below.
            string str = ResourceManager.Current.GetStringResourceByKey("RunStatu_Init");
            if (value == null)
            {
                return str;
            }
            RunStatusEnum runStatus = (RunStatusEnum)value;

            // The checks are independent ifs; since the statuses are distinct, at most one matches
            // and replaces the default.
            if (runStatus == RunStatusEnum.RUNNING)
            {
                str = ResourceManager.Current.GetStringResourceByKey("RunStatu_Run");
            }
            if (runStatus == RunStatusEnum.BREAK)
            {
                str = ResourceManager.Current.GetStringResourceByKey("RunStatu_Break");
            }
            if (runStatus == RunStatusEnum.Fail)
            {
                str = ResourceManager.Current.GetStringResourceByKey("RunStatu_Fail");
            }
            if (runStatus == RunStatusEnum.Try)
            {
                str = ResourceManager.Current.GetStringResourceByKey("RunStatu_Try");
            }
            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Throws, so this converter can only be used one way, from source to display.
            throw new NotImplementedException();
        }
    }
}
