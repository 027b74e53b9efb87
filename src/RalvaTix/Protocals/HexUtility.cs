using System;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// Parses command codes written as text.
    /// </summary>
    public static class HexUtility
    {
        /// <summary>
        /// Converts a number written in the given base (2, 8, 10 or 16), e.g. ("D0", 16) gives 0xD0.
        /// </summary>
        public static byte ToByte(string value, int fromBase)
        {
            return Convert.ToByte(value, fromBase);
        }
    }
}
