/*
 * Bindable pairing of a display title with a one-byte protocol code. The constructor assigns
 * through the property setters, so each raises a change notification, and any byte value from 0 to
 * 255 is accepted without checks.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using RalvaTix.Abstract;

namespace RalvaTix.Model
{
    public class ProtocolCode:ObservableObject
    {
        private string title = string.Empty;
        private byte code;
        public string Title
        {
            get => title;
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        public ProtocolCode(string title, byte code)
        {
            Title = title;
            Code = code;
        }

        /// <summary>
        /// 协议报文
        /// </summary>
        public byte Code
        {
            get => code;
            set
            {
                code = value;
                RaisePropertyChanged("Code");
            }
        }
    }
}
