/*
 * Supplies the setup data for one RS232 battery-management protocol. GenFormSetting2 builds seven
 * parameter-form entries, each with a localized title and Min/Max bounds for warning, protection
 * and protection-recovery values. BalancedStatus2Array unpacks raw balance bytes into one flag per
 * bit. InitMonitoringData writes display switches, the address and protocol defaults into the
 * shared BMSInstance. It also fills CANProtocolCodes and RS485ProtocolCodes and copies their
 * titles into BMSInstance's string lists in the same order, so each code list must be assigned
 * before its title loop runs.
 */
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System;
using System.Collections;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_RENNOLIA_V1 : RS232Protocal
    {
        /// <summary>
        /// 初始化界面参数配置列表
        /// </summary>
        /// <returns>参数配置初始化的数据</returns>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            // A new collection is built on every call, so a caller that edits the returned entries
            // does not change what a later call returns; the order of the Add calls below is the
            // order of the entries.
            ObservableCollection<BMSFormConfig2> bMSFormConfig2s = new ObservableCollection<BMSFormConfig2>();

            BMSFormConfig2 bMSFormConfig2ChargeHigh = new BMSFormConfig2();
            // The title is looked up by resource key each time the method runs, so it follows
            // whichever language resources are current at that moment.
            bMSFormConfig2ChargeHigh.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");
            // For this entry, the warning, protection and recovery ranges all share the same 20 to
            // 100 bounds.
            bMSFormConfig2ChargeHigh.MinWarnning = 20;
            bMSFormConfig2ChargeHigh.MaxWarnning = 100;
            bMSFormConfig2ChargeHigh.MinProtect = 20;
            bMSFormConfig2ChargeHigh.MaxProtect = 100;
            // CheckLink is set only on the four charge/discharge entries, with the values 2, 3, 0
            // and 1; the MOS and ambient entries keep the default of BMSFormConfig2.
            bMSFormConfig2ChargeHigh.CheckLink = 2;

            bMSFormConfig2ChargeHigh.MinProtectRecovery = 20;
            bMSFormConfig2ChargeHigh.MaxProtectRecovery = 100;
            bMSFormConfig2s.Add(bMSFormConfig2ChargeHigh);

            BMSFormConfig2 bMSFormConfig2ChargeLow = new BMSFormConfig2();
            bMSFormConfig2ChargeLow.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");
            // The low entries use a band from -35 to 30, which is negative at the bottom, unlike
            // the high entries.
            bMSFormConfig2ChargeLow.MinWarnning = -35;
            bMSFormConfig2ChargeLow.MaxWarnning = 30;
            bMSFormConfig2ChargeLow.MinProtect = -35;
            bMSFormConfig2ChargeLow.CheckLink = 3;
            bMSFormConfig2ChargeLow.MaxProtect = 30;
            // CheckMethod is set to true only on the three low entries (charge, discharge and
            // ambient); every other entry keeps its default.
            bMSFormConfig2ChargeLow.CheckMethod = true;
            bMSFormConfig2ChargeLow.MinProtectRecovery = -35;
            bMSFormConfig2ChargeLow.MaxProtectRecovery = 30;
            bMSFormConfig2s.Add(bMSFormConfig2ChargeLow);

            BMSFormConfig2 bMSFormConfig2DisChargeHigh = new BMSFormConfig2();
            bMSFormConfig2DisChargeHigh.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");
            bMSFormConfig2DisChargeHigh.MinWarnning = 20;
            bMSFormConfig2DisChargeHigh.MaxWarnning = 100;
            bMSFormConfig2DisChargeHigh.MinProtect = 20;
            bMSFormConfig2DisChargeHigh.CheckLink = 0;
            bMSFormConfig2DisChargeHigh.MaxProtect = 100;
            bMSFormConfig2DisChargeHigh.MinProtectRecovery = 20;
            bMSFormConfig2DisChargeHigh.MaxProtectRecovery = 100;
            bMSFormConfig2s.Add(bMSFormConfig2DisChargeHigh);

            BMSFormConfig2 bMSFormConfig2DisChargeLow = new BMSFormConfig2();
            bMSFormConfig2DisChargeLow.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");
            bMSFormConfig2DisChargeLow.MinWarnning = -35;
            bMSFormConfig2DisChargeLow.MaxWarnning = 30;
            bMSFormConfig2DisChargeLow.MinProtect = -35;
            bMSFormConfig2DisChargeLow.CheckMethod = true;
            bMSFormConfig2DisChargeLow.MaxProtect = 30;
            bMSFormConfig2DisChargeLow.CheckLink = 1;
            bMSFormConfig2DisChargeLow.MinProtectRecovery = -35;
            bMSFormConfig2DisChargeLow.MaxProtectRecovery = 30;
            bMSFormConfig2s.Add(bMSFormConfig2DisChargeLow);

            BMSFormConfig2 bMSFormConfig2MosHigh = new BMSFormConfig2();
            bMSFormConfig2MosHigh.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");
            // The MOS entry has a higher upper bound than the other high entries, 30 to 120
            // instead of 20 to 100.
            bMSFormConfig2MosHigh.MinWarnning = 30;
            bMSFormConfig2MosHigh.MaxWarnning = 120;
            bMSFormConfig2MosHigh.MinProtect = 30;
            bMSFormConfig2MosHigh.MaxProtect = 120;
            bMSFormConfig2MosHigh.MinProtectRecovery = 30;
            bMSFormConfig2MosHigh.MaxProtectRecovery = 120;
            bMSFormConfig2s.Add(bMSFormConfig2MosHigh);

            BMSFormConfig2 bMSFormConfig2AmbientHighTemperature = new BMSFormConfig2();
            // The ambient pair sets neither CheckLink nor anything beyond the three ranges, apart
            // from CheckMethod on the low entry.
            bMSFormConfig2AmbientHighTemperature.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");
            bMSFormConfig2AmbientHighTemperature.MinWarnning = 20;
            bMSFormConfig2AmbientHighTemperature.MaxWarnning = 100;
            bMSFormConfig2AmbientHighTemperature.MinProtect = 20;
            bMSFormConfig2AmbientHighTemperature.MaxProtect = 100;
            bMSFormConfig2AmbientHighTemperature.MinProtectRecovery = 20;
            bMSFormConfig2AmbientHighTemperature.MaxProtectRecovery = 100;
            bMSFormConfig2s.Add(bMSFormConfig2AmbientHighTemperature);

            BMSFormConfig2 bMSFormConfig2AmbientLowTemperature = new BMSFormConfig2();
            bMSFormConfig2AmbientLowTemperature.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");
            bMSFormConfig2AmbientLowTemperature.MinWarnning = -35;
            bMSFormConfig2AmbientLowTemperature.MaxWarnning = 30;
            bMSFormConfig2AmbientLowTemperature.CheckMethod = true;
            bMSFormConfig2AmbientLowTemperature.MinProtect = -35;
            bMSFormConfig2AmbientLowTemperature.MaxProtect = 30;
            bMSFormConfig2AmbientLowTemperature.MinProtectRecovery = -35;
            bMSFormConfig2AmbientLowTemperature.MaxProtectRecovery = 30;
            bMSFormConfig2s.Add(bMSFormConfig2AmbientLowTemperature);
            return bMSFormConfig2s;
        }

        /// <summary>
        /// 均衡状态转换成布尔值数组
        /// </summary>
        /// <param name="bytes">均衡数据</param>
        /// <returns>布尔值数组</returns>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // The result holds eight flags per input byte, but only the first 16 are filled from
            // the bits, so any later flags stay false and the input must hold at least two bytes.
            bool[] status = new bool[bytes.Length * 8];
            // BitArray numbers bits starting from the least significant bit of the first byte:
            // index i is bit i%8 of byte i/8. For bytes {0x05, 0x80}, flags 0, 2 and 15 come out
            // true and the rest false.
            BitArray bit = new BitArray(bytes);
            for (int i = 0; i < 16; i++)
            {
                status[i] = bit[i];
            }
            return status;
        }

        /// <summary>
        /// 初始化监控数据
        /// </summary>
        public override void InitMonitoringData()
        {
            // Marks the link as RS232 and sets the device address to 0x01 before any display
            // switches are set.
            BMSInstance.Is232Link = true;
            BMSInstance.Adr = 0x01;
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
            BMSInstance.AllRemainCapacity_Enable = false;
            BMSInstance.AllFullCapacity_Enable = false;
            BMSInstance.SystemLock_Enable = true;
            BMSInstance.TotalKWH_Enable = false;
            BMSInstance.TotalAH_Enable = false;
            // Mode is written three times in this method (-2 here, -1 later, then 1 at the end);
            // the value left when the method returns is 1.
            BMSInstance.ProtocolSetting.Mode = -2;

            // The Show... switches only set booleans on BMSInstance and PackStates; which pages
            // and status items they reveal is decided wherever those properties are read.
            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = true;
            // 历史页面
            BMSInstance.ShowHistoryPage = true;
            // 时间设置
            BMSInstance.ShowTimeSetting = true;
            // 并机页面
            BMSInstance.ShowParallerPage = true;
            // 参数设置
            BMSInstance.ShowParaSettingPage = true;
            // 系统设置
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.ShowInternalVersion = false;
            // Entries set to false here (for example solder, static balance, communication lock
            // and fire extinguisher) are turned off for this protocol; the ones set to true are
            // turned on.
            BMSInstance.PackStates.ShowACin = true;
            BMSInstance.PackStates.ShowChargeMOSState = true;
            BMSInstance.PackStates.ShowSoldershts = false;
            BMSInstance.PackStates.ShowDisChargeMOSState = true;
            BMSInstance.PackStates.ShowfullyCharge = true;
            BMSInstance.PackStates.Showheater = true;
            BMSInstance.ShowProtocolSetting = true;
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

            BMSInstance.ProtocolSetting.Mode = -1;

            // Each ProtocolCode pairs a title with a number, and the numbers do not follow the
            // list position: PYLON_CAN is code 1 at position 0, and code 2 is absent.
            CANProtocolCodes = new ObservableCollection<ProtocolCode>()
            {
                new ProtocolCode("PYLON_CAN", 1),
                new ProtocolCode("VICTRON_CAN", 3),
                new ProtocolCode("SE_CAN", 4),
            };

            // The RS485 codes here run 0 to 4 in order, so in this list position and code are the
            // same.
            RS485ProtocolCodes = new ObservableCollection<ProtocolCode>()
            {
                new ProtocolCode("PACE_485", 0),
                new ProtocolCode("PYLON_485", 1),
                new ProtocolCode("GROWATT_485", 2),
                new ProtocolCode("VOLTRON_485", 3),
                new ProtocolCode("SE_485", 4),
            };

            // The title lists are rebuilt from scratch on each call so that they never keep
            // entries from an earlier initialisation.
            BMSInstance.CanProtocols = new ObservableCollection<String>();

            // Titles are copied in list order, which keeps CanProtocols[i] paired with
            // CANProtocolCodes[i]; this loop depends on CANProtocolCodes having been assigned just
            // above.
            foreach (ProtocolCode protocolCode in CANProtocolCodes)
            {
                BMSInstance.CanProtocols.Add(protocolCode.Title);
            }

            BMSInstance.RS485Protocols = new ObservableCollection<String>();

            // Mirrors the CAN loop for RS485, keeping RS485Protocols[i] paired with
            // RS485ProtocolCodes[i].
            foreach (ProtocolCode protocolCode in RS485ProtocolCodes)
            {
                BMSInstance.RS485Protocols.Add(protocolCode.Title);
            }

            // Both selections are set to 0. In the CAN list, 0 is the position of PYLON_CAN but
            // matches no code; in the RS485 list it is both the first position and the code of
            // PACE_485.
            BMSInstance.ProtocolSetting.CanProtocol = 0;
            BMSInstance.ProtocolSetting.RS485Protocol = 0;
            BMSInstance.ProtocolSetting.Mode = 1;
        }

    }
}
