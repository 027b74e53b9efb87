// Stand-in for Panuon.UI.Silver's colour extensions (the library is not served).
using System.Windows.Media;

namespace Panuon.UI.Silver
{
    public static class Extension
    {
        public static Color ToColor(this string hex)
        {
            return (Color)ColorConverter.ConvertFromString(hex);
        }

        public static SolidColorBrush ToBrush(this Color color)
        {
            return new SolidColorBrush(color);
        }
    }
}
