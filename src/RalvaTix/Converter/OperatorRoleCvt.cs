using System;
using System.Windows.Data;
using RalvaTix.Model;

namespace RalvaTix.Converter
{
    /// <summary>
    /// One-way converter from the current role to IsEnabled: Operator and Administrator may use
    /// the guarded buttons, User may not.
    /// </summary>
    public class OperatorRoleCvt : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is RoleEnum role && role != RoleEnum.User;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
