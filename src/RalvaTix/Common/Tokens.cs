/*
 * Holds string constants that are each equal to their own name, grouped by the page or feature in
 * the comments. Callers use these constants instead of string literals, so a mistyped key fails at
 * compile time instead of silently not matching. Two keys that differ only by a suffix, such as
 * ScrollLast and ScrollLast1, are separate keys with distinct values. Adding a key takes one
 * constant, whose value must differ from every other value so nothing collides.
 */
namespace RalvaTix.Common
{
    public class Tokens
    {
        //MCU管理
        public const string RegisterCMD = "RegisterCMD";
        public const string SetChargeMOSState = "SetChargeMOSState";
        public const string SetDisChargeMOSState = "SetDisChargeMOSState";
        public const string SetLEDAlarmEnable = "SetLEDAlarmEnable";
        public const string SetBeepAlarmEnable = "SetBeepAlarmEnable";
        public const string SetLimitEnable = "SetLimitEnable";
        public const string SetSystemLockEnable = "SetSystemLockEnable";
        public const string SetFireExEnable = "SetFireExEnable";
        public const string SetVolDiffCHGEnable = "SetVolDiffCHGEnable";
        public const string SetCommLock = "SetCommLock";
        public const string SetCommCHGEnable = "SetCommCHGEnable";
        public const string SetHeaterEnable = "SetHeaterEnable";
        public const string SetSoldershts1Enable = "SetSoldershts1Enable";
        public const string SetSoldershts2Enable = "SetSoldershts2Enable";

        //MainPage
        public const string ShowParameterSettingPage = "ShowParameterSettingPage";
        public const string ChangeCommunication = "ChangeCommunication";
        public const string Calibration = "Calibration";
        public const string ChangeBtnBackground = "ChangeBtnBackground";
        /// <summary>
        /// 统一信息展示方法
        /// </summary>
        public const string ShowNotice = "ShowNotice";
        /// <summary>
        /// 生成单体列
        /// </summary>
        public const string GenColumn = "GenColumn";
        public const string GenBoardColumn = "GenBoardColumn";
        public const string UptBoardColumn = "UptBoardColumn";
        /// <summary>
        /// 初始化PackList 以及RadioButton
        /// </summary>
        public const string InitPACKBtn = "InitPACKBtn";
        /// <summary>
        /// 轮巡控制
        /// </summary>
        public const string PollingCtrl = "PollingCtrl";
        public const string ScrollLast = "ScrollLast";
        /// <summary>
        /// Has a value different from ScrollLast, so the two are separate keys.
        /// </summary>
        public const string ScrollLast1 = "ScrollLast1";
        /// <summary>
        /// 通讯状态
        /// </summary>
        public const string CheckLink = "CheckLink";
        /// <summary>
        /// 保存Config
        /// </summary>
        public const string SaveConfig = "SaveConfig";
        /// <summary>
        /// Every value here must stay unique, because two constants with the same string would be
        /// one key.
        /// </summary>
        public const string PwdChange = "PwdChange";
        public const string UpdateSerialPortNames = "UpdateSerialPortNames";

    }
}
