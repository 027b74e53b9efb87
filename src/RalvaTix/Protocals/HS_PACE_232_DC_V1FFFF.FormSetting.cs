/*
 * Supplies the parameter-form template and the initial monitoring setup for an RS232-linked
 * battery management protocol. GenFormSetting2 builds a new collection of seven threshold entries.
 * Each entry has a localized title and minimum and maximum bounds for its warning, protection and
 * protection-recovery values. InitMonitoringData writes link, address and visibility flags
 * straight onto the shared BMSInstance and empties its CAN and RS485 protocol lists. A private
 * helper turns a byte buffer into per-bit booleans, keeping only the first 16 bits.
 */
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;


namespace RalvaTix.Protocals
{
    /// <summary>
    /// 基于液冷V1 FFFF协议（2021-2-2）定制
    /// 主要差别
    /// 1,整串模式显示SOC
    /// 2，按照时序点显示温度与均衡
    /// 3，按照2组显示单体电压
    /// </summary>
    public partial class HS_PACE_232_DC_V1FFFF : RS232Protocal
    {
        #region generate dynamic form based on protocal
        /// <summary>
        /// Provide list of Form template firstly in updated protocal
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            // A new collection is built on every call, so no two calls share entries. Within each
            // entry, warning, protection and recovery get the same lower bound and the same upper
            // bound.
            ObservableCollection<BMSFormConfig2> list = new ObservableCollection<BMSFormConfig2>();

            // Charge high, discharge high and ambient high all use the 20 to 100 range. The order
            // of the Add calls fixes the order of the returned collection.
            BMSFormConfig2 chargehigh = new BMSFormConfig2();
            chargehigh.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");
            chargehigh.MinWarnning = 20;
            chargehigh.MaxWarnning = 100;
            chargehigh.MinProtect = 20;
            // CheckLink is set only on the four charge and discharge entries, with values 2, 3, 0
            // and 1 in list order. The MOS and ambient entries keep the default that
            // BMSFormConfig2 gives.
            chargehigh.CheckLink = 2;
            chargehigh.MaxProtect = 100;
            chargehigh.MinProtectRecovery = 20;
            chargehigh.MaxProtectRecovery = 100;
            list.Add(chargehigh);

            // The low-side entries (charge low, discharge low, ambient low) all use the -35 to 30
            // range.
            BMSFormConfig2 chargelow = new BMSFormConfig2();
            chargelow.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");
            chargelow.MinWarnning = -35;
            chargelow.MaxWarnning = 30;
            chargelow.MinProtect = -35;
            chargelow.CheckLink = 3;
            chargelow.MaxProtect = 30;
            // CheckMethod is set true only on the three low-side entries; the high-side and MOS
            // entries leave it unset.
            chargelow.CheckMethod = true;
            chargelow.MinProtectRecovery = -35;
            chargelow.MaxProtectRecovery = 30;
            list.Add(chargelow);


            BMSFormConfig2 dischargehigh = new BMSFormConfig2();
            dischargehigh.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");
            dischargehigh.MinWarnning = 20;
            dischargehigh.MaxWarnning = 100;
            dischargehigh.MinProtect = 20;
            dischargehigh.CheckLink = 0;
            dischargehigh.MaxProtect = 100;
            dischargehigh.MinProtectRecovery = 20;
            dischargehigh.MaxProtectRecovery = 100;
            list.Add(dischargehigh);

            BMSFormConfig2 dischargelow = new BMSFormConfig2();
            dischargelow.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");
            dischargelow.MinWarnning = -35;
            dischargelow.MaxWarnning = 30;
            dischargelow.MinProtect = -35;
            dischargelow.CheckMethod = true;
            dischargelow.MaxProtect = 30;
            dischargelow.CheckLink = 1;
            dischargelow.MinProtectRecovery = -35;
            dischargelow.MaxProtectRecovery = 30;
            list.Add(dischargelow);

            // The MOS entry has the widest range, 30 to 120, and sets neither CheckLink nor
            // CheckMethod.
            BMSFormConfig2 Mosthreshold = new BMSFormConfig2();
            Mosthreshold.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");
            Mosthreshold.MinWarnning = 30;
            Mosthreshold.MaxWarnning = 120;
            Mosthreshold.MinProtect = 30;
            Mosthreshold.MaxProtect = 120;
            Mosthreshold.MinProtectRecovery = 30;
            Mosthreshold.MaxProtectRecovery = 120;
            list.Add(Mosthreshold);


