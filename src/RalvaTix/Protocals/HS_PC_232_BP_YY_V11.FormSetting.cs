/*
 * Supplies the setup for one RS232 battery-management protocol: threshold-form rows for the
 * settings page, a helper that unpacks bit flags, and the initial feature and page switches for
 * the monitoring view. GenFormSetting2 builds a new collection on every call, with titles looked
 * up through ResourceManager.Current at that moment. InitMonitoringData writes only to the shared
 * BMSInstance and to the CANProtocolCodes and RS485ProtocolCodes collections, so calling it again
 * resets every switch it touches and rebuilds both protocol lists.
 */
using System.Collections;
using System.Collections.ObjectModel;

using RalvaTix.Model;
using RalvaTix.Model.Setting;
using RalvaTix.Abstract;


namespace RalvaTix.Protocals
{
    public partial class HS_PC_232_BP_YY_V11 : RS232Protocal
    {
        /// <summary>
        /// Returns seven rows in fixed order: charge high, charge low, discharge high, discharge
        /// low, MOS high, ambient high, ambient low. Within each row the warning, protect and
        /// protect-recovery values share the same lower and upper bound; for example, the
        /// charge-high row allows 20 to 100 for all three.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            ObservableCollection<BMSFormConfig2> lstr = new ObservableCollection<BMSFormConfig2>();
            BMSFormConfig2 ChargHightFormConfig2 = new BMSFormConfig2();
            ChargHightFormConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");
            ChargHightFormConfig2.MinWarnning = 20;
            ChargHightFormConfig2.MaxWarnning = 100;
            ChargHightFormConfig2.MinProtect = 20;
            // CheckLink is set only on the four charge and discharge rows. Each value equals the
            // list position of the opposite-direction row at the same level: charge high sits at
            // position 0 and holds 2, which is the discharge-high position. The MOS and ambient
            // rows keep the BMSFormConfig2 default.
            ChargHightFormConfig2.CheckLink = 2;
            ChargHightFormConfig2.MaxProtect = 100;
            ChargHightFormConfig2.MinProtectRecovery = 20;
            ChargHightFormConfig2.MaxProtectRecovery = 100;
            lstr.Add(ChargHightFormConfig2);

            BMSFormConfig2 ChargLowFormConfig2 = new BMSFormConfig2();
            ChargLowFormConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");
            ChargLowFormConfig2.MinWarnning = -35;
            ChargLowFormConfig2.MaxWarnning = 30;
            ChargLowFormConfig2.MinProtect = -35;
            ChargLowFormConfig2.CheckLink = 3;
            ChargLowFormConfig2.MaxProtect = 30;
            // CheckMethod is set true only on the three low rows (charge low, discharge low and
            // ambient low), which all run from -35 to 30. The high rows leave it at its default.
            ChargLowFormConfig2.CheckMethod = true;
            ChargLowFormConfig2.MinProtectRecovery = -35;
            ChargLowFormConfig2.MaxProtectRecovery = 30;
            lstr.Add(ChargLowFormConfig2);

            BMSFormConfig2 DisChargHightFormConfig2 = new BMSFormConfig2();
            DisChargHightFormConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");
            DisChargHightFormConfig2.MinWarnning = 20;
            DisChargHightFormConfig2.MaxWarnning = 100;
            DisChargHightFormConfig2.MinProtect = 20;
            DisChargHightFormConfig2.CheckLink = 0;
            DisChargHightFormConfig2.MaxProtect = 100;
            DisChargHightFormConfig2.MinProtectRecovery = 20;
            DisChargHightFormConfig2.MaxProtectRecovery = 100;
            lstr.Add(DisChargHightFormConfig2);


            BMSFormConfig2 DisChargLowFormConfig2 = new BMSFormConfig2();
            DisChargLowFormConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");
            DisChargLowFormConfig2.MinWarnning = -35;
            DisChargLowFormConfig2.MaxWarnning = 30;
            DisChargLowFormConfig2.MinProtect = -35;
            DisChargLowFormConfig2.CheckMethod = true;
            DisChargLowFormConfig2.MaxProtect = 30;
            DisChargLowFormConfig2.CheckLink = 1;
            DisChargLowFormConfig2.MinProtectRecovery = -35;
            DisChargLowFormConfig2.MaxProtectRecovery = 30;
            lstr.Add(DisChargLowFormConfig2);


            // Of the seven rows, only this MOS-high row has an upper bound above 100; it allows 30
            // to 120.
            BMSFormConfig2 MosHightFormConfig2 = new BMSFormConfig2();
            MosHightFormConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");
            MosHightFormConfig2.MinWarnning = 30;
            MosHightFormConfig2.MaxWarnning = 120;
            MosHightFormConfig2.MinProtect = 30;
            MosHightFormConfig2.MaxProtect = 120;
            MosHightFormConfig2.MinProtectRecovery = 30;
            MosHightFormConfig2.MaxProtectRecovery = 120;
            lstr.Add(MosHightFormConfig2);

