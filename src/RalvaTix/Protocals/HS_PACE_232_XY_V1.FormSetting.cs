/*
 * Supplies the setup for HS_PACE_232_XY_V1 on top of RS232Protocal: two overrides build the
 * parameter-setting forms, and one override configures the shared BMSInstance for monitoring. Each
 * form builder returns a new ObservableCollection whose entries carry a localized title from
 * ResourceManager.Current plus minimum and maximum bounds for warning, protection, recovery and,
 * in the first form only, delay values. InitMonitoringData only writes to BMSInstance: it turns
 * display fields, pages and pack-state indicators on or off, and empties the CAN and RS485
 * protocol lists. A private helper turns a byte array into per-bit booleans.
 */
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using RalvaTix.ViewModel;
using System.Collections.ObjectModel;
using Panuon.UI.Silver;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_XY_V1 : RS232Protocal
    {
        /// <summary>
        /// Builds four entries in a fixed order: single-cell over-charge, single-cell
        /// over-discharge, total over-charge, total over-discharge. Within each entry the warning,
        /// protect and recovery ranges are identical, so the first entry allows 2.5 to 4.5 for all
        /// three. Every entry allows a delay from 1000 to 5000. A new collection and new entries
        /// are created on each call, so two calls never return the same objects.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> configList = new ObservableCollection<BMSFormConfig1>();
            BMSFormConfig1 c1 = new BMSFormConfig1();
            // The title is fetched by resource key once, when the entry is built, and stored as a
            // plain string on the entry.
            c1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            c1.MinWarnning = 2.5;
            c1.MaxWarnning = 4.5;
            c1.MinProtect = 2.5;
            c1.MaxProtect = 4.5;
            c1.MinProtectRecovery = 2.5;
            c1.MaxProtectRecovery = 4.5;
            c1.MinProtectDelay = 1000;
            c1.MaxProtectDelay = 5000;
            configList.Add(c1);
            BMSFormConfig1 c2 = new BMSFormConfig1();
            c2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            c2.MinWarnning = 2;
            c2.MaxWarnning = 3.5;
            c2.MinProtect = 2;
            c2.MaxProtect = 3.5;
            // CheckMethod is set only on the two discharge entries; the two charge entries keep
            // the default value of BMSFormConfig1.
            c2.CheckMethod = true;
            c2.MinProtectRecovery = 2;
            c2.MaxProtectRecovery = 3.5;
            c2.MinProtectDelay = 1000;
            c2.MaxProtectDelay = 5000;
            configList.Add(c2);
            BMSFormConfig1 c3 = new BMSFormConfig1();
            c3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            c3.MinWarnning = 20;
            c3.MaxWarnning = 65;
            c3.MinProtect = 20;
            c3.MaxProtect = 65;
            c3.MinProtectRecovery = 20;
            c3.MaxProtectRecovery = 65;
            c3.MinProtectDelay = 1000;
            c3.MaxProtectDelay = 5000;
            configList.Add(c3);
            BMSFormConfig1 c4 = new BMSFormConfig1();
            c4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            c4.MinWarnning = 15;
            c4.MaxWarnning = 50;
            c4.MinProtect = 15;
            c4.CheckMethod = true;
            c4.MaxProtect = 50;
            c4.MinProtectRecovery = 15;
            c4.MaxProtectRecovery = 50;
            c4.MinProtectDelay = 1000;
            c4.MaxProtectDelay = 5000;
            configList.Add(c4);

            return configList;
        }
        /// <summary>
        /// Builds seven entries in order: charge high, charge low, discharge high, discharge low,
        /// MOS high, ambient high, ambient low. High-side entries use ranges from 20 or 30 up to
        /// 100 or 120, and low-side entries use -35 to 30. Unlike the first form, no delay bounds
        /// are set.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            ObservableCollection<BMSFormConfig2> configList = new ObservableCollection<BMSFormConfig2>();
            BMSFormConfig2 c1 = new BMSFormConfig2();
            c1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");
            c1.MinWarnning = 20;
            c1.MaxWarnning = 100;
            c1.MinProtect = 20;
            c1.MaxProtect = 100;
            // CheckLink is assigned 2, 3, 0 and 1 to the first four entries, in that order; the
            // MOS and ambient entries never assign it.
            c1.CheckLink = 2;
            c1.MinProtectRecovery = 20;
            c1.MaxProtectRecovery = 100;
            configList.Add(c1);
            BMSFormConfig2 c2 = new BMSFormConfig2();
            c2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");
            c2.MinWarnning = -35;
            c2.MaxWarnning = 30;
            c2.MinProtect = -35;
            c2.CheckLink = 3;
            c2.MaxProtect = 30;
            // As in the first form, CheckMethod is set only on the low-side entries: charge low,
            // discharge low and ambient low.
            c2.CheckMethod = true;
            c2.MinProtectRecovery = -35;
            c2.MaxProtectRecovery = 30;
            configList.Add(c2);
            BMSFormConfig2 c3 = new BMSFormConfig2();
            c3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");
            c3.MinWarnning = 20;
            c3.MaxWarnning = 100;
            c3.MinProtect = 20;
            c3.CheckLink = 0;
            c3.MaxProtect = 100;
            c3.MinProtectRecovery = 20;
            c3.MaxProtectRecovery = 100;
            configList.Add(c3);
            BMSFormConfig2 c4 = new BMSFormConfig2();
            c4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");
            c4.MinWarnning = -35;
            c4.MaxWarnning = 30;
            c4.MinProtect = -35;
            c4.CheckMethod = true;
            c4.MaxProtect = 30;
            c4.CheckLink = 1;
            c4.MinProtectRecovery = -35;
            c4.MaxProtectRecovery = 30;
            configList.Add(c4);
            BMSFormConfig2 c5 = new BMSFormConfig2();
            c5.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");
            c5.MinWarnning = 30;
            c5.MaxWarnning = 120;
            c5.MinProtect = 30;
            c5.MaxProtect = 120;
            c5.MinProtectRecovery = 30;
            c5.MaxProtectRecovery = 120;
            configList.Add(c5);
            BMSFormConfig2 c6 = new BMSFormConfig2();
            c6.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");
            c6.MinWarnning = 20;
            c6.MaxWarnning = 100;
            c6.MinProtect = 20;
            c6.MaxProtect = 100;
            c6.MinProtectRecovery = 20;
            c6.MaxProtectRecovery = 100;
            configList.Add(c6);
            BMSFormConfig2 c7 = new BMSFormConfig2();
            c7.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");
            c7.MinWarnning = -35;
            c7.MaxWarnning = 30;
            c7.CheckMethod = true;
            c7.MinProtect = -35;
            c7.MaxProtect = 30;
            c7.MinProtectRecovery = -35;
            c7.MaxProtectRecovery = 30;
            configList.Add(c7);

            return configList;
        }

        /// <summary>
        /// Loads the input into a BitArray, whose indexing runs through each byte starting at its
        /// least significant bit, then copies the first 16 bits into the result. The result holds
        /// eight entries per input byte. Example: {0x01, 0x80} gives tf[0] and tf[15] true and
        /// tf[1] through tf[14] false.
        /// </summary>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            bool[] tf = new bool[bytes.Length * 8];
            System.Collections.BitArray bits = new System.Collections.BitArray(bytes);
            for (int i = 0; i < 16; i++)
            {
                tf[i] = bits[i];
            }
            return tf;
        }

        /// <summary>
        /// Each assignment overwrites whatever value BMSInstance held before, so the resulting
        /// state depends only on this method and not on which protocol ran earlier, for the members
        /// set here.
        /// </summary>
        public override void InitMonitoringData()
        {
            BMSInstance.Is232Link = true;
            // The device address is fixed at 1 here rather than read from any setting.
            BMSInstance.Adr = 1;
            BMSInstance.IsTN = false;

            // Single-pack readings such as voltage, current, SOC, SOH, cycles and capacities are
            // enabled, while load current, aggregate capacities, system lock and the kWh and Ah
            // totals are disabled.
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
            BMSInstance.AllRemainCapacity_Enable = false;
            BMSInstance.AllFullCapacity_Enable = false;
            BMSInstance.SystemLock_Enable = false;
            BMSInstance.TotalKWH_Enable = false;
            BMSInstance.TotalAH_Enable = false;


            // Only Mode is assigned on ProtocolSetting; its other members are left unchanged.
            BMSInstance.ProtocolSetting.Mode = -2;

            // Every page and view toggle in this group is switched on.
            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.ShowInternalVersion = true;


            // MOS states, AC input, full-charge, heater, limit and the alarm, limit and sleep
            // switches are shown. Solder, static balance, communication, voltage-difference
            // charge, fire and heater-switch items are hidden.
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

            // These three views are hidden for this protocol, unlike the pages enabled above.
            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;
            BMSInstance.ShowProtocolSetting = false;


            // Clearing both lists removes any CAN and RS485 protocol entries still held in
            // BMSInstance, leaving neither list with entries after this method runs.
            BMSInstance.CanProtocols.Clear();

            BMSInstance.RS485Protocols.Clear();
        }
    }
}
