namespace ZenriRen
{
    public class TextLanguageEntity
    {
        /// <summary>
        /// Id is a double, unlike the int ids of the other row classes.
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 语言文本的种类
        /// </summary>
        public string TextType { get; set; }
        /// <summary>
        /// 控件名称
        /// </summary>
        public string ControlName { get; set; }
        /// <summary>
        /// 说明
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 文本
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Together with ControlName this selects the text for one control in one language.
        /// </summary>
        public string LanguageName { get; set; }

    }
}