            BMSFormConfig2 AnbientHightFormConfig2 = new BMSFormConfig2();
            AnbientHightFormConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");
            AnbientHightFormConfig2.MinWarnning = 20;
            AnbientHightFormConfig2.MaxWarnning = 100;
            AnbientHightFormConfig2.MinProtect = 20;
            AnbientHightFormConfig2.MaxProtect = 100;
            AnbientHightFormConfig2.MinProtectRecovery = 20;
            AnbientHightFormConfig2.MaxProtectRecovery = 100;
            lstr.Add(AnbientHightFormConfig2);

            BMSFormConfig2 AnbientLowFormConfig2 = new BMSFormConfig2();
            AnbientLowFormConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");
            AnbientLowFormConfig2.MinWarnning = -35;
            AnbientLowFormConfig2.MaxWarnning = 30;
            AnbientLowFormConfig2.CheckMethod = true;
            AnbientLowFormConfig2.MinProtect = -35;
            AnbientLowFormConfig2.MaxProtect = 30;
            AnbientLowFormConfig2.MinProtectRecovery = -35;
            AnbientLowFormConfig2.MaxProtectRecovery = 30;
            lstr.Add(AnbientLowFormConfig2);


            return lstr;
        }

        /// <summary>
        /// Expands a byte array into one bool per bit in BitArray order, so bit 0 of bytes[0] comes
        /// first and the most significant bit of bytes[1] lands at index 15. Only the first 16 bits
        /// are copied, so the input needs at least two bytes, and any entries past index 15 stay
        /// false. For example, {0x05, 0x80} gives true at indices 0, 2 and 15 and false elsewhere.
        /// </summary>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            bool[] tempBoolData = new bool[bytes.Length * 8];
            BitArray bitArray = new BitArray(bytes);
            for (int i = 0; i < 16; i++)
            {
                tempBoolData[i] = bitArray[i];
            }
            return tempBoolData;
        }


        /// <summary>
        /// Sets the initial monitoring state on the shared BMSInstance: which readings, pages and
        /// pack-state indicators are enabled, the device address 0x01, and the CAN and RS485
        /// protocol choices offered on the protocol-setting page.
        /// </summary>
        public override void InitMonitoringData()
        {
            BMSInstance.Is232Link = true;
            BMSInstance.Adr = 0x01;
            BMSInstance.IsTN = false;
            // The flags below choose which readings the monitoring view shows. For this protocol,
            // load current, the Independent* values, the AllRemain/AllFull capacities, system lock
            // and the kWh/Ah totals are switched off.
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

            // Pack-state switches: ShowSoldershts, ShowStaticBalance, ShowCommLock, ShowCommCHG,
            // ShowVolDiffCHG, ShowFireEx and ShowheaterSwitch are off, and the remaining
            // indicators in this block are on.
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
            BMSInstance.ShowProtocolSetting = true;
            // Mode is held at -1 while the protocol lists and selected indices are replaced, and
            // is raised to 1 only as the last statement. This way the value 1 is written only
            // after both lists and both selections are set.
            BMSInstance.ProtocolSetting.Mode = -1;
            // The CAN codes run from 0 to 18 with no gaps, so a title's position in
            // BMSInstance.CanProtocols equals its code.
            CANProtocolCodes = new ObservableCollection<ProtocolCode>()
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
                new ProtocolCode("Must_V202_CAN", 18),
};
            // The RS485 codes skip 9 and 10, so from position 9 onward the list position and the
            // code differ. Position 9 (LUXPOWER_v01_485) carries code 11, and position 14
            // (VICTRONIC_v15_485) carries code 16. Any mapping from a selected title to its code
            // has to go through this collection rather than assume that position equals code.
            RS485ProtocolCodes = new ObservableCollection<ProtocolCode>()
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
                new ProtocolCode("VICTRONIC_v15_485", 16),
            };
            // Only the titles are copied into the display lists, in the same order as the code
            // collections. A list position can therefore be traced back to its ProtocolCode
            // through the matching collection.
            BMSInstance.CanProtocols = new ObservableCollection<string>();
            foreach (ProtocolCode p in CANProtocolCodes)
            {
                BMSInstance.CanProtocols.Add(p.Title);
            }
            BMSInstance.RS485Protocols = new ObservableCollection<string>();
            foreach (ProtocolCode p in RS485ProtocolCodes)
            {
                BMSInstance.RS485Protocols.Add(p.Title);
            }
            // Both selections start at 0, which is the first entry of each list and also carries
            // code 0 (PACE_CAN and PACE_485). Because of this, the position-versus-code gap in the
            // RS485 list does not matter for these defaults.
            BMSInstance.ProtocolSetting.CanProtocol = 0;
            BMSInstance.ProtocolSetting.RS485Protocol = 0;
            BMSInstance.ProtocolSetting.Mode = 1;
        }
    }
}
