using GalaSoft.MvvmLight;
using System.Collections.Generic;

namespace RalvaTix.ViewModel.Monitoring
{
    public class SerialConnectViewModel : ViewModelBase
    {
        public List<string> SerialPortNames { get; set; } = new List<string>();
        public int SelectSerialPort { get; set; }
        public string SelectAdr { get; set; }
        public int SelectPack { get; set; }
        public void CloseHandler()
        {
        }
    }
}
