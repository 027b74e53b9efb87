/*
 * Builds the settings and monitoring setup for this RS232 protocol. GenFormSetting2 returns seven
 * parameter-form entries in a fixed order, each with a localized title and min/max bounds for its
 * warning, protection and protection-recovery values. InitMonitoringData sets the shared
 * BMSInstance: where it links and at which address, which readings, pages and pack-state
 * indicators it shows, and the CAN and RS485 protocol choices. BalancedStatus2Array turns raw
 * status bytes into one bool per bit.
 */
using Aspose.Cells;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json.Linq;
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections;
using System.Collections.ObjectModel;
using System.Security.Cryptography;
using System.Windows;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// 鹤山协议(直流)V1
    /// </summary>
    public partial class HS_PACE_232_DC_V1 :RS232Protocal
    {
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            // Entries go in as charge over-current, charge low temperature, discharge
            // over-current, discharge low temperature, MOS temperature, ambient high and ambient
            // low temperature.
            ObservableCollection<BMSFormConfig2> a = new ObservableCollection<BMSFormConfig2>();
            //充电过流
             BMSFormConfig2 b_ChargeHigh = new BMSFormConfig2();
            // The title comes from the current resource language, so it follows the selected UI
            // language rather than being fixed text.
            b_ChargeHigh.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");
            // All three value pairs (warning, protection, recovery) share the same 20 to 100
            // bounds for charge over-current.
            b_ChargeHigh.MinWarnning = 20;
            b_ChargeHigh.MaxWarnning = 100;
            b_ChargeHigh.MinProtect = 20;
            // Only the four charge and discharge entries set CheckLink, with 2, 3, 0 and 1. The
            // MOS and ambient entries keep the type's default.
            b_ChargeHigh.CheckLink = 2;
            b_ChargeHigh.MaxProtect = 100;
            b_ChargeHigh.MinProtectRecovery = 20;
            b_ChargeHigh.MaxProtectRecovery = 100;
            a.Add(b_ChargeHigh);

            //充电低温
            BMSFormConfig2 c_ChargeLow = new BMSFormConfig2();
            c_ChargeLow.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");
            // The low-temperature entries allow negative values, with -35 to 30 for warning,
            // protection and recovery alike.
            c_ChargeLow.MinWarnning = -35;
            c_ChargeLow.MaxWarnning = 30;
            c_ChargeLow.MinProtect = -35;
            c_ChargeLow.CheckLink = 3;
            c_ChargeLow.MaxProtect = 30;
            // CheckMethod is set to true only on the three low-temperature entries: charge,
            // discharge and ambient.
            c_ChargeLow.CheckMethod = true;
            c_ChargeLow.MinProtectRecovery = -35;
            c_ChargeLow.MaxProtectRecovery = 30;
            a.Add(c_ChargeLow);

            //放电过流
            BMSFormConfig2 d_DisChargeHigh = new BMSFormConfig2();
            d_DisChargeHigh.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");
            d_DisChargeHigh.MinWarnning = 20;
            d_DisChargeHigh.MaxWarnning = 100;
            d_DisChargeHigh.MinProtect = 20;
            d_DisChargeHigh.CheckLink = 0;
            d_DisChargeHigh.MaxProtect = 100;
            d_DisChargeHigh.MinProtectRecovery = 20;
            d_DisChargeHigh.MaxProtectRecovery = 100;
            a.Add(d_DisChargeHigh);

            //放电低温
            BMSFormConfig2 e_DisChargeLow = new BMSFormConfig2();
            e_DisChargeLow.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");
            e_DisChargeLow.MinWarnning = -35;
            e_DisChargeLow.MaxWarnning = 30;
            e_DisChargeLow.MinProtect = -35;
            e_DisChargeLow.CheckMethod = true;
            e_DisChargeLow.MaxProtect = 30;
            e_DisChargeLow.CheckLink = 1;
            e_DisChargeLow.MinProtectRecovery = -35;
            e_DisChargeLow.MaxProtectRecovery = 30;
            a.Add(e_DisChargeLow);

            //MOS温度(MOS过温)
            BMSFormConfig2 i_MosHigh = new BMSFormConfig2();
            i_MosHigh.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");
            // The MOS temperature entry has the widest upper bound of the list, 30 to 120.
            i_MosHigh.MinWarnning = 30;
            i_MosHigh.MaxWarnning = 120;
            i_MosHigh.MinProtect = 30;
            i_MosHigh.MaxProtect = 120;
            i_MosHigh.MinProtectRecovery = 30;
            i_MosHigh.MaxProtectRecovery = 120;
            a.Add(i_MosHigh);

            //环境高温
            BMSFormConfig2 j_AmbientHighTemperature = new BMSFormConfig2();
            j_AmbientHighTemperature.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");
            j_AmbientHighTemperature.MinWarnning = 20;
            j_AmbientHighTemperature.MaxWarnning = 100;
            j_AmbientHighTemperature.MinProtect = 20;
            j_AmbientHighTemperature.MaxProtect = 100;
            j_AmbientHighTemperature.MinProtectRecovery = 20;
            j_AmbientHighTemperature.MaxProtectRecovery = 100;
            a.Add(j_AmbientHighTemperature);

            //环境低温
            BMSFormConfig2 c_AmbientLowTemperature = new BMSFormConfig2();
            c_AmbientLowTemperature.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");
            c_AmbientLowTemperature.MinWarnning = -35;
            c_AmbientLowTemperature.MaxWarnning = 30;
            c_AmbientLowTemperature.CheckMethod = true;
            c_AmbientLowTemperature.MinProtect = -35;
            c_AmbientLowTemperature.MaxProtect = 30;
            c_AmbientLowTemperature.MinProtectRecovery = -35;
            c_AmbientLowTemperature.MaxProtectRecovery = 30;
            a.Add(c_AmbientLowTemperature);


            return a;
        }

        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // The result has 8 slots per input byte, but the loop fills only the first 16, so any
            // later slots stay false.
            bool[] balanceStatus = new bool[bytes.Length * 8];
            // BitArray numbers bits from the least significant bit of each byte, byte by byte. For
            // input {0x01, 0x80}, slot 0 (bit 0 of the first byte) and slot 15 (bit 7 of the
            // second byte) come out true.
            BitArray balancedBits = new BitArray(bytes);
            // Needs at least two input bytes. With fewer, both the BitArray and the result hold
            // fewer than 16 entries, and indexing throws.
            for (int i = 0; i < 16; i++)
            {
                balanceStatus[i] = balancedBits[i];
            }
            return balanceStatus;
        }



        public override void InitMonitoringData()
        {
            // Marks the link as RS232 and targets device address 1.
            BMSInstance.Is232Link = true;
            BMSInstance.Adr = 1;
            BMSInstance.IsTN = false;
            BMSInstance.LoadCurrent_Enable = false;
            // These *_Enable flags choose which readings the monitoring view shows. Pack voltage,
            // current, SOC, SOH, cycles and remaining and full capacity are on. Per-unit,
            // aggregate and energy totals are off.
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

            // All optional pages are shown, including history, export, parallel and the parameter
            // and system settings pages.
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.ShowInternalVersion = true;


            // The pack-state indicators select which status lamps and switches appear.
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
            // Mode stays at -1 while the option lists below are replaced and both selections
            // reset. It only becomes 1 at the end of this method.
            BMSInstance.ProtocolSetting.Mode = -1;

            // In this CAN list each code equals the item's position, 0 through 18.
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
                  new ProtocolCode("SenergyINV_CAN",14),
                  new ProtocolCode("TBB_Lithium_CAN",15),
                  new ProtocolCode("Pylon_V202_CAN",16),
                  new ProtocolCode("Growatt_V109_CAN",17),
                  new ProtocolCode("Must_V202_CAN",18),
            };

            // RS485 codes skip 9 and 10, so from LUXPOWER_v01_485 onward the code no longer
            // matches the position: that item sits at position 9 but carries code 11. Any mapping
            // between a selected position and a protocol code must go through this collection.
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
                    new ProtocolCode("VICTRONIC_v15_485", 16)
            };

            // The BMSInstance lists hold only the titles, in the same order as the code
            // collections. That is why a position in them identifies the ProtocolCode entry at the
            // same index.
            BMSInstance.CanProtocols = new ObservableCollection<string>();
            foreach (var item in this.CANProtocolCodes)
            {
                BMSInstance.CanProtocols.Add(item.Title);
            }

            BMSInstance.RS485Protocols = new ObservableCollection<string>();
            // Titles are copied in order, so position 9 of RS485Protocols is "LUXPOWER_v01_485"
            // even though its code is 11.
            foreach (var item in this.RS485ProtocolCodes)
            {
                BMSInstance.RS485Protocols.Add(item.Title);
            }

            // Both selections point to position 0, PACE_CAN and PACE_485, whose codes are also 0.
            // They are set only after the title lists exist.
            BMSInstance.ProtocolSetting.CanProtocol = 0;
            BMSInstance.ProtocolSetting.RS485Protocol = 0;
            // Mode is switched to 1 last, once both option lists are filled and both selections
            // are set.
            BMSInstance.ProtocolSetting.Mode = 1;
        }

        
    }
}
