/*
 * Supplies the setup for a serial-link module protocol: a fixed list of parameter-form rows with
 * their allowed ranges, a helper that unpacks a status byte array into per-bit flags, and a
 * routine that turns features, pages and pack-state indicators of the shared BMSInstance on or
 * off. GenFormSetting2 and InitMonitoringData each build their result or settings from scratch, so
 * neither depends on the other having run. The bit helper is private and uses no shared state.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// 模块串口通讯协议
    /// </summary>
    public partial class HS_PACE_232_BP_V24 : RS232Protocal
    {
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            // Each row applies one min/max pair to its warning, protect and protect-recovery
            // values; for example, the first row allows 20 to 100 for all three. The rows whose
            // range starts below zero are the ones that set CheckMethod. CheckLink pairs rows by
            // position: row 0 points to row 2 and row 2 back to row 0, and rows 1 and 3 point to
            // each other the same way. Rows 4 to 6 leave CheckLink unset.
            ObservableCollection <BMSFormConfig2> configs = new ObservableCollection<BMSFormConfig2>
            {
                new BMSFormConfig2 { Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh"), MinWarnning = 20, MaxWarnning = 100, MinProtect = 20, MaxProtect = 100, CheckLink = 2,MinProtectRecovery =20,MaxProtectRecovery = 100 },
                new BMSFormConfig2 { Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow"), MinWarnning = -35, MaxWarnning = 30,MinProtect=-35,CheckLink=3, MaxProtect = 30, CheckMethod = true ,MinProtectRecovery = -35,MaxProtectRecovery = 30},
                new BMSFormConfig2 { Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh"), MinWarnning = 20, MaxWarnning = 100, MinProtect = 20, CheckLink = 0, MaxProtect = 100 ,MinProtectRecovery = 20,MaxProtectRecovery =100 },
                new BMSFormConfig2 { Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow"), MinWarnning = -35, MaxWarnning = 30,MinProtect=-35,CheckMethod = true, MaxProtect = 30,CheckLink=1 ,MinProtectRecovery=-35,MaxProtectRecovery=30},
                new BMSFormConfig2 { Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh"), MinWarnning = 30, MaxWarnning = 120, MinProtect =30, MaxProtect = 120 ,MinProtectRecovery = 30,MaxProtectRecovery=120},
                new BMSFormConfig2 { Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature"), MinWarnning = 20, MaxWarnning = 100, MinProtect = 20, MaxProtect = 100,MinProtectRecovery = 20,MaxProtectRecovery =100 },
                new BMSFormConfig2 { Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature"), MinWarnning = -35, MaxWarnning = 30, CheckMethod = true,MinProtect=-35, MaxProtect = 30 ,MinProtectRecovery = -35,MaxProtectRecovery = 30},
            };
            return configs;
        }
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // The result has one entry per input bit, but only the first 16 are filled. With 4
            // input bytes the array has 32 entries, and entries 16 to 31 stay false. The input
            // needs at least two bytes, since the loop reads 16 bits.
            bool[] array = new bool[bytes.Length * 8];
            // BitArray orders bits least-significant first within each byte, so array[0] is bit 0
            // of bytes[0] and array[8] is bit 0 of bytes[1].
            BitArray bits = new BitArray(bytes);
            for (int i = 0; i < 16; i++)
            {
                array[i] = bits[i];
            }
            return array;
        }
        public override void InitMonitoringData()
        {
            // Marks the instance as an RS232 link at address 1, then sets which readings, pages
            // and pack-state indicators are enabled for this protocol. Each flag named here is
            // assigned explicitly, so its earlier value does not matter.
            BMSInstance.Is232Link = true;
            BMSInstance.Adr = 1;
            BMSInstance.IsTN = false;
            BMSInstance.LoadCurrent_Enable = false;
            BMSInstance.AllVoltage_Enable = true;
            BMSInstance.SelectCurrent_Enable = true;
            BMSInstance.SelectSOH_Enable = true;
            BMSInstance.SelectSOC_Enable = true;
            BMSInstance.Cycles_Enable = true;
            BMSInstance.RemainingCapacity_Enable = true;
            BMSInstance.FullCapacity_Enable = true;
            BMSInstance.IndependentVoltage_Enable = true;
            BMSInstance.IndependentCurrent_Enable = true;
            BMSInstance.SystemLock_Enable = true;
            BMSInstance.AllRemainCapacity_Enable = true;
            BMSInstance.AllFullCapacity_Enable = true;
            BMSInstance.TotalKWH_Enable = false;
            BMSInstance.TotalAH_Enable = false;
            BMSInstance.ProtocolSetting.Mode = -2;
            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;

            BMSInstance.PackStates.ShowACin = true;

            BMSInstance.ShowProtocolSetting = true;
            BMSInstance.ShowInternalVersion = true;
            BMSInstance.PackStates.ShowChargeMOSState = true;
            BMSInstance.PackStates.ShowSoldershts = false;
            BMSInstance.PackStates.ShowDisChargeMOSState = true;
            BMSInstance.PackStates.ShowfullyCharge = true;
            BMSInstance.PackStates.Showheater = true;
            BMSInstance.PackStates.ShowLimit = true;
            BMSInstance.PackStates.ShowStaticBalance = false;
            BMSInstance.PackStates.ShownomalChargeCurrent = true;
            BMSInstance.PackStates.ShownomalDisChargeCurrent = true;
            BMSInstance.PackStates.ShowCommLock = false;
            BMSInstance.PackStates.ShowCommCHG = false;
            BMSInstance.PackStates.ShowVolDiffCHG = false;
            BMSInstance.PackStates.ShowFireEx = false;
            BMSInstance.PackStates.ShowheaterSwitch = false;

            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;
            BMSInstance.PackStates.ShowLimitSwitch = true;
            BMSInstance.PackStates.ShowForcedSleep = true;
            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;

            // Empties the CAN and RS485 protocol collections, so neither holds entries once this
            // protocol's monitoring setup has run.
            BMSInstance.CanProtocols.Clear();
            BMSInstance.RS485Protocols.Clear();
        }
    }
}
