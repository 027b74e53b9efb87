using System.Windows.Forms;

namespace BMS_CANBUS
{
    /// <summary>
    /// 列表视图；语言包按列头的Id显示它的文字
    /// </summary>
    public class ListViewNf : ListView
    {
    }
}
