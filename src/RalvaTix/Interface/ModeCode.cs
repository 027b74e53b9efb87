namespace RalvaTix.Interface
{
    /// <summary>
    /// 测试模式代码 (the code TestMode sends; no link in this program supports a test mode yet)
    /// </summary>
    public enum ModeCode
    {
    }
}
