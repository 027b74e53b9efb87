/*
 * Turns an enum value into display text by reading the DescriptionAttribute on its field, falling
 * back to the member name.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace RalvaTix.Common
{
    public class EnumHelper
    {
        // 获取枚举值的Description特性的值
        public static string GetEnumDescription(Enum enumValue)
        {
            string str = enumValue.ToString();
            // The field is looked up by the name ToString produces, so the value has to match a
            // single declared member.
            FieldInfo field = enumValue.GetType().GetField(str);
            object[] objs = field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (objs == null || objs.Length == 0)
            {
                return str;
            }
            else
            {
                // Only the first DescriptionAttribute is used.
                DescriptionAttribute da = (DescriptionAttribute)objs[0];
                return da.Description;
            }
        }
    }
}
