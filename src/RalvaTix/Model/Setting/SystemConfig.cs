/*
 * Holds one system setting row: a title, a numeric value, an optional list of allowed values, a
 * string and a bool value, display-mode flags, and read, write, reset and calibration commands
 * with their enable flags. SetItemSource fills NewValueArray with evenly spaced values rounded to
 * two decimals. From then on the SetValue setter refuses any number not in that list and shows an
 * error notice on the UI thread instead. The BMS reference and all commands are stored as given;
 * nothing here calls them. The display flags and the Can flags are independent of each other and
 * of the commands.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace RalvaTix.Model.Setting
{
    /// <summary>
    /// 系统配置
    /// </summary>
    public class SystemConfig : ViewModelBase
    {
        private string title = "设置项";
        private double setValue;
        private string setStrValue = string.Empty;
        private BMS bmsInstance;
        private bool isText;
        private bool isTextBox;
        private bool isCheckBox;
        private bool bValue;
        private ObservableCollection<double> newValueArray = new ObservableCollection<double>();
        private bool canCalibration;
        private RelayCommand calibration;
        private RelayCommand read;
        private RelayCommand write;
        private RelayCommand reset;
        private bool canReset;
        private bool canRead;
        private bool canWrite;

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        public BMS BmsInstance
        {
            get
            {
                return bmsInstance;
            }

            set
            {
                bmsInstance = value;
                RaisePropertyChanged("BmsInstance");
            }
        }

        public SystemConfig(string title, double setValue, BMS bms)
        {
            BmsInstance = bms;
            Title = title;
            // NewValueArray is still empty here, so any value is accepted. An item source added
            // later does not recheck it.
            SetValue = setValue;
        }

        public void SetItemSource(double itemsSourceStart, double step, double itemsSourceEnd)
        {
            // The quotient is truncated. Floating-point error can leave it one short: (0.3 - 0) /
            // 0.1 is 2.999..., which becomes 2, so the count is raised when the next rounded value
            // does not pass the rounded end.
            int capacity = (int)((itemsSourceEnd - itemsSourceStart) / step);
            if (Math.Round(itemsSourceStart + (capacity + 1) * step, 2) <= Math.Round(itemsSourceEnd, 2))
                capacity++;
            // The loop is inclusive, so it adds capacity + 1 values. For start 0, step 0.5, end 2:
            // capacity is 4, and the check on 2.5 fails, so the list is 0, 0.5, 1, 1.5, 2. If the
            // end is below the start, capacity is negative and nothing is added.
            for (int i = 0; i <= capacity; i++)
            {
                // Values are appended, so calling SetItemSource twice leaves duplicates in the
                // list rather than replacing it.
                NewValueArray.Add(Math.Round(itemsSourceStart + i * step, 2));
            }
        }

        /// <summary>
        /// 设置后的值
        /// </summary>
        public double SetValue
        {
            get { return setValue; }
            set
            {
                // Contains compares doubles exactly, so a value must match a rounded entry bit for
                // bit. For example, 0.1 + 0.2 gives 0.30000000000000004, which is refused even
                // though 0.3 is in the list. An empty list disables the check.
                if (NewValueArray.Count > 0 && !NewValueArray.Contains(value))
                {
                    // CheckBeginInvokeOnUI runs the notice at once on the UI thread, or queues it
                    // there from another thread. The setter returns immediately in both cases,
                    // keeping the old value.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ErrNotice5"), ResourceManager.Current.GetStringResourceByKey("ParameterSetting"), 3, Panuon.UI.Silver.MessageBoxIcon.Error);
                    });
                    return;
                }

                setValue = value;
                // Raised only on acceptance; a refused value sends no notification, so a bound
                // control can keep showing what the user typed.
                RaisePropertyChanged("SetValue");
            }
        }

        /// <summary>
        /// 设置后的字符串值
        /// </summary>
        public string SetStrValue
        {
            get { return setStrValue; }
            set
            {
                setStrValue = value;
                RaisePropertyChanged("SetStrValue");
            }
        }

        /// <summary>
        /// 只是文本
        /// </summary>
        public bool IsText
        {
            get { return isText; }
            set
            {
                isText = value;
                RaisePropertyChanged("IsText");
            }
        }
        /// <summary>
        /// 是输入框
        /// </summary>
        public bool IsTextBox
        {
            get { return isTextBox; }
            set
            {
                isTextBox = value;
                RaisePropertyChanged("IsTextBox");
            }
        }
        /// <summary>
        /// 是复选框
        /// </summary>
        public bool IsCheckBox
        {
            get { return isCheckBox; }
            set
            {
                isCheckBox = value;
                RaisePropertyChanged("IsCheckBox");
            }
        }

        /// <summary>
        /// 布尔型的值
        /// </summary>
        public bool BValue
        {
            get { return bValue; }
            set
            {
                bValue = value;
                RaisePropertyChanged("BValue");
            }
        }

        /// <summary>
        /// 新的参数必须要是此集合中的值
        /// </summary>
        public ObservableCollection<double> NewValueArray
        {
            // Assigning a new collection replaces the allowed set used by the SetValue check
            // without rechecking the current value.
            get { return newValueArray; }
            set
            {
                newValueArray = value;
                RaisePropertyChanged("NewValueArray");
            }
        }
        /// <summary>
        /// 否有校准功能
        /// </summary>
        public bool CanCalibration
        {
            get
            {
                return canCalibration;
            }

            set
            {
                canCalibration = value;
                RaisePropertyChanged("CanCalibration");
            }
        }

        /// <summary>
        /// 校准命令
        /// </summary>
        public RelayCommand Calibration
        {
            get
            {
                return calibration;
            }

            set
            {
                calibration = value;
                RaisePropertyChanged("Calibration");
            }
        }
        /// <summary>
        /// 读取
        /// </summary>
        public RelayCommand Read
        {
            get
            {
                return read;
            }

            set
            {
                read = value;
                RaisePropertyChanged("Read");
            }
        }

        /// <summary>
        /// 写入
        /// </summary>
        public RelayCommand Write
        {
            get
            {
                return write;
            }

            set
            {
                write = value;
                RaisePropertyChanged("Write");
            }
        }


        /// <summary>
        /// 重置
        /// </summary>
        public RelayCommand Reset
        {
            get
            {
                return reset;
            }

            set
            {
                reset = value;
                RaisePropertyChanged("Reset");
            }
        }

        /// <summary>
        /// 是否有重置
        /// </summary>
        public bool CanReset
        {
            get
            {
                return canReset;
            }

            set
            {
                canReset = value;
                RaisePropertyChanged("CanReset");
            }
        }
        /// <summary>
        /// 是否允许读
        /// </summary>
        public bool CanRead
        {
            get
            {
                return canRead;
            }

            set
            {
                canRead = value;
                RaisePropertyChanged("CanRead");
            }
        }
        /// <summary>
        /// 是否允许写
        /// </summary>
        public bool CanWrite
        {
            get
            {
                return canWrite;
            }

            set
            {
                canWrite = value;
                RaisePropertyChanged("CanWrite");
            }
        }
    }
}
