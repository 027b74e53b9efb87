namespace RalvaTix.Model.Setting
{
    /// <summary>
    /// EN_US is 0 and therefore the default language value.
    /// </summary>
    public enum LanguageTypeEnum
    {
        /// <summary>
        /// 英语-美国
        /// </summary>
        EN_US,
        /// <summary>
        /// 中文-中国
        /// </summary>
        ZH_CN
    }
}
