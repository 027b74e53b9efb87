/*
 * Two themes, whose Description attributes hold their display text.
 */
using System.ComponentModel;

namespace RalvaTix.Model
{
    public enum ThemeEnum
    {
        [Description("标准主题")]
        Normal,
        [Description("维能主题")]
        SyleRo
    }
}
