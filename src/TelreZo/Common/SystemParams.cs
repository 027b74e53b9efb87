/*
 * Pairs a parameter's combo box with its label; ControlFrom gives its parameter group and defaults
 * to SystemParams.
 */
using System.Windows.Forms;
using ZenriRen;

namespace telreZo.Common
{
    /// <summary>
    /// BMS系统参数：参数的组合框和它的标签，导出参数文件时按此列表写出
    /// </summary>
    public class SystemParams
    {
        public ComboBox ComboBox { get; set; }
        public Label Label { get; set; }
        public EnumObj.ParamsType ControlFrom { get; set; } = EnumObj.ParamsType.SystemParams;
    }
}
