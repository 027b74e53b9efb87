/*
 * Pairs a protocol serial byte with a display name. The constructor sets only the serial, leaving
 * the name empty until ProtocolName is assigned, and both setters raise PropertyChanged.
 */
using GalaSoft.MvvmLight;

namespace RalvaTix.Model.Setting
{
    public class ProtocolItem : ViewModelBase
    {
        /// <summary>
        /// 编号
        /// </summary>
        public byte ProtocolSerial
        {
            get { return protocolSerial; }
            set
            {
                protocolSerial = value;
                RaisePropertyChanged("ProtocolSerial");
            }
        }

        private string protocolName = string.Empty;//名字

        /// <summary>
        /// 名字
        /// </summary>
        public string ProtocolName
        {
            get { return protocolName; }
            set
            {
                protocolName = value;
                RaisePropertyChanged("ProtocolName");
            }
        }

        private byte protocolSerial;//编号
        /// <summary>
        /// Goes through the property, so PropertyChanged fires during construction, before any
        /// handler can be attached.
        /// </summary>
        public ProtocolItem(byte _serial)
        {
            ProtocolSerial = _serial;
        }
    }
}
