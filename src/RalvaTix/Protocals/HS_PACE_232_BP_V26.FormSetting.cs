/*
 * Supplies the HS_PACE_232_BP_V26 RS232 protocol's form and screen setup. GenFormSetting2 builds a
 * list of seven temperature-threshold rows for the parameter-setting form, and InitMonitoringData
 * writes link, enable and visibility flags onto the shared BMSInstance. A private helper unpacks a
 * byte array into per-bit booleans. Each call of GenFormSetting2 returns a new list, and
 * InitMonitoringData overwrites the same flags each time it runs.
 */
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO.Ports;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V26 : RS232Protocal
    {
        /**************************************参数设置初始化***************************************/
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            // A new collection and new row objects are created on every call, so editing the
            // returned rows does not change what a later call returns. Rows are added in a fixed
            // order: charge high, charge low, discharge high, discharge low, MOS high, ambient
            // high, ambient low.
            ObservableCollection<BMSFormConfig2> _BMSFormLvl5Config = new ObservableCollection<BMSFormConfig2>();
            BMSFormConfig2 bc_Template1 = new BMSFormConfig2();

            bc_Template1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");
            // Every row gives its warning, protect and protect-recovery ranges the same bounds.
            // The high-temperature rows span 20 to 100, and the MOS row spans 30 to 120. CheckLink
            // 2 equals the list position of the discharge-high row, which is added third.
            bc_Template1.MinWarnning = 20; bc_Template1.MaxWarnning = 100; bc_Template1.MinProtect = 20; bc_Template1.MaxProtect = 100; bc_Template1.CheckLink = 2;
            bc_Template1.MinProtectRecovery = 20; bc_Template1.MaxProtectRecovery = 100;
            _BMSFormLvl5Config.Add(bc_Template1);

            BMSFormConfig2 bc_Template2 = new BMSFormConfig2();
            bc_Template2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");
            // Low-temperature rows span -35 to 30. CheckLink 3 equals the position of the
            // discharge-low row, and rows 2 and 3 point back with 0 and 1, so the four charge and
            // discharge rows form two pairs.
            bc_Template2.MinWarnning = -35; bc_Template2.MaxWarnning = 30; bc_Template2.MinProtect = -35; bc_Template2.CheckLink = 3;
            bc_Template2.MaxProtect = 30; bc_Template2.CheckMethod = true;
            bc_Template2.MinProtectRecovery = -35; bc_Template2.MaxProtectRecovery = 30;
        

            _BMSFormLvl5Config.Add(bc_Template2);

            BMSFormConfig2 bc_Template3 = new BMSFormConfig2();
            bc_Template3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");
            bc_Template3.MinWarnning = 20; bc_Template3.MaxWarnning = 100; bc_Template3.MinProtect = 20;bc_Template3.CheckLink = 0;
            bc_Template3.CheckLink = 0; bc_Template3.MaxProtect = 100;
            bc_Template3.MinProtectRecovery = 20; bc_Template3.MaxProtectRecovery = 100;
         
            _BMSFormLvl5Config.Add(bc_Template3);

            BMSFormConfig2 bc_Template4 = new BMSFormConfig2();
            bc_Template4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");
            bc_Template4.MinWarnning = -35; bc_Template4.MaxWarnning = 30; bc_Template4.MinProtect = -35;bc_Template4.CheckMethod = true;
            bc_Template4.MaxProtect = 30; bc_Template4.CheckLink = 1;
            bc_Template4.MinProtectRecovery = -35; bc_Template4.MaxProtectRecovery = 30;
           

            _BMSFormLvl5Config.Add(bc_Template4);




            // Only the first four rows set CheckLink. This row and both ambient rows keep whatever
            // default BMSFormConfig2 gives it.
            BMSFormConfig2 bc_Template5 = new BMSFormConfig2();
            bc_Template5.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");
            bc_Template5.MinWarnning = 30; bc_Template5.MaxWarnning = 120; bc_Template5.MinProtect = 30; bc_Template5.MaxProtect = 120;
            bc_Template5.MinProtectRecovery = 30; bc_Template5.MaxProtectRecovery = 120;

            _BMSFormLvl5Config.Add(bc_Template5);

            BMSFormConfig2 bc_Template6 = new BMSFormConfig2();
            bc_Template6.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");
            bc_Template6.MinWarnning = 20; bc_Template6.MaxWarnning = 100; bc_Template6.MinProtect = 20; bc_Template6.MaxProtect = 100;
            bc_Template6.MinProtectRecovery = 20; bc_Template6.MaxProtectRecovery = 100;

            _BMSFormLvl5Config.Add(bc_Template6);

            BMSFormConfig2 bc_Template7 = new BMSFormConfig2();
            bc_Template7.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");
            // CheckMethod is set true on all three low-temperature rows and on none of the
            // high-temperature or MOS rows.
            bc_Template7.MinWarnning = -35; bc_Template7.MaxWarnning = 30; bc_Template7.CheckMethod = true;
            bc_Template7.MinProtect = -35;
            bc_Template7.MaxProtect = 30;
            bc_Template7.MinProtectRecovery = -35; bc_Template7.MaxProtectRecovery = 30;

            _BMSFormLvl5Config.Add(bc_Template7);





            return _BMSFormLvl5Config;
        }


        /// <summary>
        /// Unpacks the first 16 bits of bytes into booleans in BitArray order, where bit 0 is the
        /// least significant bit of bytes[0]. For example, the input { 0x05, 0x80 } sets entries 0,
        /// 2 and 15 to true.
        /// </summary>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // The result has room for every input bit, but only indices 0 to 15 are filled, so any
            // slots beyond them stay false.
            bool[] v = new bool[bytes.Length * 8];
            BitArray bitArray = new BitArray(bytes);

            // An input shorter than two bytes makes bitArray[i] go out of range, which throws
            // ArgumentOutOfRangeException.
            for (int i = 0; i < 16; i++)
            {
                v[i] = bitArray[i];
            }
            return v;
        }


        public override void InitMonitoringData()
        {
            // Sets the link type and address, then a run of _Enable flags. Load current, TotalKWH
            // and TotalAH are the only _Enable flags switched off here.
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

            // Among the pack-state flags, Soldershts, StaticBalance, CommLock, CommCHG,
            // VolDiffCHG, FireEx and heaterSwitch are hidden. ACin and the rest are shown.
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

            // Signal test and alarm record are hidden, while the export, history, time, parallel,
            // parameter and system pages set above are shown.
            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;

            // Both CanProtocols and RS485Protocols are emptied at the end, so whatever they held
            // before this call is discarded.
            BMSInstance.CanProtocols.Clear();
            BMSInstance.RS485Protocols.Clear();
        }
    }
}
