using System.ComponentModel;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// Modbus上位机协议类型枚举
    /// </summary>
    public enum ModbusProtocalTypeEnum
    {
        /// <summary>
        /// Modbus-BMS协议_V1.3
        /// </summary>
        [Description("Modbus-BMS_V1.3")] Modbus_BMS_V13,
        /// <summary>
        /// Modbus-BQ-V0.3协议
        /// </summary>
        [Description("BQ-Modbus_V0.3")] BQ_Modbus_V03,
        /// <summary>
        /// Modbus协议_V1.0
        /// </summary>
        [Description("ObveNex_Modbus_V1.0")] ObveNex_Modbus_V1
    }
}
