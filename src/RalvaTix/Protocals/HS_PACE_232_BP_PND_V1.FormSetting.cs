/*
 * Sets up an RS232 protocol's temperature-limit setting forms and the startup flags on the shared
 * BMSInstance that control which monitoring fields, pages and pack-state indicators are shown.
 * GenFormSetting2 builds seven BMSFormConfig2 entries, each with warning, protection and recovery
 * bounds. InitMonitoringData sets link and address defaults, switches features on or off, and
 * fills the CAN and RS485 protocol code lists. It then copies their titles into BMSInstance and
 * selects the first protocol of each. A private helper unpacks a byte array into individual bits,
 * copying only the first 16.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using RalvaTix.Common;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Abstract;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_PND_V1 : RS232Protocal
    {

        /// <summary>
        /// Builds a fresh collection on every call. Entries are added in this order: charge high,
        /// charge low, discharge high, discharge low, MOS high, ambient high, ambient low. Within
        /// each entry, the warning, protect and recovery ranges use the same lower and upper
        /// bounds.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            ObservableCollection<BMSFormConfig2> accstatusConfigs = new ObservableCollection<BMSFormConfig2>();
            //充电温度限制-严重超过电芯温度上限
            BMSFormConfig2 form1 = new BMSFormConfig2
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                CheckLink = 2,
                MaxProtect = 100,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100
            };
            // Only the four charge and discharge forms set CheckLink, using 2, 3, 0 and 1 in that
            // order. The MOS and ambient forms keep whatever default BMSFormConfig2 gives
            // CheckLink.
            accstatusConfigs.Add(form1);
            //充电温度限制-严重超过电芯温度下限
            BMSFormConfig2 form2 = new BMSFormConfig2
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow"),
                MinWarnning = -35,
                MaxWarnning = 30,
                MinProtect = -35,
                CheckLink = 3,
                MaxProtect = 30,
                CheckMethod = true,
                MinProtectRecovery = -35,
                MaxProtectRecovery = 30
            };
            // The low-temperature forms (charge low, discharge low and ambient low) are the only
            // ones that set CheckMethod to true. They all share the range -35 to 30.
            accstatusConfigs.Add(form2);
            //放电温度限制-严重超过电芯温度上限  MaxTemperPermitConfig
            BMSFormConfig2 form3 = new BMSFormConfig2
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                CheckLink = 0,
                MaxProtect = 100,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100
            };
            accstatusConfigs.Add(form3);
            //放电温度严重超过电芯温度下限 MinTemperPermitConfig
            BMSFormConfig2 form4 = new BMSFormConfig2
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow"),
                MinWarnning = -35,
                MaxWarnning = 30,
                MinProtect = -35,
                CheckMethod = true,
                MaxProtect = 30,
                CheckLink = 1,
                MinProtectRecovery = -35,
                MaxProtectRecovery = 30
            };
            accstatusConfigs.Add(form4);
            //MOS严重超过温度上限
            BMSFormConfig2 form5 = new BMSFormConfig2
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh"),
                MinWarnning = 30,
                MaxWarnning = 120,
                MinProtect = 30,
                MaxProtect = 120,
                MinProtectRecovery = 30,
                MaxProtectRecovery = 120
            };
            // The MOS form has the widest upper range of the seven, 30 to 120, while the other
            // high-temperature forms stop at 100.
            accstatusConfigs.Add(form5);
            //环境温度过高
            BMSFormConfig2 form6 = new BMSFormConfig2
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                MaxProtect = 100,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100
            };
            accstatusConfigs.Add(form6);
            //环境温度过低
            BMSFormConfig2 form7 = new BMSFormConfig2
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature"),
                MinWarnning = -35,
                MaxWarnning = 30,
                CheckMethod = true,
                MinProtect = -35,
                MaxProtect = 30,
                MinProtectRecovery = -35,
                MaxProtectRecovery = 30
            };
            accstatusConfigs.Add(form7);

            // The caller receives the collection already filled, so no further initialization is
            // needed before binding or reading it.
            return accstatusConfigs;
        }

        /// <summary>
        /// Output length is bytes.Length * 8, but only indices 0 to 15 are copied and any later
        /// bits stay false. At least two bytes are needed, because bit[i] throws
        /// ArgumentOutOfRangeException past the end. BitArray numbers bits from the least
        /// significant bit of each byte. For example, {0x05, 0x80} gives true at indices 0, 2 and
        /// 15.
        /// </summary>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            var data = new bool[bytes.Length * 8];
            var bit = new BitArray(bytes);
            for (int i = 0; i < 16; i++)
            {
                data[i] = bit[i];
            }
            return data;
        }

        /// <summary>
        /// Writes straight into BMSInstance, overwriting any earlier values, so calling it again
        /// resets every flag and both protocol lists to these defaults.
        /// </summary>
        public override void InitMonitoringData()
        {
            BMSInstance.Is232Link = true;

            // The device address is fixed at 1 for this protocol, and IsTN is turned off.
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
            // Independent, aggregate capacity, lock and energy totals are disabled, while the
            // pack-level voltage, current, SOC, SOH, cycles and capacity readings above stay
            // enabled.
            BMSInstance.IndependentVoltage_Enable = false;
            BMSInstance.IndependentCurrent_Enable = false;
            BMSInstance.AllRemainCapacity_Enable = false;
            BMSInstance.AllFullCapacity_Enable = false;
            BMSInstance.SystemLock_Enable = false;
            BMSInstance.TotalKWH_Enable = false;
            BMSInstance.TotalAH_Enable = false;

            // Page visibility: every navigation page is shown, while the internal version display
            // is hidden.
            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.ShowInternalVersion = false;
            // These PackStates flags only decide which state indicators appear; they do not change
            // the data that is read.
            BMSInstance.PackStates.ShowACin = true;
            BMSInstance.PackStates.ShowChargeMOSState = true;
            BMSInstance.PackStates.ShowSoldershts = false;
            BMSInstance.PackStates.ShowDisChargeMOSState = true;
            BMSInstance.PackStates.ShowfullyCharge = true;
            BMSInstance.PackStates.Showheater = true;
            BMSInstance.PackStates.ShowLimit = true;
            BMSInstance.PackStates.ShowStaticBalance = true;
            BMSInstance.PackStates.ShownomalChargeCurrent = true;
            BMSInstance.PackStates.ShownomalDisChargeCurrent = true;
            BMSInstance.PackStates.ShowCommCHG = false;
            BMSInstance.PackStates.ShowVolDiffCHG = false;
            BMSInstance.PackStates.ShowFireEx = false;
            BMSInstance.PackStates.ShowheaterSwitch = false;
            BMSInstance.PackStates.ShowCommLock = false;
            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;
            BMSInstance.PackStates.ShowLimitSwitch = true;
            BMSInstance.PackStates.ShowForcedSleep = true;
            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;

            //CAN通讯和RS485通讯的协议和波特率配置界面
            BMSInstance.ShowProtocolSetting = true;
            // Mode holds -1 while the protocol lists are replaced and becomes 1 only at the end,
            // after both selections are reset. Keep new protocol steps between these two
            // assignments.
            BMSInstance.ProtocolSetting.Mode = -1;
            // CAN codes run from 0 to 18 without gaps, so each entry's code equals its position in
            // the list.
            CANProtocolCodes = new ObservableCollection<ProtocolCode>
            {
                new ProtocolCode("PACE_CAN", 0),
                new ProtocolCode("PYLON_CAN", 1),
                new ProtocolCode("GROWATT_CAN", 2),
                new ProtocolCode("VICTRON_CAN", 3),
                new ProtocolCode("SE_CAN", 4),
                new ProtocolCode("LUXPOWERTEK_CAN", 5),
                new ProtocolCode("SRD_CAN", 6),
                new ProtocolCode("SMA_CAN", 7),
                new ProtocolCode("GOODWE_CAN", 8),
                new ProtocolCode("STUDER_CAN", 9),
                new ProtocolCode("SHOUHANG_CAN", 10),
                new ProtocolCode("PV_CAN", 11),
                new ProtocolCode("JinLang_CAN", 12),
                new ProtocolCode("Didu_CAN", 13),
                new ProtocolCode("SenergyINV_CAN", 14),
                new ProtocolCode("TBB_Lithium_CAN", 15),
                new ProtocolCode("Pylon_V202_CAN", 16),
                new ProtocolCode("Growatt_V109_CAN", 17),
                new ProtocolCode("Must_V202_CAN", 18)
            };

            // RS485 codes skip 9 and 10, so after index 8 the code no longer equals the position.
            // For example, LUXPOWER_v01_485 sits at position 9 but carries code 11.
            RS485ProtocolCodes = new ObservableCollection<ProtocolCode>
            {
                new ProtocolCode("PACE_485", 0),
                new ProtocolCode("PYLON_485", 1),
                new ProtocolCode("GROWATT_485", 2),
                new ProtocolCode("VOLTRON_485", 3),
                new ProtocolCode("SE_485", 4),
                new ProtocolCode("PHOCOS_485", 5),
                new ProtocolCode("LUXPOWER_485", 6),
                new ProtocolCode("SOLAR_485", 7),
                new ProtocolCode("LITHIUM_485", 8),
                new ProtocolCode("LUXPOWER_v01_485", 11),
                new ProtocolCode("LUXPOWER_v03_485", 12),
                new ProtocolCode("WOW_485", 13),
                new ProtocolCode("LEOCH485_485", 14),
                new ProtocolCode("PYLON_115200_485", 15),
                new ProtocolCode("VICTRONIC_v15_485", 16)
            };
            // The title lists keep the same order as the code lists, so a position picked in
            // CanProtocols or RS485Protocols maps back to the ProtocolCode at that same position.
            BMSInstance.CanProtocols = new ObservableCollection<string>();
            foreach (ProtocolCode kvp in CANProtocolCodes)
            {
                BMSInstance.CanProtocols.Add(kvp.Title);
            }
            BMSInstance.RS485Protocols = new ObservableCollection<string>();
            foreach (ProtocolCode kvp in RS485ProtocolCodes)
            {
                BMSInstance.RS485Protocols.Add(kvp.Title);
            }
            // A value of 0 is both the first position and the code of the PACE entries, so this
            // default is correct whether these properties are read as positions or as codes.
            BMSInstance.ProtocolSetting.CanProtocol = 0;
            BMSInstance.ProtocolSetting.RS485Protocol = 0;
            BMSInstance.ProtocolSetting.Mode = 1;
        }
    }
}
