// Stand-in for Panuon.UI.Silver.Core (the library is not served): the MessageBoxX settings and the
// attribute that marks a property's generated DataGrid column read-only.
using System;
using System.Windows.Media;

namespace Panuon.UI.Silver.Core
{
    public class MessageBoxXConfigurations
    {
        public MessageBoxIcon MessageBoxIcon { get; set; }

        public Brush ButtonBrush { get; set; }

        public string YesButton { get; set; }

        public string NoButton { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ReadOnlyColumnAttribute : Attribute
    {
    }
}
