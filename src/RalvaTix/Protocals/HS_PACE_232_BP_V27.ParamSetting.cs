/*
 * Builds the request packets for this RS-232 battery management protocol and, for the full
 * parameter block, pushes them straight onto the shared task queue. SetParamSetting and
 * GetParamSetting each resolve the TaskManager from the SimpleIoc container and reset
 * BMSInstance.ReadStatu to a localized "(0/15)" progress text. Each then enqueues fifteen packets
 * in a fixed order: writes are built from the BMSInstance values, and reads are built from its
 * address alone. The other methods each return one SendPack holding its command byte and the frame
 * that GenCommand builds from a payload, the device address and that command, leaving the sending
 * to the caller.
 */
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V27 : RS232Protocal
    {
        /// <summary>
        /// Queues one write packet per parameter group, fifteen in all, each built by a Set helper
        /// from the current BMSInstance values, in the order listed below starting with the
        /// single-cell over-voltage group.
        /// </summary>
        public override void SetParamSetting()
        {
            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
            // The "(0/15)" suffix matches the fifteen packets enqueued below; only the starting
            // count is written here.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";
            //单体过压值
            SendPack SingleOverChargePack = SetSingleOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(SingleOverChargePack);
            //单体欠压值
            SendPack SingleOverDisChargePack = SetSingleOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(SingleOverDisChargePack);
            //总体过压值
            SendPack TotalOverChargePack = SetTotalOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(TotalOverChargePack);
            //总体欠压值
            SendPack TotalOverDisChargePack = SetTotalOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(TotalOverDisChargePack);
            //充电过流值
            SendPack ChargeOverCurrentPack = SetChargeOverCurrentParameters(BMSInstance);
            taskManager.Transfer_Enqueue(ChargeOverCurrentPack);
            //放电过流1值
            SendPack DisChargeOverCurrent1Pack = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(DisChargeOverCurrent1Pack);
            //放电过流2值
            SendPack DisChargeOverCurrent2Pack = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(DisChargeOverCurrent2Pack);
            //满充相关参数和电池告警参数
            SendPack FullParametersAndBatteryAlarmPack = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskManager.Transfer_Enqueue(FullParametersAndBatteryAlarmPack);
            //电池高温参数
            SendPack BatteryHighTemperatureParametersPack = SetBatteryHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(BatteryHighTemperatureParametersPack);
            //电池低温参数
            SendPack BatteryLowTemperatureParametersPack = SetBatteryLowTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(BatteryLowTemperatureParametersPack);
            //短路延时参数
            SendPack ShortCircuitDelayParametersPack = SetShortCircuitDelayParameters(BMSInstance);
            taskManager.Transfer_Enqueue(ShortCircuitDelayParametersPack);
            //均衡参数
            SendPack EqualizationParametersPack = SetEqualizationParameters(BMSInstance);
            taskManager.Transfer_Enqueue(EqualizationParametersPack);
            //单体休眠电压参数
            SendPack SingleHibernateParameterPack = SetSingleHibernateParameter(BMSInstance);
            taskManager.Transfer_Enqueue(SingleHibernateParameterPack);
            //MOSFET高温参数
            SendPack MOSFETHighTemperatureParametersPack = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(MOSFETHighTemperatureParametersPack);
            //环境高温参数
            SendPack AmbientTemperatureParametersPack = SetAmbientTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(AmbientTemperatureParametersPack);
        }
        /// <summary>
        /// Mirrors SetParamSetting for reading: the same fifteen groups are requested, but each
        /// helper needs only BMSInstance.Adr, and the status text uses the "Reading" resource key.
        /// </summary>
        public override void GetParamSetting()
        {
            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            //单体过压值
            SendPack SingleOverChargePack = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(SingleOverChargePack);
            //单体欠压值
            SendPack SingleOverDisChargePack = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(SingleOverDisChargePack);
            //总体欠压值
            SendPack TotalOverDisChargePack = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(TotalOverDisChargePack);
            //总体过压值
            SendPack TotalOverChargePack = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(TotalOverChargePack);
            //充电过流值
            SendPack ChargeOverCurrentPack = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(ChargeOverCurrentPack);
            //放电过流1值
            SendPack DisChargeOverCurrent1Pack = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(DisChargeOverCurrent1Pack);
            //放电过流2值
            SendPack DisChargeOverCurrent2Pack = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(DisChargeOverCurrent2Pack);
            //满充相关参数和电池告警参数
            SendPack FullParametersAndBatteryAlarmPack = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(FullParametersAndBatteryAlarmPack);
            //电池高温参数
            SendPack BatteryHighTemperatureParametersPack = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(BatteryHighTemperatureParametersPack);
            //电池低温参数
            SendPack BatteryLowTemperatureParametersPack = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(BatteryLowTemperatureParametersPack);
            //短路延时参数
            SendPack ShortCircuitDelayParametersPack = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(ShortCircuitDelayParametersPack);
            //均衡参数
            SendPack EqualizationParametersPack = GetEqualizationParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(EqualizationParametersPack);
            //单体休眠电压参数
            SendPack SingleHibernateParameterPack = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(SingleHibernateParameterPack);
            //MOSFET高温参数
            SendPack MOSFETHighTemperatureParametersPack = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(MOSFETHighTemperatureParametersPack);
            //环境高温参数
            SendPack AmbientTemperatureParametersPack = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(AmbientTemperatureParametersPack);
        }
        /// <summary>
        /// Command 0x60 with an empty payload, so the frame carries only the address and command.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack result = new SendPack();
            byte cmd = 0x60;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            result.command = command;
            result.cmd = cmd;
            return result;
        }
        /// <summary>
        /// Builds a command 0x61 request naming a slice of the BMS's CAN or RS-485 protocol list.
        /// The payload is byte 0 language flag, byte 1 bus type, byte 2 item count, then one
        /// ProtocolSerial byte per item. For example, start = 2 and num = 3 give a six-byte payload
        /// whose last three bytes are the serials of list items 2, 3 and 4.
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int num)
        {
            SendPack result = new SendPack();
            byte cmd = 0x61;
            // For any other protocol type, or for num of zero or less, neither branch runs and the
            // SendPack is returned as constructed, with no command bytes or cmd set.
            if (protocolType == ProtocolTypeEnum.CAN && num > 0)
            {
                byte[] data = new byte[num + 3];
                List<ProtocolItem> SubCANList = new List<ProtocolItem>();
                // The list must hold at least start + num items, because the loop below indexes
                // all num positions whatever count Take returns.
                SubCANList = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList();
                // 0x00 is sent only for ZH_CN; every other language sends 0x01.
                data[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0x00 : 0x01);
                data[1] = 0x00; //CAN
                // The count is stored in one byte, as num cast to byte.
                data[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    data[3 + i] = SubCANList[i].ProtocolSerial;
                }
                byte[] command = GenCommand(data, adr, cmd);
                result.command = command;
                result.cmd = cmd;
                // PACKCOMMAND keeps the bare payload alongside the framed command.
                result.PACKCOMMAND = data;
                return result;
            }
            // Same layout as the CAN branch, but the serials come from RS485ProtocolList and byte
            // 1 is 0x01.
            if (protocolType == ProtocolTypeEnum._485 && num > 0)
            {
                byte[] data = new byte[num + 3];
                List<ProtocolItem> SubCANList = new List<ProtocolItem>();
                SubCANList = BMSInstance.RS485ProtocolList.Skip(start).Take(num).ToList();
                data[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0x00 : 0x01);
                data[1] = 0x01; //485
                data[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    data[3 + i] = SubCANList[i].ProtocolSerial;
                }
                byte[] command = GenCommand(data, adr, cmd);
                result.command = command;
                result.cmd = cmd;
                result.PACKCOMMAND = data;
                return result;
            }
            return result;
        }
        /// <summary>
        /// Command 0x64 with an empty payload and the given address.
        /// </summary>
        public override SendPack GetSpecialPara(byte adr)
        {
            SendPack result = new SendPack();
            byte cmd = 0x64;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            result.command = command;
            result.cmd = cmd;
            return result;
        }
        /// <summary>
        /// Writes the cloud key taken from the first config of system config group 9 as a fixed
        /// 14-byte payload under command 0x65.
        /// </summary>
        public override SendPack SetCloudKey(BMS Instance)
        {
            SendPack result = new SendPack();
            byte cmd = 0x65;
            string str = Instance.SystemCfgs[9].Configs[0].SetStrValue;
            // Keys longer than 13 characters are cut to their first 13, so the copy below fits
            // after the leading byte.
            if (str.Length > 13)
            {
                str = str.Substring(0, 13);
            }
            // Byte 0 is the constant 0x0D and bytes 1 to 13 hold the key; a shorter key leaves the
            // rest zero, so "ABC" fills bytes 1 to 3 and bytes 4 to 13 stay 0.
            byte[] data = new byte[14];
            data[0] = 0x0D;
            // Encoding.ASCII gives one byte per character and replaces any non-ASCII character
            // with '?', so the byte count equals the string length.
            byte[] tempbyte = Encoding.ASCII.GetBytes(str);
            Array.Copy(tempbyte, 0, data, 1, tempbyte.Length);
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            result.command = command;
            result.cmd = cmd;
            return result;
        }
        /// <summary>
        /// Reads the cloud key back with command 0x66 and an empty payload.
        /// </summary>
        public override SendPack GetCloudKey(byte adr)
        {
            SendPack result = new SendPack();
            byte cmd = 0x66;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            result.command = command;
            result.cmd = cmd;
            return result;
        }

        /// <summary>
        /// Requests software version information with command 0xC6 and an empty payload.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            SendPack result = new SendPack();
            byte cmd = 0xC6;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            result.command = command;
            result.cmd = cmd;
            // Of the packets built directly in this file, only this one sets IsPolling.
            result.IsPolling = true;
            return result;
        }

        /// <summary>
        /// Requests MCU information with command 0x80 and an empty payload.
        /// </summary>
        public override SendPack GetMCUInfo(byte adr)
        {
            SendPack result = new SendPack();
            byte cmd = 0x80;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            result.command = command;
            result.cmd = cmd;
            return result;
        }
    }
}
