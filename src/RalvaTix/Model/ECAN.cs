/*
 * Builds the CAN controller initialisation settings from a baud-rate index and opens the CAN
 * device through CANHelper. GetInitConfig fixes the acceptance code, mask, filter and mode, and
 * varies only the two timing values by index. Open turns any exception from the device call into
 * ECANStatus.StatusErr rather than letting it escape.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Common.Enums;
using System;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Media.Media3D;

namespace RalvaTix.Model
{
    public class ECAN
    {
        /// <summary>
        /// An index from 0 through 10 selects one of the rates listed in GetInitConfig, from 20
        /// kbps at 0 up to 1000 kbps at 10.
        /// </summary>
        public int Can_BaudrateIndex;
        /// <summary>
        /// Not set or read by any code in this class.
        /// </summary>
        public bool isConnect = false;
        public RalvaTix.Common.Enums.InitConfig GetInitConfig()
        {
            // Acceptance code, mask, filter and mode are the same for every index; only Timing0
            // and Timing1 depend on Can_BaudrateIndex.
            var initConfig = new RalvaTix.Common.Enums.InitConfig() { AccCode = 0, AccMask = 0x00FFFFFF, Filter = 0 };
            // For example, an index of 7 gives Timing0 0 and Timing1 0x1c, the pair listed for 500
            // kbps. An index outside 0 to 10 leaves both timing values as InitConfig initialises
            // them and still returns the config.
            switch (Can_BaudrateIndex)
            {
                case 10: //1000Kbps,ConfigManager.SysConfig.Can_BaudrateIndex=10
                    initConfig.Timing0 = 0;
                    initConfig.Timing1 = 0x14;
                    break;
                case 9: //800kbps,ConfigManager.SysConfig.Can_BaudrateIndex=9
                    initConfig.Timing0 = 0;
                    initConfig.Timing1 = 0x16;
                    break;
                case 8: //666kbps,ConfigManager.SysConfig.Can_BaudrateIndex=8
                    initConfig.Timing0 = 0x80;
                    initConfig.Timing1 = 0xb6;
                    break;
                case 7: //500kbps,ConfigManager.SysConfig.Can_BaudrateIndex=7
                    initConfig.Timing0 = 0;
                    initConfig.Timing1 = 0x1c;
                    break;
                case 6: //400kbps,ConfigManager.SysConfig.Can_BaudrateIndex=6
                    initConfig.Timing0 = 0x80;
                    initConfig.Timing1 = 0xFA;
                    break;
                case 5: //250kbps,ConfigManager.SysConfig.Can_BaudrateIndex=5
                    initConfig.Timing0 = 0x01;
                    initConfig.Timing1 = 0x1c;
                    break;
                case 4: //200kbps,ConfigManager.SysConfig.Can_BaudrateIndex=4
                    initConfig.Timing0 = 0x81;
                    initConfig.Timing1 = 0xFA;
                    break;
                case 3: //125kbps,ConfigManager.SysConfig.Can_BaudrateIndex=3
                    initConfig.Timing0 = 0x03;
                    initConfig.Timing1 = 0x1c;
                    break;
                case 2: //100kbps,ConfigManager.SysConfig.Can_BaudrateIndex=2
                    initConfig.Timing0 = 0x04;
                    initConfig.Timing1 = 0x1c;
                    break;
                case 1: //50kbps,ConfigManager.SysConfig.Can_BaudrateIndex=1
                    initConfig.Timing0 = 0x09;
                    initConfig.Timing1 = 0x1c;
                    break;
                case 0: //20kbps,ConfigManager.SysConfig.Can_BaudrateIndex=0
                    initConfig.Timing0 = 0x18;
                    initConfig.Timing1 = 0x1c;
                    break;
                default:
                    break;
            }
            initConfig.Mode = 0;
            return initConfig;
        }

        /// <summary>
        /// Returns the status from CANHelper.OpenDevice and does not change isConnect, so callers
        /// track the connection state themselves.
        /// </summary>
        public ECANStatus Open()
        {
            try
            {
                
                return CANHelper.OpenDevice(1u, 0u, 0u);
            }
            catch (Exception)
            {
                return ECANStatus.StatusErr;
            }
        }

    }
}
