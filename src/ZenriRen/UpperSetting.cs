/*
 * Plain holder for program settings. The on/off options are ints rather than bools, and only
 * NeedHandShake documents which values mean on and off.
 */
using System;

namespace ZenriRen
{
    // 数据库配置信息
    public class UpperSetting
    {
        public string MainFormName { get; set; }
        public string ProtocolVer { get; set; }
        /// <summary>
        /// This is an int, not EnumObj.UserType, and nothing here converts between the two; in that
        /// enum User1 is 0 and User3 is 3.
        /// </summary>
        public int UserType { get; set; }
        /// <summary>
        /// 是否打开项目启动时进行握手验证 1 for need,2 for no need.
        /// </summary>
        public int NeedHandShake { get; set; }
        public int IsAutoConnected { get; set; }
        public int IsShowLogo { get; set; }
        public int IsSetDefaultShow { get; set; }
        public int IsCurrGroupShow { get; set; }
        public int IsVoltGroupShow { get; set; }
        public int IsIpShow { get; set; }
        /// <summary>
        /// 默认的语言
        /// </summary>
        public string DefaultLanguage { get; set; }
        /// <summary>
        /// 是否有电池编码
        /// </summary>
        public int HasBmsSn { get; set; }
        public int HasPackSn { get; set; }
        /// <summary>
        /// 默认数据存储的最大行数
        /// </summary>
        public UInt16 StoreInfoMaxCount { get; set; }
    }
}
