/*
 * Supplies this protocol's settings-form limits, a bit unpacker for status bytes and its
 * monitoring-display switches. GenFormSetting2 returns a fresh list of seven threshold rows in a
 * fixed order: charge high, charge low, discharge high, discharge low, MOS high, ambient high,
 * ambient low. BalancedStatus2Array turns bytes into one bool per bit. InitMonitoringData writes
 * feature, page and pack-state visibility flags onto BMSInstance, the only shared object written
 * here.
 */
using RalvaTix.Abstract;
using RalvaTix.Model;

namespace RalvaTix.Protocals
{
    public partial class EM_PACE_RS485_NS_V106 : RS485Protocal
    {
        /// <summary>
        /// Each call builds a new collection and looks titles up from ResourceManager.Current at
        /// call time, so editing a returned list leaves later calls unaffected.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<Model.Setting.BMSFormConfig2> GenFormSetting2()
        {
            var nc = new System.Collections.ObjectModel.ObservableCollection<Model.Setting.BMSFormConfig2>();
            // In every row the warning, protect and protect-recovery limits use the same bounds,
            // here 20 to 100.
            nc.Add(new Model.Setting.BMSFormConfig2()
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                MaxProtect = 100,
                CheckLink = 2,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100,
            });
            // Low-temperature rows use -35 to 30 and set CheckMethod true. The four charge and
            // discharge rows carry CheckLink 2, 3, 0 and 1 in list order.
            nc.Add(new Model.Setting.BMSFormConfig2()
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow"),
                MinWarnning = -35,
                MaxWarnning = 30,
                MinProtect = -35,
                MaxProtect = 30,
                CheckLink = 3,
                CheckMethod = true,
                MinProtectRecovery = -35,
                MaxProtectRecovery = 30,
            });
            nc.Add(new Model.Setting.BMSFormConfig2()
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                CheckLink=0,
                MaxProtect = 100,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100,
            });
            nc.Add(new Model.Setting.BMSFormConfig2()
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow"),
                MinWarnning = -35,
                MaxWarnning = 30,
                MinProtect = -35,
                CheckMethod = true,
                MaxProtect = 30,
                CheckLink=1,
                MinProtectRecovery = -35,
                MaxProtectRecovery = 30,
            });
            // The MOS row has the widest range, 30 to 120, and like both ambient rows leaves
            // CheckLink unset.
            nc.Add(new Model.Setting.BMSFormConfig2()
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh"),
                MinWarnning = 30,
                MaxWarnning = 120,
                MinProtect = 30,
                MaxProtect = 120,
                MinProtectRecovery = 30,
                MaxProtectRecovery = 120,
            });
            nc.Add(new Model.Setting.BMSFormConfig2()
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                MaxProtect = 100,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100,
            });
            // Only three rows set CheckMethod: charge low, discharge low and ambient low.
            nc.Add(new Model.Setting.BMSFormConfig2()
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature"),
                MinWarnning = -35,
                MaxWarnning = 30,
                CheckMethod = true,
                MinProtect = -35,
                MaxProtect = 30,
                MinProtectRecovery = -35,
                MaxProtectRecovery = 30,
            });
            return nc;
        }

        /// <summary>
        /// Expands bits least significant first, as BitArray orders them, so bit 0 of byte 0 lands
        /// at index 0. For example, {0x05, 0x00} gives true at indexes 0 and 2 and false elsewhere.
        /// </summary>
        bool[] BalancedStatus2Array(byte[] bytes)
        {
            var arry = new bool[bytes.Length * 8];
            var bitArry = new System.Collections.BitArray(bytes);

            // Only the first 16 bits are copied. A four-byte input therefore yields 32 entries,
            // and entries 16 through 31 stay false.
            for (int index = 0; index < (16); index++)
            {
                arry[index] = bitArry[index];
            }
            return arry;
        }

        /// <summary>
        /// Every statement is a plain assignment that reads no other flag, so their order can
        /// change freely.
        /// </summary>
        public override void InitMonitoringData()
        {
            // Both link-type flags are cleared. Current, total voltage, SOC, SOH, cycles and
            // capacity readings are on, while the independent and aggregate figures stay off.
            BMSInstance.Is232Link = false;
            BMSInstance.IsTN = false;
            BMSInstance.LoadCurrent_Enable = true;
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

            // Every page flag is on, and only the internal version is hidden.
            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.ShowInternalVersion = false;

            // Shown indicators are AC in, both MOS states, fully charged, heater, limit and the
            // normal charge and discharge currents. Solder and static balance are hidden.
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

            // Among the switches, only LED alarm, beep alarm, limit and forced sleep are shown.
            // Comm and fire-extinguisher entries stay hidden.
            BMSInstance.PackStates.ShowCommLock = false;
            BMSInstance.PackStates.ShowCommCHG = false;
            BMSInstance.PackStates.ShowVolDiffCHG = false;
            BMSInstance.PackStates.ShowFireEx = false;
            BMSInstance.PackStates.ShowheaterSwitch = false;
            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;
            BMSInstance.PackStates.ShowLimitSwitch = true;
            BMSInstance.PackStates.ShowForcedSleep = true;
            BMSInstance.ShowSignalTest = true;
            BMSInstance.ShowAlarmRec = false;
            // Mode is set to -1 while the protocol-setting view is hidden.
            BMSInstance.ProtocolSetting.Mode = -1;
            BMSInstance.ShowProtocolSetting = false;
        }
    }
}
