/*
 * Supplies the BS-PACE compatible RS485 protocol's parameter-form definitions and its default
 * monitoring flags. GenFormSetting2 builds seven BMSFormConfig2 entries in a fixed order. Each
 * entry has a localized title and minimum/maximum bounds for its warning, protection and
 * protection-recovery values. BalancedStatus2Array unpacks balance-status bytes into one bool per
 * bit. InitMonitoringData writes a fixed set of feature and page flags onto the shared BMSInstance
 * and its PackStates.
 */
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// BS-PACE兼容RS485-V1协议
    /// </summary>
    public partial class BS_PACE_RS485_LS_V1 : RS485Protocal
    {
        /// <summary>
        /// Builds a new collection on every call, so callers can edit it without affecting later
        /// calls. Forms appear in the order they are added: charge high, charge low, discharge
        /// high, discharge low, MOS high, ambient high, ambient low. Titles come from
        /// ResourceManager.Current by key, so they follow the current resource language.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            var formCollection = new ObservableCollection<BMSFormConfig2>();

            var forms = new BMSFormConfig2();
            forms.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");

            // Warning, protection and recovery all share the same 20..100 range on this form. This
            // form gets CheckLink 2. The four charge/discharge forms get 2, 3, 0 and 1 in order.
            forms.MinWarnning = 20;
            forms.MaxWarnning = 100;
            forms.MinProtect = 20;
            forms.CheckLink = 2;
            forms.MaxProtect = 100;

            forms.MinProtectRecovery = 20;
            forms.MaxProtectRecovery = 100;
            formCollection.Add(forms);

            forms = new BMSFormConfig2();
            forms.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");

            // Low-side forms use a range that crosses zero, -35..30. They are also the only forms
            // that set CheckMethod to true.
            forms.MinWarnning = -35;
            forms.MaxWarnning = 30;
            forms.MinProtect = -35;
            forms.CheckLink = 3;
            forms.MaxProtect = 30;
            forms.CheckMethod = true;
            forms.MinProtectRecovery = -35;
            forms.MaxProtectRecovery = 30;
            formCollection.Add(forms);

            forms = new BMSFormConfig2();
            forms.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");

            forms.MinWarnning = 20;
            forms.MaxWarnning = 100;
            forms.MinProtect = 20;
            // CheckLink 0 on discharge-high, set between the protect bounds like on the other
            // linked forms.
            forms.CheckLink = 0;
            forms.MaxProtect = 100;

            forms.MinProtectRecovery = 20;
            forms.MaxProtectRecovery = 100;
            formCollection.Add(forms);

            forms = new BMSFormConfig2();
            forms.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");

            forms.MinWarnning = -35;
            forms.MaxWarnning = 30;
            forms.MinProtect = -35;
            forms.CheckMethod = true;
            forms.MaxProtect = 30;
            // CheckLink 1 completes the 0–3 set across the four charge/discharge forms.
            forms.CheckLink = 1;

            forms.MinProtectRecovery = -35;
            forms.MaxProtectRecovery = 30;
            formCollection.Add(forms);

            forms = new BMSFormConfig2();
            forms.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");

            // The MOS form uses a wider 30..120 range. It leaves CheckLink and CheckMethod at
            // their BMSFormConfig2 defaults.
            forms.MinWarnning = 30;
            forms.MaxWarnning = 120;

            forms.MinProtect = 30;
            forms.MaxProtect = 120;

            forms.MinProtectRecovery = 30;
            forms.MaxProtectRecovery = 120;
            formCollection.Add(forms);

            forms = new BMSFormConfig2();
            forms.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");


            // The ambient-high form mirrors the charge- and discharge-high ranges, 20..100, but
            // has no CheckLink.
            forms.MinWarnning = 20;
            forms.MaxWarnning = 100;
            forms.MinProtect = 20;
            forms.MaxProtect = 100;

            forms.MinProtectRecovery = 20;
            forms.MaxProtectRecovery = 100;
            formCollection.Add(forms);

            forms = new BMSFormConfig2();
            forms.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");

            forms.MinWarnning = -35;
            forms.MaxWarnning = 30;
            // The ambient-low form sets CheckMethod like the other low forms but has no CheckLink.
            forms.CheckMethod = true;
            forms.MinProtect = -35;
            forms.MaxProtect = 30;
            forms.MinProtectRecovery = -35;
            forms.MaxProtectRecovery = 30;
            formCollection.Add(forms);

            return formCollection;
        }

        /// <summary>
        /// 平衡状态转换
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // The result is sized to hold every bit of the input. Only the first 16 slots are
            // filled, and the rest stay false.
            var res = new bool[bytes.Length * 8];
            // BitArray numbers bits from the least significant bit of each byte. For example,
            // bytes {0x01, 0x80} give res[0] = true and res[15] = true.
            var bitArray = new System.Collections.BitArray(bytes);
            // The fixed bound of 16 needs at least two input bytes. With fewer, bitArray[i] is
            // indexed past its length and throws.
            for (int i = 0; i < 16; i++)
            {
                res[i] = bitArray[i];
            }
            return res;
        }

        /// <summary>
        /// 信息-默认设置
        /// </summary>
        public override void InitMonitoringData()
        {
            // Applies this protocol's defaults on top of whatever BMSInstance held before. Flags
            // not listed here keep their prior values.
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
            BMSInstance.IndependentVoltage_Enable = false;
            BMSInstance.IndependentCurrent_Enable = false;
            BMSInstance.AllRemainCapacity_Enable = false;
            BMSInstance.AllFullCapacity_Enable = false;
            BMSInstance.SystemLock_Enable = false;
            BMSInstance.TotalKWH_Enable = false;
            BMSInstance.TotalAH_Enable = false;
            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.ShowInternalVersion = false;
            // PackStates flags control which pack status indicators are visible. Switch-style
            // indicators for LED alarm, beep alarm, limit and forced sleep are shown. Balance,
            // communication and fire-extinguisher ones are hidden.
            BMSInstance.PackStates.ShowACin = true;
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
            BMSInstance.ShowProtocolSetting = false;
            // Mode is set to -1 alongside ShowProtocolSetting = false, leaving no protocol-setting
            // mode selected.
            BMSInstance.ProtocolSetting.Mode = -1;

        }
    }
}
