/*
 * Turns enum members into display text, using each member's Description attribute or else its
 * name. The two properties build a new member-to-text dictionary on each read, in declaration
 * order, for communication link types and themes.
 */
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Model;
using System;
using System.Collections.Generic;

namespace RalvaTix.Assets
{
    public class EnumDictionary
    {
        public static string GetEnumDescription(Enum enumValue)
        {
            var str = enumValue.ToString();
            // The value must be a defined member. Otherwise GetField returns null and the next
            // line throws.
            var field = enumValue.GetType().GetField(str);
            var objs = field.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);   
            if (objs == null || objs.Length == 0)
                return str;
            var da = (System.ComponentModel.DescriptionAttribute)objs[0];
            return da.Description; 
        }
        public Dictionary<CommunicationLinkType, string> CommunicationTypes
        {
            get
            {
                Dictionary<CommunicationLinkType, string> dict = new Dictionary<CommunicationLinkType, string>();
                foreach (CommunicationLinkType enumValue in Enum.GetValues(typeof(CommunicationLinkType)))
                {
                    dict.Add(enumValue, GetEnumDescription(enumValue));
                }
                return dict;
            }
        }
        public Dictionary<ThemeEnum, string> Themes
        {
            get
            {
                Dictionary<ThemeEnum, string> dict = new Dictionary<ThemeEnum, string>();
                foreach (ThemeEnum enumValue in Enum.GetValues(typeof(ThemeEnum)))
                {
                    dict.Add(enumValue, GetEnumDescription(enumValue));
                }
                return dict;
            }
        }
    }

}
