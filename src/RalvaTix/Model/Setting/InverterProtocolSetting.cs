/*
 * Holds the inverter protocol selection: an enable flag plus CAN and RS485 protocol codes and a
 * mode. Each of the three ints starts at -1 and IsEnable starts false. Every setter stores the
 * value and raises PropertyChanged by name. Nothing here checks that a code is known or that the
 * mode fits in a ushort, so -1 or values above 65535 pass through as given.
 */
using GalaSoft.MvvmLight;
using RalvaTix.View.Setting;

namespace RalvaTix.Model.Setting
{
    public class InverterProtocolSetting : ViewModelBase
    {
        /// <summary>
        /// 是否可读的
        /// </summary>
        private bool isEnable;

        /// <summary>
        /// 是否可读
        /// </summary>
        public bool IsEnable
        {
            get { return isEnable; }
            set
            {
                isEnable = value;
                RaisePropertyChanged("IsEnable");
            }
        }

        /// <summary>
        /// CAN协议代号
        /// </summary>
        private int canProtocol = -1;

        /// <summary>
        /// CAN协议代号
        /// </summary>
        public int CanProtocol
        {
            get { return canProtocol; }
            set
            {
                canProtocol = value;
                RaisePropertyChanged("CanProtocol");
            }
        }

        /// <summary>
        /// RS485协议代号
        /// </summary>
        private int _485Protocol = -1;

        /// <summary>
        /// RS485协议代号
        /// </summary>
        public int RS485Protocol
        {
            get { return _485Protocol; }
            set
            {
                _485Protocol = value;
                RaisePropertyChanged("RS485Protocol");
            }
        }

        /// <summary>
        /// 默认的模式，直接为ushort类型
        /// </summary>
        private int mode = -1;

        /// <summary>
        /// 默认的模式，直接为ushort类型
        /// </summary>
        public int Mode
        {
            get { return mode; }
            set
            {
                mode = value;
                RaisePropertyChanged("Mode");
            }
        }

        /// <summary>
        /// Leaves all defaults in place; callers assign each property afterwards.
        /// </summary>
        public InverterProtocolSetting()
        {

        }
    }
}
