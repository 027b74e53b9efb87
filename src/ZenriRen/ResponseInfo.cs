using ZenriRen;

namespace ZenriRen
{
    /// <summary>
    /// 响应信息
    /// </summary>
    public class ResponseInfo
    {
        #region 成员变量
        /// <summary>
        /// 响应的结果
        /// </summary>
        public EnumObj.RequestResult Result { get; set; }
        /// <summary>
        /// 响应的提示信息
        /// </summary>
        public string Msg = "";
        #endregion
    }
}