            BMSFormConfig2 Temphighthreshold = new BMSFormConfig2();
            Temphighthreshold.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");
            Temphighthreshold.MinWarnning = 20;
            Temphighthreshold.MaxWarnning = 100;
            Temphighthreshold.MinProtect = 20;
            Temphighthreshold.MaxProtect = 100;
            Temphighthreshold.MinProtectRecovery = 20;
            Temphighthreshold.MaxProtectRecovery = 100;
            list.Add(Temphighthreshold);

            BMSFormConfig2 templowthreshold = new BMSFormConfig2();
            templowthreshold.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");
            templowthreshold.MinWarnning = -35;
            templowthreshold.MaxWarnning = 30;
            templowthreshold.CheckMethod = true;
            templowthreshold.MinProtect = -35;
            templowthreshold.MaxProtect = 30;
            templowthreshold.MinProtectRecovery = -35;
            templowthreshold.MaxProtectRecovery = 30;
            list.Add(templowthreshold);

            return list;

        }



        /// <summary>
        /// Expands a byte buffer into one boolean per bit, using BitArray's bit order.
        /// </summary>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // The result holds eight entries per input byte, so 4 bytes give 32 booleans. Only
            // indexes 0 to 15 are ever filled, and the rest stay false.
            bool[] booleans = new bool[bytes.Length * 8];

            // BitArray orders bits least significant first within each byte, so bit 0 of bytes[0]
            // lands at index 0 and bit 7 of bytes[1] at index 15. For example, {0x01, 0x80} sets
            // only indexes 0 and 15.
            BitArray ba = new BitArray(bytes);


            // The loop reads exactly 16 bits, so the input needs at least two bytes for every
            // index read here to exist.
            for (int i = 0; i < 16; i++)
            {
                booleans[i] = ba[i];
            }

            return booleans;
        }
        #endregion

        #region Init monitoring items based on protocal
        /// <summary>
        /// Init monitoring data based on different BMS
        /// Init steps：
        /// 1. CommunicationInterface
        /// 2. Monitoring items
        /// 3. Page switch
        /// 4. PackStates
        /// 5. Protocol version
        /// 6. CAN protocal and Modbus protocal
        /// </summary>
        public override void InitMonitoringData()
        {
            // Values are written straight onto the shared BMSInstance, overwriting whatever these
            // properties held before the call.
            BMSInstance.Is232Link = true;

            // The address is fixed at 1 and IsTN is cleared; nothing is read from the device here.
            BMSInstance.Adr = 1;
            BMSInstance.IsTN = false;

            #region IsVisible
            // Load current, independent voltage and current, aggregate capacities, system lock and
            // the totals are hidden. Total voltage, current, SOH, SOC, cycles, remaining capacity
            // and full capacity are shown.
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

            #endregion

            // Page switching is enabled together with the export and history pages.
            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;

            #region PackageStates
            // Pages to be switched
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.ShowInternalVersion = true;
            // Packagestates
            BMSInstance.PackStates.ShowACin = true;
            // Charge and discharge MOS states, AC-in, full charge, heater, limit and normal
            // current indicators are shown. Static balance and the comm-related states are hidden.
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
            // ShowSignalTest and ShowAlarmRec sit on BMSInstance itself, not on PackStates, even
            // though they are set in this region.
            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;
            #endregion

            #region Init Protocol version
            // Protocol version
            BMSInstance.ShowProtocolSetting = true;
            // Mode is written as the literal -2 while the protocol-setting page is made visible.
            // The CAN and RS485 protocol lists that follow are then cleared, leaving no entries
            // for either bus.
            BMSInstance.ProtocolSetting.Mode = -2;

            #endregion

            #region Init CAN protocal and Modbus protocal
            // Init CAN protocal
            BMSInstance.CanProtocols.Clear();

            // Init Modbus protocal
            BMSInstance.RS485Protocols.Clear();
            #endregion

        }
        #endregion
    }




}
