/*
 * WPF one-way converters that turn enum values into localized display strings fetched by key
 * through ResourceManager.Current.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using RalvaTix.Model;

namespace RalvaTix.Converter
{
    public class Role2Str : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value is displayed as the User role.
            if (value == null)
            {
                return ResourceManager.Current.GetStringResourceByKey("User");
            }
            string str = string.Empty;
            // The value is unboxed before the type test, so only a boxed RoleEnum gets past this
            // line.
            RoleEnum status = (RoleEnum)value;
            if (value is RoleEnum)
            {
                switch (((RoleEnum)value))
                {
                    case RalvaTix.Model.RoleEnum.User:
                        str = ResourceManager.Current.GetStringResourceByKey("User");
                        break;
                    case RalvaTix.Model.RoleEnum.Operator:
                        str = ResourceManager.Current.GetStringResourceByKey("Operator");
                        break;
                    case RalvaTix.Model.RoleEnum.Administrator:
                        str = ResourceManager.Current.GetStringResourceByKey("Administrator");
                        break;
                    // Any RoleEnum value other than the three named roles produces an empty
                    // string.
                    default:
                        break;
                }
            }
            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Throws, so bindings using this converter must not write back to the source.
            throw new NotImplementedException();
        }       
    }    
}
