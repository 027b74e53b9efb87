/*
 * Builds the main window's shared state and its startup, waiting-overlay, serial-port and
 * table-layout helpers. On load, the form reads inverter protocols from XML and places the waiting
 * overlay. It then applies saved settings, and two background jobs load parameter ranges, show the
 * window and may auto-connect. A finally block starts the timers; the clock timer re-arms itself
 * once per second as a one-shot timer, so its ticks never overlap. Helpers called from worker
 * threads marshal onto the UI thread with Invoke, and the serial helpers configure
 * `bms_SerialPort` from `_portName` and `_baudrate` before opening it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using LorroRix;
using ZenriRen;
using System.Linq;

namespace TelreZo
{
    public partial class FrmMain : Form
    {
        #region 字段
        #region 公共字段
        /// <summary>
        /// Form1_Load writes startup exceptions here, including a failed load of the book image.
        /// </summary>
        public LogHelper _log = new LogHelper();
        private string _prMsg = "";

        /// <summary>
        /// 接收指令的集合
        /// </summary>
        public readonly Queue<Entity> _manualRecEntityQue = new Queue<Entity>();
        /// <summary>
        /// 存储读取的集合
        /// </summary>
        public readonly Queue<Entity> _storageRecEntityQue = new Queue<Entity>();
        /// <summary>
        /// 并机监控的集合
        /// </summary>
        public readonly Queue<Entity> _monitorRecEntityQue = new Queue<Entity>();
        #endregion
        /// <summary>
        /// 暂停并机监控的信号
        /// </summary>
        public ManualResetEvent MonitorPause_Event = new ManualResetEvent(true);
        /// <summary>
        /// 通讯粘包处理,已接收到但不够完整的剩余的字串数组
        /// </summary>
        public byte[] _surplusByte = new byte[0];

        /// <summary>
        /// SerialPortOpen copies this into the port's BaudRate on every open.
        /// </summary>
        private int _baudrate = 9600;
        /// <summary>
        /// 加密的key
        /// </summary>
        public string _encryptKey = "CHANGEME";
        private int kdsaj = -2;
        private bool _hasMosTemp = true;
        /// <summary>
        /// True while the button areas are enabled. WaitingShow disables them only when this is
        /// true, so repeated calls do not toggle them again, and WaitingClose sets it back to true.
        /// </summary>
        private bool _isEnable = true;        
        /// <summary>
        /// LoadParams fills this with the ParamType 1 rows, keyed by ParamName. A second row with
        /// the same name makes Dictionary.Add throw, and LoadParams' catch then abandons the rest
        /// of the loading.
        /// </summary>
        private Dictionary<string, ParamSetting> _dicconfig = new Dictionary<string, ParamSetting>();
        /// <summary>
        /// Holds the ParamType 0 rows. Each one also fills the ComboBox of the same name with its
        /// Min..Max steps.
        /// </summary>
        private Dictionary<string, ParamSetting> _paramsRange = new Dictionary<string, ParamSetting>();
        /// <summary>
        /// Stays empty until the thread-pool job in Form1_Load sets it to the application base
        /// directory.
        /// </summary>
        private string _bootPath = "";
        /// <summary>
        /// 是否已经开始并机监控
        /// </summary>
        public bool HasMonitorStart = false;

        /// <summary>  /// 逆变器协议表  
        /// </summary>
        private List<InverterProtocol> InverterProtocolList = new List<InverterProtocol>();

        #endregion

        #region 私有字段

        private int packShowLen = 20;//描述包的长度 
        private Queue<Dictionary<double, string>> _realRowsToListViewQue = new Queue<Dictionary<double, string>>();
        private Queue<Dictionary<double, string>> _realRowsToDataBaseQue = new Queue<Dictionary<double, string>>();        
        /// <summary>
        /// 界面发送接收的指令
        /// </summary>
        public Queue<RecOrSend> RecAndSendQue = new Queue<RecOrSend>();
        private bool IsClearRealTb = false;
        private readonly Font _listviewContentFont = new Font("宋体", 11, FontStyle.Regular);
        private DataGridViewCellStyle _realDataGvwContentCellStyle = new DataGridViewCellStyle
        {
            Font = new Font("宋体", 11, FontStyle.Regular),
            Tag = "Regular"
        };
        private readonly Font _listviewBoldFont = new Font("宋体", 11, FontStyle.Bold);
        private DataGridViewCellStyle _gridvwCellStyle_red = new DataGridViewCellStyle
        {
            ForeColor = Color.Red,
            Tag = Color.Red.ToString()
        };
        /// <summary>
        /// Keys 1 to 16 each start with their own PackInfo instance, so lookups by a pack number in
        /// that range always find an entry.
        /// </summary>
        private Dictionary<int, PackInfo> UiPacksInfoDic = new Dictionary<int, PackInfo>// UI上的Packsdic，应该定制死固定16个
        {
            {1,new PackInfo()},{2,new PackInfo()},{3,new PackInfo()},{4,new PackInfo()},
            {5,new PackInfo()},{6,new PackInfo()},{7,new PackInfo()},{8,new PackInfo()},
            {9,new PackInfo()},{10,new PackInfo()},{11,new PackInfo()},{12,new PackInfo()},
            {13,new PackInfo()},{14,new PackInfo()},{15,new PackInfo()},{16,new PackInfo()}
        };

        private byte _monitoringPack = 1;
        private byte _displayPackNo = 1;
        private string BmsTimeStr = "";
        /// <summary>
        /// Starts empty, unlike UiPacksInfoDic, so its entries exist only once something adds them.
        /// </summary>
        private Dictionary<int, PackInfo> PacksInfoDic = new Dictionary<int, PackInfo>();//最后发送和接收的dic
        private bool _isFirstMaxValOfCycle = true;
        private bool _uiEnable = true;
        /// <summary>
        /// Keys 1 to 4 each map to a single command byte.
        /// </summary>
        private readonly Dictionary<int, byte> _monitorCmdList = new Dictionary<int, byte>
        {
           {1,0xc1 },{2,0xc2 },{3,0x42 },{4,0x44 }
        };
        /// <summary>
        /// Starts at 20, the same value UIinit preselects in cmbxPksn.
        /// </summary>
        private int _packSnLength = 20;

        #region 2019-08-31添加 当Pack=FF时，自动轮播流程
        /// <summary>
        /// 暂停存储信息线程的信号
        /// </summary>
        public ManualResetEvent Event_StorageReadPause = new ManualResetEvent(true);

        private string _autoSaveTableName;
        private int _autoSaveTableIndex = 2;

        #endregion

        private int _intervalFromChecked = 1000;

        /// <summary>
        /// Its IsAutoConnected value decides whether the startup thread in Form1_Load calls
        /// TryConnected.
        /// </summary>
        private UpperSetting CurrentSetting = new UpperSetting();
        private bool IsSettingSaving = false;
        /// <summary>
        /// SerialPortOpen assigns this to PortName. While it is still empty, the PortName setter
        /// throws, so the open fails and the exception text comes back through msg.
        /// </summary>
        private string _portName = "";
        /// <summary>
        /// 搜索设备时是否显示监控菜单
        /// </summary>
        private bool IsShowMonitor = true;
        /// <summary>  
        /// Store页面   true为幻灯变换01-16；false为幻灯变换17-32
        /// </summary>
        private bool isStoreExpand = true;
        private System.ComponentModel.IContainer components = null;

        #region 状态
        /// <summary>
        /// 当前请求的帧及其应答状态
        /// </summary>
        private FrameInfo _serialPortFrmInfo = new FrameInfo();
        /// <summary>
        /// 监控中正在组装的Pack信息
        /// </summary>
        private PackInfo _monitorInfo;
        /// <summary>
        /// 当前显示的对话框（插入设备时关闭）
        /// </summary>
        public Form frmDialog;
        private EnumObj.Communication CommStatus;
        private bool IsPortOpen;
        private bool IsMonitorPause;
        private bool IsConnectTrying;
        private bool IsStorageReadPaused;
        private bool IsAnalysisTimerRuning;
        private bool IsShowRecSendData;
        /// <summary>
        /// This property and the three after it read their check boxes on every access instead of
        /// keeping a cached copy.
        /// </summary>
        private bool IsAutoClearInput => chkAutoClearInput.Checked;
        private bool IsAutoWriteBmsTime => chkBmsTimeAutoWrite.Checked;
        private bool IsBmsNotRepeat => chkIsBmsNotRepeat.Checked;
        private bool IsPackSnNoRepeat => chkPackSnNoRepeat.Checked;
        private bool IsLogin;
        private bool User1Login;
        /// <summary>
        /// While this is set, each clock tick increments TemPwdTimeLeng. When the count reaches 180
        /// the flag is cleared and the admin password box is emptied.
        /// </summary>
        private bool IsTemPwd;
        private int TemPwdTimeLeng;
        private bool IsNewSoft;
        /// <summary>
        /// Pack选择FF（全部）
        /// </summary>
        private bool IsFF;
        private byte CmdAddr_selected;
        private int UiRefreshNum;
        private int StoredHasReadRowCount;
        private string Bms_SoftVer = "";
        private string Bms_SmallSn = "";
        private string Bms_protocolCode = "";
        private byte _addr;
        private int _packCount;
        private int _analogCellCount;
        private int _analogTempCount;
        private int _bmsWriteTimeNum;
        /// <summary>
        /// Counts clock ticks while monitoring runs, so ClearMemory can be called every sixth tick.
        /// </summary>
        private int _clearMemoryInterval;
        private int _errorCount;
        private int _recErrorCount;
        private int _monitorCount;
        private int _resetTime;
        private int _showNum;
        private int _totalRecordRowCount;
        private int _paramsFinishedCount;
        private int _paramsTotalCount;
        private bool _uhaoleng;
        private bool _isMonitorstartAnew;
        private bool _isManualRequesting;
        private bool _isAutoSave;
        private bool _isAutoPolling => chkPolling.Checked;
        private bool _isChangeCommitted;
        private bool _isDiasplayPackChanging;
        private bool _isReSaveRealTable;
        private bool _isRealDataToBottom => chkRealDataToBottom.Checked;
        /// <summary>
        /// UIinit checks rdStoreNone, so this starts out false.
        /// </summary>
        private bool _isStoreToBottom => !rdStoreNone.Checked;
        private bool _isStoreReading;
        private bool _isStorageReadRestart;
        /// <summary>
        /// StartClock creates this timer, and ClockTimerCall re-arms it after every tick.
        /// </summary>
        private System.Threading.Timer _clockTimer;
        private System.Threading.Timer _analysisTimer;
        private System.Threading.Timer _uiShowTimer;
        private System.Threading.Timer _progressBarTimer;
        private System.Threading.Timer _atuoSendTimer;
        #endregion

        /// <summary>
        /// Calling it with -1 for both sizes asks Windows to trim the process working set.
        /// ClearMemory does this right after a forced garbage collection.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern bool SetProcessWorkingSetSize(IntPtr process, int minSize, int maxSize);
        #endregion
        #region 初始加载
        /// <summary>
        /// 初始化
        /// </summary>      
        public FrmMain()
        {
            // Builds the designer-made controls before anything touches them.
            InitializeComponent();
            // Owner-draw mode means the tab headers are painted by TabControl1_DrawItem, which
            // Form1_Load attaches as its last step.
            tabControl1.DrawMode = TabDrawMode.OwnerDrawFixed;
        }
        /// <summary>
        /// 启动时钟
        /// </summary>
        private void StartClock()
        {
            // The callback runs on a thread-pool thread, so UI updates inside it go through
            // UiMethod or Invoke.
            TimerCallback callback = new TimerCallback(ClockTimerCall);
            _clockTimer = new System.Threading.Timer(callback);
            // A period of -1 makes the timer fire once after 1000 ms. The callback re-arms it, so
            // each tick starts one second after the previous tick finished.
            _clockTimer.Change(1000, -1);
        }
        /// <summary>
        /// 时钟回调：刷新时间、临时密码计时、定时清理内存
        /// </summary>
        /// <param name="obj"></param>
        private void ClockTimerCall(object obj)
        {
            try
            {
                if (IsTemPwd)
                {
                    // Starting from 0, the 180th tick of about one second each reaches the limit,
                    // roughly three minutes later. The counter itself is not reset here.
                    TemPwdTimeLeng++;
                    if (TemPwdTimeLeng >= 180)
                    {
                        IsTemPwd = false;
                        UiMethod.SetControlText(txt_AdminPwd, "");
                    }
                }
                // Shows the time and the date on two lines.
                UiMethod.SetControlText(timeLabel, DateTime.Now.ToString("HH:mm:ss\r\nyyyy/MM/dd"));
                if (HasMonitorStart)
                {
                    // The count goes 1, 2, … 6. At 6 it passes the `> 5` test, so memory is
                    // cleared about every six seconds and the count restarts from 0.
                    _clearMemoryInterval++;
                    if (_clearMemoryInterval > 5)
                    {
                        ClearMemory();
                        _clearMemoryInterval = 0;
                    }
                }
                else
                {
                    // Resetting while idle makes the six-tick count start fresh each time
                    // monitoring begins.
                    _clearMemoryInterval = 0;
                }
            }
            catch
            {
                // ignored
            }
            finally
            {
                // Re-arming in finally keeps the clock running even when a UI update above throws
                // and the catch swallows it.
                _clockTimer.Change(1000, -1);
            }
        }
        /// <summary>
        /// 清理内存
        /// </summary>
        public void ClearMemory()
        {
            try
            {
                // ClockTimerCall calls this from a pool thread. Invoke runs it on the UI thread
                // and blocks the caller until it finishes.
                if (this.InvokeRequired)
                {
                    ClearMemoryCallBack d = ClearMemory;
                    this.Invoke(d);
                }
                else
                {
                    // Waiting for pending finalizers after the collection releases the finalizable
                    // objects before the working set is trimmed.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    // The platform check limits the kernel32 call to Windows NT-based systems.
                    if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    {
                        SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle, -1, -1);
                    }
                }
            }
            catch
            {
                // ignored
            }
        }
        /// <summary>
        /// 关闭等待提示
        /// </summary>
        /// <param name="waitTime"></param>
        public void WaitingClose(int waitTime = 500)
        {
            // Sleeps on the calling thread. When the caller is the UI thread, the window stays
            // frozen with the overlay showing for waitTime milliseconds before the buttons return.
            Thread.Sleep(waitTime);
            SetButtunsEnable(true);
            UiMethod.SetControlVisible(tableLayoutPanel31, false);
            // Resetting the flag lets the next WaitingShow disable the buttons again.
            _isEnable = true;
        }
        /// <summary>
        /// 显示等待提示，然后关闭
        /// </summary>
        /// <param name="icon"></param>
        /// <param name="msg"></param>
        /// <param name="waitTime"></param>
        public void WaitingShowThenClose(ZenriRen.EnumObj.ImgType icon, string msg, int waitTime = 500)
        {
            // WaitingShow only changes the overlay's properties. DoEvents lets it paint before
            // WaitingClose's sleep blocks the thread.
            WaitingShow(icon, msg);
            Application.DoEvents();
            WaitingClose(waitTime);
        }
        /// <summary>
        /// 显示等待提示
        /// </summary>
        /// <param name="icon"></param>
        /// <param name="text"></param>
        public void WaitingShow(ZenriRen.EnumObj.ImgType icon, string text)
        {
            // Worker threads reach this through Invoke with the same icon and text, so the body
            // below always runs on the UI thread.
            if (this.InvokeRequired)
            {
                SetTextHandler d = WaitingShow;
                this.Invoke(d, icon, text);
            }
            else
            {
                if (_isEnable)
                {
                    SetButtunsEnable(false);
                    _isEnable = false;
                }
                // Comparing first avoids a needless repaint when the same message is shown again.
                if (lblMsgContent.Text != text)
                {
                    lblMsgContent.Text = text;
                }
                // The previous icon name is kept in pcIcon.Tag; appending "" turns a null Tag into
                // a string before the comparison. None, or the same icon again, leaves the picture
                // and color as they are. For example, showing Loading twice only updates the text.
                if (icon != ZenriRen.EnumObj.ImgType.None && (pcIcon.Tag + "") != icon.ToString())
                {
                    tableLayoutPanel31.Tag = icon.ToString();
                    pcIcon.Tag = icon.ToString();
                    // Any icon value other than these three records its name in the Tags but keeps
                    // the previous image and color.
                    switch (icon)
                    {
                        case ZenriRen.EnumObj.ImgType.Loading:
                            pcIcon.Image = Properties.Resources.loading;
                            tableLayoutPanel31.BackColor = SystemColors.ActiveCaption;
                            break;
                        case ZenriRen.EnumObj.ImgType.Ok:
                            tableLayoutPanel31.BackColor = Color.LimeGreen;
                            pcIcon.Image = Properties.Resources.ok;
                            break;
                        case ZenriRen.EnumObj.ImgType.Warning:
                            tableLayoutPanel31.BackColor = Color.OrangeRed;
                            pcIcon.Image = Properties.Resources.warning;
                            break;
                    }
                }
                if (!tableLayoutPanel31.Visible)
                {
                    tableLayoutPanel31.Visible = true;
                }
            }
        }
        /// <summary>
        /// 设置界面按钮区域是否可用
        /// </summary>
        /// <param name="isEnable"></param>
        private void SetButtunsEnable(bool isEnable)
        {
            // The names are looked up at run time under tableLayoutPanelOut. A name that is not
            // found is skipped, and only the first match for each name is toggled.
            List<string> controlNames = new List<string>
            {
                "picLanguage", "tableLayoutPanel4", "tableLayoutPanel6", "tableLayoutPanel10", "tableLayoutPanel9",
                "tableLayoutPanel30", "tableLayoutPanelParamAll", "groupBox34", "tbpnlParamsAll", "tbpnlSysSetting"
            };
            foreach (string controlName in controlNames)
            {
                // Passing true searches all nested children, not only the direct children of
                // tableLayoutPanelOut.
                Control[] found = tableLayoutPanelOut.Controls.Find(controlName, true);
                if (found.Length != 0)
                {
                    UiMethod.SetControlEnabled(found[0], isEnable);
                }
            }
        }
        /// <summary>
        /// 初始化等待提示框的位置
        /// </summary>
        private void WaitFormInit()
        {
            // Adding the overlay straight to the form lets it float above the form's other panels.
            this.Controls.Add(tableLayoutPanel31);
            tableLayoutPanel31.Size = new Size(530, 99);
            // Centres the overlay using fixed offsets. For example, a 1200×800 form gives x =
            // (1200−10−530)×0.5 = 330 and y = (800−188−99)×0.5 = 256.5, which truncates to 256.
            int x = (int)((this.Width - 10 - tableLayoutPanel31.Width) * 0.5);
            int y = (int)((this.Height - 188 - tableLayoutPanel31.Height) * 0.5);
            tableLayoutPanel31.Location = new Point(x, y);
            // Keeps the overlay above sibling controls that are added or drawn later.
            tableLayoutPanel31.BringToFront();
        }
        /// <summary>
        /// 加载参数配置及参数范围
        /// </summary>
        public void LoadParams()
        {
            try
            {
                ParamSettingDal paramDal = new ParamSettingDal();
                // All rows come back in a single list, and ParamType separates them. Rows whose
                // type is neither 0 nor 1 are ignored.
                List<ParamSetting> allParams = paramDal.GetParams(null);
                List<ParamSetting> rangeParams = allParams.FindAll(p => p.ParamType == 0);
                List<ParamSetting> configParams = allParams.FindAll(p => p.ParamType == 1);
                foreach (ParamSetting config in configParams)
                {
                    // An exception anywhere in this method ends the loading silently through the
                    // empty catch, so later parameters get no combo items.
                    _dicconfig.Add(config.ParamName, config);
                }
                foreach (ParamSetting param in rangeParams)
                {
                    _paramsRange.Add(param.ParamName, param);
                    // The control is looked up by the parameter's name, first on the parameter
                    // page and then on the system-settings page. Controls that are missing or are
                    // not ComboBoxes are skipped.
                    Control[] found = tbpnlParamsAll.Controls.Find(param.ParamName, true);
                    if (found.Length < 1)
                    {
                        found = tbpnlSysSetting.Controls.Find(param.ParamName, true);
                    }
                    if (found.Length < 1)
                    {
                        continue;
                    }
                    ComboBox combo = found[0] as ComboBox;
                    if (combo == null)
                    {
                        continue;
                    }
                    // The number of decimals comes from Interval's text. For 0.05 the text is
                    // "0.05" with the dot at index 1, giving 4 − 1 − 1 = 2, so items are formatted
                    // with "f2".
                    int decimals = 0;
                    int dotIndex = param.Interval.ToString().IndexOf('.');
                    if (dotIndex > 0)
                    {
                        decimals = param.Interval.ToString().Length - dotIndex - 1;
                    }
                    List<string> items = new List<string>();
                    // Adding Interval/1000 to the bound keeps the last value when accumulated
                    // rounding lands just above Max. For Min 2.5, Max 3.0 and Interval 0.1, the
                    // loop runs up to 3.0001 and yields 2.5, 2.6, … 3.0, which is six items.
                    for (double value = param.Min; value <= param.Max + param.Interval / 1000; value += param.Interval)
                    {
                        // Formats with UiMethod.FormatAsUS as the format provider, not the
                        // thread's culture.
                        string item = value.ToString(string.Format("f{0}", decimals), UiMethod.FormatAsUS);
                        items.Add(item);
                    }
                    // Detaching the handlers during the refill and the reset to -1 keeps those
                    // changes from firing them as if the user had edited a value.
                    // cmbxStartCurrent's handlers are left untouched.
                    if (combo.Name != "cmbxStartCurrent")
                    {
                        combo.TextChanged -= parameterCmbx_TextChanged;
                        combo.SelectionChangeCommitted -= parameterCmbx_SelectionChangeCommitted;
                    }
                    object[] itemArray = items.ToArray();
                    UiMethod.ComboxItemAddRange(combo, itemArray);
                    // An index of -1 leaves the combo with no item selected after its items are
                    // replaced.
                    UiMethod.SetComboxSelected(combo, -1);
                    if (combo.Name != "cmbxStartCurrent")
                    {
                        combo.TextChanged += parameterCmbx_TextChanged;
                        combo.SelectionChangeCommitted += parameterCmbx_SelectionChangeCommitted;
                    }
                }
            }
            catch
            {
                // ignored
            }
        }
        /// <summary>
        /// 显示版本说明和使用说明
        /// </summary>
        private void ShowHistoryVerInfo()
        {
            // Fills the two read-only text boxes on the 说明 tab with fixed text. The version text
            // starts with the window's current title.
            StringBuilder verInfo = new StringBuilder("当前版本为：" + this.Text + "\r\n");
            verInfo.Append("适用于一般的232通讯协议，升级内容有：\r\n");
            verInfo.Append("(1)首页添加“尝试连接”按钮；\r\n");
            verInfo.Append("(2)去掉旧版本中的“启动就立即自动搜索串口”和“有USB插入就自动搜索”的功能，改成人为“点击尝试连接”按钮才进行搜索；\r\n");
            verInfo.Append("(3)添加功能“当用错上位机无法进行数据解析时，首页底部的进度条显示‘解析出错’文字进行提示”；\r\n");
            verInfo.Append("(4)【并机监控】页面 添加“选择最后一行”复选框，勾选后界面强制定位到最后一行，以便查看数据刷新情况；\r\n");
            verInfo.Append("(5)【并机监控】页面 添加“显示实时数据所保存到的表名”，添加“删除”按钮可删除正在保存的实时数据，删除后会重新建表保存新数据；\r\n");
            verInfo.Append("(6)【并机监控】页面 实时数据保存限制每张表最多保存15万条数据，超过则自动另建新表保存；\r\n");
            verInfo.Append("(7)【存储信息】页面 “删除记录”按钮添加删除提示；\r\n");
            verInfo.Append("(8)【存储信息】页面 “读取记录”时，下方进行“正在读取中...”的动态文字提示；\r\n");
            verInfo.Append("(9)【存储信息】页面 添加“选择最后一行”复选框，勾选后界面强制定位到最后一行，以便查看数据刷新情况；\r\n");
            verInfo.Append("(10)【参数设置】页面 添加功能“双击某一项的文字时，弹出修改窗口，可修改该项的范围”(需要输入管理员密码)；\r\n");
            verInfo.Append("(11)添加【CMD DATA】页面，用于显示上位机的发送和接到的指令数据；\r\n");
            verInfo.Append("(12)中文版添加【说明】页面，放置版本说明和使用说明；\r\n");
            verInfo.Append("\r\n\r\n\r\n");
            verInfo.Append("停止使用以下旧版本:\r\n");
            verInfo.Append("1、RalvaTix V2.2及以前版本\r\n");
            verInfo.Append("2、RalvaTix V2.3\r\n");
            verInfo.Append("3、RalvaTix V2.4\r\n");
            verInfo.Append("4、RalvaTix V2.4 试用\r\n");
            verInfo.Append("5、RalvaTix V2.4 维修用\r\n");
            txtHistoryVer.Text = verInfo.ToString();
            // Usage guide covering connection, the wiring checks and the 轮播 behaviour when Pack FF
            // is chosen.
            StringBuilder guide = new StringBuilder("连接通讯：\r\n");
            guide.Append("1、请确保板子具有RS232协议通讯功能、使用的是USB⇄RS232通讯线、通讯线驱动已经安装，如果未安装请按使用说明书安装。\r\n");
            guide.Append("2、通讯线水晶头插入BMS板子RS232通讯口，USB口插入电脑，确保板子上电工作，启动上位机，点击首页右上方“尝试连接”进行连接即可。\r\n");
            guide.Append("3、如果界面底部的进度条处显示“解析错误”则说明BMS板所用的协议与上位机的协议不匹配，即用错了上位机。\r\n");
            guide.Append("关于“轮播”功能：\r\n");
            guide.Append("1、该功能只有“Pack”选择的是FF时才有，功能为界面自动轮流显示各个PACK的实时数据；\r\n");
            guide.Append("2、当选择FF时，会出现“轮播”复选框，勾选使用轮播功能。轮播从1开始，轮播个数为PACK数量，只轮播存在的PACK ； \r\n");
            guide.Append("3、当选择FF时，可以点击左侧某个PACK序号来固定查看该PACK的数据，界面只刷新该PACK，轮播功停止；  \r\n");
            guide.Append("4、当选择的是非FF时，界面只请求和刷新当前所选择的PACK，左侧PACK序号不能再自由点击查看  \r\n");
            txtGuid.Text = guide.ToString();
        }
        /// <summary>
        /// 加载监控协议表
        /// </summary>
        private void LoadProtocalList()
        {
            #region 先插入一个默认值
            // This blank-named entry with value 0xff always comes first, ahead of the entries read
            // from the file.
            InverterProtocolList.Add(new InverterProtocol
            {
                Name = "",
                Value = 0xff
            });
            #endregion
            // 得到协议名称 
            string procalPath = AppDomain.CurrentDomain.BaseDirectory+ "Config\\XML\\InverterList.xml";
            XmlDocument doc = new XmlDocument();//定义要操作的xml对象
            // With a null resolver, the document does not fetch external resources such as DTDs
            // while loading.
            doc.XmlResolver = null;
            // Load throws if the file is missing or malformed. Nothing here catches it, and
            // Form1_Load calls this method before its try block, so in that case the rest of
            // Form1_Load, including the timer start-up, does not run.
            doc.Load(procalPath);//加载xml
            XmlElement root = doc.DocumentElement;//定义这个root文件的节点集合
            if (root != null)
            {
                // "//Param" selects Param elements at any depth in the document.
                XmlNodeList paramNodes = root.SelectNodes("//Param");// 

                if (paramNodes != null)
                {
                    foreach (XmlNode childNode in paramNodes)
                    {
                        if (childNode.Attributes != null)
                        {
                            // Each Param needs name and value attributes. value is parsed as a
                            // decimal byte from 0 to 255; a missing attribute or a non-numeric or
                            // out-of-range value throws, with the same effect as a failed load.
                            string key = childNode.Attributes["name"].Value;
                            byte value = byte.Parse(childNode.Attributes["value"].Value ?? "");
                            InverterProtocolList.Add(new InverterProtocol { Name = key, Value = value });
                        }
                    }
                }
            }

            // Binding the list makes the combo display Name, and its SelectedValue returns the
            // protocol's byte Value.
            cmbxInverterList.DataSource = InverterProtocolList;
            cmbxInverterList.DisplayMember = "Name";
            cmbxInverterList.ValueMember = "Value";

        }

        /// <summary>
        /// 加载
        /// </summary>        
        private void Form1_Load(object sender, EventArgs e)
        {
            #region 加载监控协议表
            LoadProtocalList();
            #endregion
            // Places the overlay on the form before any background job can show it.
            WaitFormInit();
            LoadUpperSetting();
            // Sets the default selections and restores the four system check boxes from
            // appSettings.
            UIinit();
            try
            {
                #region 得到上次的UI值                            
                // This highest-priority thread loads the parameter page and then shows and raises
                // the window. WinShow marshals itself, and the frame calls go through UiMethod.
                // Only after that does it list the ports and, when IsAutoConnected > 0, wait 50 ms
                // and try to connect.
                Thread t = new Thread(delegate (object o)
                {
                    LoadParamsSettingPage();
                    WinShow();
                    UiMethod.StartActionType = ZenriRen.EnumObj.StartingActionType.CloseStartFrm;
                    UiMethod.FrmTop(this, true);
                    Application.DoEvents();
                    UiMethod.FrmActivate(this);
                    Application.DoEvents();
                    UiMethod.FrmTop(this, false);
                    ShowPortNameList();
                    if (CurrentSetting.IsAutoConnected > 0)
                    {
                        Thread.Sleep(50);
                        TryConnected();
                    }
                }) {Priority = ThreadPriority.Highest};
                t.Start();
                #endregion

                // Runs alongside the startup thread. Code that reads _encryptKey before this job
                // runs sees the unencoded text; afterwards it sees the Base64 of its bytes in the
                // system default encoding.
                ThreadPool.QueueUserWorkItem(delegate
                {
                    Thread.Sleep(50);
                    byte[] bytes = Encoding.Default.GetBytes(_encryptKey);
                    _encryptKey = Convert.ToBase64String(bytes, 0, bytes.Length);
                    _bootPath = AppDomain.CurrentDomain.BaseDirectory;
                    string bookImgPath = System.IO.Path.Combine(_bootPath, "Config", "Image", "book.jpg");
                    // Image.FromFile throws if the file is missing. That exception is logged and
                    // LoadParams still runs.
                    try
                    {
                        // A missing or unreadable image only skips the picture; the error is
                        // logged and LoadParams still runs.
                        UiMethod.SetPcitureBoxImg(picBook, Image.FromFile(bookImgPath));
                    }
                    catch (Exception imgEx)
                    {
                        _log.WriteErrorLog(imgEx.Message, imgEx);
                    }
                    UiMethod.LoadMmList();
                    // Parameter ranges load on a pool thread, after UiMethod.LoadMmList.
                    LoadParams();
                });
                this.Activate();
            }
            catch (Exception exception)
            {
                _log.WriteErrorLog(exception.Message, exception);
            }
            finally
            {
                // The finally block starts the timers even if creating the background jobs threw.
                // TabControl1_DrawItem is attached last, so the tab headers use custom drawing
                // from here on.
                AnalysisTimerStart();
                StartClock();
                UiShowTimerStart();
                MonitorTimerStart();
                StartProgressBarTimer();
                tabControl1.DrawItem += TabControl1_DrawItem;
            }
        }
        /// <summary>
        /// 窗体显示
        /// </summary>
        public void WinShow()
        {
            // The startup thread calls this, and Invoke re-enters it on the UI thread.
            if (this.InvokeRequired)
            {
                WinShowCallback d = WinShow;
                this.Invoke(d);
            }
            else
            {
                // Full opacity makes the form visible. The admin password box is then emptied and
                // given focus.
                Opacity = 1f;
                Application.DoEvents();
                txt_AdminPwd.Text = "";
                txt_AdminPwd.Focus();
            }
        }
        /// <summary>
        /// 更新config文件
        /// </summary>
        /// <param name="appSettingsKey"></param>
        /// <param name="val"></param>
        private void SaveAppSetting(string appSettingsKey, string val)
        {
            try
            {
                string fileName = Application.ExecutablePath;
                // Opens the config file that belongs to the running executable, not a user-level
                // file.
                Configuration cfa = ConfigurationManager.OpenExeConfiguration(fileName);
                //修改
                cfa.AppSettings.Settings[appSettingsKey].Value = val;
                //保存
                cfa.Save(System.Configuration.ConfigurationSaveMode.Modified);
                // Refreshing the section makes the next ConfigurationManager.AppSettings read
                // return the saved value instead of the cached one.
                ConfigurationManager.RefreshSection("appSettings");//刷新
            }
            catch
            {
                // ignored
            }
        }
        /// <summary>
        /// 系统设置里的复选框: each box is saved under the key UIinit reads it back from ("1" ticked).
        /// </summary>
        private void chkAppSetting_CheckedChanged(object sender, EventArgs e)
        {
            var chk = (CheckBox)sender;
            // The key depends on which box raised the event. Any other check box wired to this
            // handler falls through to "PkSnNoRepeat".
            var key = chk == chkBmsTimeAutoWrite ? "AutoWriteTime" : chk == chkAutoClearInput ? "ClearInput" : chk == chkIsBmsNotRepeat ? "BmsNotRepeat" : "PkSnNoRepeat";
            SaveAppSetting(key, chk.Checked ? "1" : "0");
        }
        /// <summary>
        /// 默认选择项
        /// </summary>
        private void UIinit()
        {
            {
                // Selects the fourth baud-rate entry and 20 as the barcode and pack SN lengths.
                cmbBaudRate.SelectedIndex = 3;
                cmbxBarcode.SelectedItem = "20";
                cmbxPksn.SelectedItem = "20";
                cmbInterval.SelectedIndex = 4;
                #region 选中行高亮显示
                pnlAddress.Paint += UiMethod.Panel_Blue;
                tableLayoutPanel7.Paint += UiMethod.Panel_orangeRed;
                cmbInterval.SelectedIndex = 0;
                cmbCurrentPackNo.SelectedIndex = 0;
                #endregion
            }
            {
                #region 去掉上位机参数设置选项卡
                // Removes the upper-setting tab at startup so it is hidden. The CMD DATA tab below
                // is removed the same way.
                if (tabControl1.TabPages.Contains(tbpgUpperSetting))
                {
                    tabControl1.TabPages.Remove(tbpgUpperSetting);
                }

                #endregion
                #region CMD DATA 选项卡 
               
                  if (tabControl1.TabPages.Contains(tbpgCmd))
                {
                    tabControl1.TabPages.Remove(tbpgCmd);
                }
                #endregion
                #region 系统设置里的复选框
                // Only the exact string "1" ticks a box. A missing key reads as null and leaves
                // the box unticked.
                string autoTime = ConfigurationManager.AppSettings["AutoWriteTime"];
                chkBmsTimeAutoWrite.Checked = autoTime == "1";
                string clearInputBox = ConfigurationManager.AppSettings["ClearInput"];
                chkAutoClearInput.Checked = clearInputBox == "1";
                string bmsNotRepeat = ConfigurationManager.AppSettings["BmsNotRepeat"];
                chkIsBmsNotRepeat.Checked = (bmsNotRepeat == "1");
                string pkSnNotRepeat = ConfigurationManager.AppSettings["PkSnNoRepeat"];
                chkPackSnNoRepeat.Checked = (pkSnNotRepeat == "1");
                // This box is forced on at every start, whatever its state was before.
                chkRealDataToBottom.Checked = true;
                #endregion
                #region 与存储设置相关的控件
                panel18.Paint += UiMethod.Panel_Paint;
                // Starting with rdStoreNone checked makes _isStoreToBottom false.
                rdStoreNone.Checked = true;
                
                tbpnlBMStime.Paint += UiMethod.Panel_Paint;
                pnlStoreRowSelectedSet.Paint += UiMethod.Panel_Paint;
                #endregion
                #region 与参数设置相关的控件
                tabpgParamsSetting.Paint += UiMethod.Panel_Paint;
                tableLayoutPanel19.Paint += UiMethod.Panel_Paint;
                tableLayoutPanel20.Paint += UiMethod.Panel_Paint;
                tableLayoutPanel21.Paint += UiMethod.Panel_Paint;
                tableLayoutPanel22.Paint += UiMethod.Panel_Paint;
                tableLayoutPanel23.Paint += UiMethod.Panel_Paint;
                tableLayoutPanel24.Paint += UiMethod.Panel_Paint;
                tableLayoutPanel25.Paint += UiMethod.Panel_Paint;
                tableLayoutPanel26.Paint += UiMethod.Panel_Paint;
                tableLayoutPanel27.Paint += UiMethod.Panel_Paint;
                tableLayoutPanel28.Paint += UiMethod.Panel_Paint;
                tableLayoutPanel30.Paint += UiMethod.Panel_Paint;
                #endregion
            }
            // Gives the command-data grid's headers a bold 12 pt font.
            grdRecAndSend.ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle { Font = new Font("微软雅黑", 12, FontStyle.Bold) };
        }
       
        /// <summary>
        /// 关闭com口
        /// </summary>
        private void SerialPortClose()
        {
            try
            {
                // Close is called only on an open port, and any exception it raises is swallowed.
                if (bms_SerialPort.IsOpen)
                {
                    bms_SerialPort.Close();
                }
            }
            catch
            {
                // ignored
            }
        }
        /// <summary>
        /// 接收发现数据发送错误，检查出错位置来开启com口，目前用于Comming接收开启的线程中
        /// </summary>
        private void OpenWhenError()
        {
            // Returns early if the port is already open, a connection attempt is in progress, or
            // monitoring is off. A failed open is ignored, so a later call simply tries again.
            if (bms_SerialPort.IsOpen || IsConnectTrying || !IsMonitoring)
            {
                return;
            }
            try
            {
                bms_SerialPort.Open();
            }
            catch 
            {
            }
        }
        /// <summary>
        /// 打开串口
        /// </summary>
        /// <returns></returns>
        private bool SerialPortOpen(ref string msg)
        {
            try
            {
                // The port is closed first because SerialPort refuses a PortName change while it
                // is open. Any failure returns false, with the exception text in msg.
                SerialPortClose();
                bms_SerialPort.PortName = _portName;
                bms_SerialPort.BaudRate = _baudrate;
                bms_SerialPort.Open();
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Maps a device return code to localized text, using a LanguagePack id with a Chinese
        /// fallback. Codes 7 and 8, and any code not listed, return an empty string; for example,
        /// 144 returns the ADR error text.
        /// </summary>
        private static string GetMsgByRtn(byte rtn)
        {
            string msg = "";
            switch (rtn)
            {
                case 0: msg = LanguagePack.GetLanguageText(99, "完成", null); break;
                case 1: msg = LanguagePack.GetLanguageText(15, "版本错误", null); break;
                case 2: msg = LanguagePack.GetLanguageText(16, "数据信息校验和错误", null); break;
                case 3: msg = LanguagePack.GetLanguageText(17, "数据信息校验码错误", null); break;
                case 4: msg = LanguagePack.GetLanguageText(18, "命令无效", null); break;
                case 5: msg = LanguagePack.GetLanguageText(19, "命令格式错误", null); break;
                case 6: msg = LanguagePack.GetLanguageText(20, "无效数据", null); break;
                case 9: msg = LanguagePack.GetLanguageText(21, "写入错误", null); break;
                case 144: msg = LanguagePack.GetLanguageText(22, "ADR错误", null); break;
                case 145: msg = LanguagePack.GetLanguageText(23, "通信错误", null); break;
                case 0x07: break;
                case 0x08: break;
            }

            return msg;
        }
        /// <summary>
        /// tableLayputPanel添加新控件
        /// </summary>
        /// <param name="parentControl"></param>
        /// <param name="control"></param>
        /// <param name="atColunmIndex"></param>
        /// <param name="atRowIndex"></param>
        private static void TableLayoutPanelAddChild(TableLayoutPanel parentControl, Control control, int atColunmIndex, int atRowIndex)
        {
            // Re-invokes itself on the panel's UI thread with the same arguments, then places the
            // control in the given column and row.
            if (parentControl.InvokeRequired)
            {
                TableLayoutPanelAddChildCallBack d = TableLayoutPanelAddChild;
                parentControl.Invoke(d, parentControl, control, atColunmIndex, atRowIndex);                
            }
            else
            {
                parentControl.Controls.Add(control, atColunmIndex, atRowIndex);
            }
        }
        /// <summary>
        /// 设置bar的颜色
        /// </summary>
        /// <param name="color"></param>
        private void SetBarColor(Color color)
        {
            // Re-invokes itself on prBar's thread before setting ChunkColor.
            if (prBar.InvokeRequired)
            {
                SetBarColorCb d = SetBarColor;
                prBar.Invoke(d, color);
            }
            else
            {
                prBar.ChunkColor = color;
            }
        }
        /// <summary>
        /// 状态机，表格布局大小重新设置
        /// </summary>
        /// <param name="rowHeight"></param>
        /// <param name="totalRowCount"></param>
        private void tableLayoutPanelSetting(int rowHeight, float totalRowCount)
        {
            if (tableLayoutPanel2.InvokeRequired)
            {
                tableLayoutPanelSettingCallBack d = tableLayoutPanelSetting;
                tableLayoutPanel2.Invoke(d, rowHeight, totalRowCount);
            }
            else
            {
                // Removes all child controls, then deletes row styles from the last row index down
                // to 2. Row styles 0 and 1 remain, and the panel height is reset to rowHeight.
                tableLayoutPanel2.Controls.Clear();
                for (int rowIndex = tableLayoutPanel2.RowCount - 1; rowIndex > 1; rowIndex--)
                {
                    tableLayoutPanel2.RowStyles.RemoveAt(rowIndex);//先清空table实际rowcount
                }
                tableLayoutPanel2.Height = rowHeight;
                // The first row gets an equal share of the height. For example, totalRowCount 4
                // gives (1/4)×100 = 25 percent.
                tableLayoutPanel2.RowStyles[0] = new RowStyle(SizeType.Percent, (float)((1f / totalRowCount) * 100));
            }
        }
        /// <summary>
        /// 重置table布局的高度增加值
        /// </summary>
        /// <param name="rowHeight"></param>
        /// <param name="eachRowHeightPersent"></param>
        private void tableLayoutPanelHeigthAdd(int rowHeight, float eachRowHeightPersent)
        {
            if (tableLayoutPanel2.InvokeRequired)
            {
                tableLayoutPanelHeigthAddCallBack d = tableLayoutPanelHeigthAdd;
                tableLayoutPanel2.Invoke(d, rowHeight, eachRowHeightPersent);
            }
            else
            {
                // Each call grows the panel by rowHeight and appends one percent-sized row style.
                // Its eachRowHeightPersent is taken as given and not normalised against the other
                // rows.
                tableLayoutPanel2.Height += rowHeight;
                tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, eachRowHeightPersent));
            }
        }


     
        #endregion
    }
}
