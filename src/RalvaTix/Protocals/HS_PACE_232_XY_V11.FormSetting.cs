/*
 * Builds the parameter-form limits and the monitoring setup for one RS-232 protocol class.
 * GenFormSetting1 returns four entries with warning, protect, recovery and delay bounds.
 * GenFormSetting2 returns seven entries with no delay bounds, and four of them carry a CheckLink
 * index. InitMonitoringData writes link, address, field-visibility and page-visibility flags onto
 * the shared BMSInstance. BalancedStatus2Array turns a byte buffer into a flag array of its first
 * 16 bits.
 */
using RalvaTix.Abstract;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using RalvaTix.Model;
using Panuon.UI.Silver;
using Aspose.Cells;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_XY_V11 : RS232Protocal
    {
        /// <summary>
        /// Produces a fresh collection on every call, so callers that edit the returned entries
        /// never change later results. In each entry the warning, protect and recovery bounds are
        /// equal, so one range covers all three editable values. Titles come from
        /// ResourceManager.Current at call time, so they follow the current language.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            // Entry order is fixed: single overcharge, single over-discharge, total overcharge,
            // total over-discharge.
            ObservableCollection<BMSFormConfig1> controls = new ObservableCollection<BMSFormConfig1>();
            controls.Add(new BMSFormConfig1()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge"),
                MinWarnning = 2.5,
                MaxWarnning = 4.5,
                MinProtect = 2.5,
                MaxProtect = 4.5,
                MinProtectRecovery = 2.5,
                MaxProtectRecovery = 4.5,
                MinProtectDelay = 1000,
                MaxProtectDelay = 5000,
            });
            // CheckMethod is set only on the two discharge entries; the charge entries leave it at
            // its default.
            controls.Add(new BMSFormConfig1()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge"),
                MinWarnning = 2.0,
                MaxWarnning = 3.5,
                MinProtect = 2.0,
                MaxProtect = 3.5,
                CheckMethod = true,
                MinProtectRecovery = 2.0,
                MaxProtectRecovery = 3.5,
                MinProtectDelay = 1000,
                MaxProtectDelay = 5000,
            });
            // Total-level bounds run from 20 to 65, much wider than the 2.5 to 4.5 of the
            // single-level entry above.
            controls.Add(new BMSFormConfig1()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge"),
                MinWarnning = 20.0,
                MaxWarnning = 65.0,
                MinProtect = 20.0,
                MaxProtect = 65.0,
                MinProtectRecovery = 20.0,
                MaxProtectRecovery = 65.0,
                MinProtectDelay = 1000,
                MaxProtectDelay = 5000,
            });
            // Same delay bounds, 1000 to 5000, as the other three entries in this list.
            controls.Add(new BMSFormConfig1()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge"),
                MinWarnning = 15.0,
                MaxWarnning = 50.0,
                MinProtect = 15.0,
                CheckMethod = true,
                MaxProtect = 50.0,
                MinProtectRecovery = 15.0,
                MaxProtectRecovery = 50.0,
                MinProtectDelay = 1000,
                MaxProtectDelay = 5000,
            });
            // Always holds exactly four entries, built in the order they were added.
            return controls;
        }

        /// <summary>
        /// Returns seven entries, rebuilt on every call, and none of them sets delay bounds.
        /// Warning, protect and recovery again share one range per entry.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            // The first four entries set CheckLink to 2, 3, 0 and 1 in that order, so the link
            // index does not follow list position. The MOS and ambient entries set no CheckLink.
            ObservableCollection<BMSFormConfig2> controls = new ObservableCollection<BMSFormConfig2>();
            // Upper range 20 to 100 is shared by the charge-high, discharge-high and ambient-high
            // entries.
            controls.Add(new BMSFormConfig2()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh"),
                MinWarnning = 20.0,
                MaxWarnning = 100.0,
                MinProtect = 20.0,
                MaxProtect = 100.0,
                CheckLink = 2,
                MinProtectRecovery = 20.0,
                MaxProtectRecovery = 100.0,
            });
            // Low-temperature entries use the range -35 to 30, which is partly below zero, so
            // negative inputs must be accepted.
            controls.Add(new BMSFormConfig2()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow"),
                MinWarnning = -35.0,
                MaxWarnning = 30.0,
                MinProtect = -35.0,
                CheckLink = 3,
                MaxProtect = 30.0,
                CheckMethod = true,
                MinProtectRecovery = -35.0,
                MaxProtectRecovery = 30.0,
            });
            // Constructed inline inside Add, with the same shape as the other entries.
            controls.Add(
            new BMSFormConfig2()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh"),
                MinWarnning = 20.0,
                MaxWarnning = 100.0,
                MinProtect = 20.0,
                CheckLink = 0,
                MaxProtect = 100.0,
                MinProtectRecovery = 20.0,
                MaxProtectRecovery = 100.0,
            });
            // CheckMethod is true here and on the other two low-temperature entries, but on none
            // of the high-side entries.
            controls.Add(new BMSFormConfig2()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow"),
                MinWarnning = -35.0,
                MaxWarnning = 30.0,
                MinProtect = -35.0,
                CheckMethod = true,
                MaxProtect = 30.0,
                CheckLink = 1,
                MinProtectRecovery = -35.0,
                MaxProtectRecovery = 30.0,
            });
            // The MOS entry has the highest upper bound in this list, 120, and a lower bound of
            // 30.
            controls.Add(new BMSFormConfig2()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh"),
                MinWarnning = 30.0,
                MaxWarnning = 120.0,
                MinProtect = 30.0,
                MaxProtect = 120.0,
                MinProtectRecovery = 30.0,
                MaxProtectRecovery = 120.0,
            });
            // Bounds match the charge-high entry exactly.
            controls.Add(new BMSFormConfig2()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature"),
                MinWarnning = 20.0,
                MaxWarnning = 100.0,
                MinProtect = 20.0,
                MaxProtect = 100.0,
                MinProtectRecovery = 20.0,
                MaxProtectRecovery = 100.0,
            });
            // Last entry, so the ambient low-temperature item appears at index 6.
            controls.Add(new BMSFormConfig2()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature"),
                MinWarnning = -35.0,
                MaxWarnning = 30.0,
                CheckMethod = true,
                MinProtect = -35.0,
                MaxProtect = 30.0,
                MinProtectRecovery = -35.0,
                MaxProtectRecovery = 30.0,
            });
            // Returns a new collection; the form binds to it as it stands.
            return controls;
        }

        /// <summary>
        /// Maps bits to flags with BitArray ordering, in which bit i is bit (i mod 8) of byte i/8,
        /// counting from the least significant bit. For example, bytes {0x01, 0x80} give array[0]
        /// true and array[15] true, and every other flag false.
        /// </summary>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // The array is sized for every bit of the input, but only the first 16 are copied, so
            // any later entries stay false.
            bool[] array = new bool[bytes.Length * 8];
            var bitArray = new BitArray(bytes);
            // The fixed count of 16 needs at least two input bytes, or indexing bitArray fails.
            for (int i = 0; i < 16; i++){
                array[i] = bitArray[i];
            }
            return array;
        }

        /// <summary>
        /// Sets up the shared BMSInstance for this protocol: an RS-232 link at address 1, the
        /// monitoring fields to show, the pages to show, and the pack-state indicators. It also
        /// clears both protocol lists.
        /// </summary>
        public override void InitMonitoringData()
        {
            // Is232Link is set to true and IsTN to false before any fields or pages are enabled.
            BMSInstance.Is232Link = true;
            BMSInstance.Adr = 1;
            BMSInstance.IsTN = false;
            // The single-pack fields are on, while the load-current, aggregate-capacity, lock and
            // energy-total fields are off.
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

            // Mode is set to -2 on ProtocolSetting; this method does not use the value itself.
            BMSInstance.ProtocolSetting.Mode = -2;

            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.ShowInternalVersion = true;
            // Each PackStates flag is set explicitly, so nothing left over from an earlier
            // protocol stays visible.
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

            // Signal test and alarm records are hidden, while the protocol-setting page stays
            // available.
            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;
            BMSInstance.ShowProtocolSetting = true;
            // Both the CAN and RS-485 protocol lists are emptied, so neither offers any choices
            // while this protocol is active.
            BMSInstance.CanProtocols.Clear();
            BMSInstance.RS485Protocols.Clear();

        }
    }
}
