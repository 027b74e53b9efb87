using System.Collections.Generic;

namespace TelreZo
{
    /// <summary>
    /// BMS板回复的协议版本（命令0x00），决定0x42/0x44数据的格式
    /// </summary>
    public static class Potocols
    {
        /// <summary>
        /// Each constant also appears in SurportPotocols. A constant left out of that list is not
        /// counted as supported.
        /// </summary>
        public const string P_SQ_1 = "SQ_1";
        public const string P_SQ_1_02 = "SQ_1.02";
        public const string P_SQ_1_04 = "SQ_1.04";
        public const string P_SQ_1_05 = "SQ_1.05";
        public const string P_SQ_1_07 = "SQ_1.07";
        public const string P_SQ_2_0 = "SQ_2.0";

        /// <summary>
        /// 上位机支持的协议
        /// </summary>
        public static readonly List<string> SurportPotocols = new List<string>
        {
            P_SQ_1, P_SQ_1_02, P_SQ_1_04, P_SQ_1_05, P_SQ_1_07, P_SQ_2_0
        };
    }
}
