/*
 * Builds request frames for a battery protection board over an RS-232 protocol, as part of a
 * larger protocol class. The write path and the read path each get the TaskManager from the
 * MvvmLight SimpleIoc container and set a "(0/15)" progress text on BMSInstance.ReadStatu. Each
 * path then enqueues fifteen parameter packets in a fixed order. Write packets are built from the
 * whole BMSInstance, so they carry its current setting values. Read packets need only the board
 * address. The serial and name requests build one frame each through GenCommand with command codes
 * 0x60 and 0x61, and return it to the caller without queueing it.
 */
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Linq;
using System.Windows;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// 232格式_BP_V16FFFF
    /// </summary>
    public partial class HS_PACE_232_BP_V16FFFF : RS232Protocal
    {
        #region 设置参数


        /// <summary>
        /// 设置参数
        /// </summary>
        public override void SetParamSetting()
        {
            // The hard cast throws InvalidCastException if the container returns an object of
            // another type. The read path resolves the TaskManager the same way, so reads and
            // writes go into the same queue.
            TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // The denominator 15 matches the number of packets enqueued below. Keep it in step if
            // a packet is added or removed.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";
            //V3设置单体过充电压
            SendPack singleOverChargePack = SetSingleOverChargeParameters(BMSInstance);
            // Packets are enqueued in the order they are built, so their order here is the order
            // they are handed to the transfer queue. Each Set* builder receives the full
            // BMSInstance rather than just its address, because it encodes the stored setting
            // values into the frame.
            taskManager.Transfer_Enqueue(singleOverChargePack);
            //V3设置单体过放电压
            SendPack singleOverDisChargePack = SetSingleOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(singleOverDisChargePack);
            //V3设置总体过充电压
            SendPack totalOverChargePack = SetTotalOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(totalOverChargePack);
            //V3设置总体过放电压
            SendPack totalOverDisChargePack = SetTotalOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(totalOverDisChargePack);
            //V3设置充电过流
            SendPack chargeOverCurrentPack = SetChargeOverCurrentParameters(BMSInstance);
            taskManager.Transfer_Enqueue(chargeOverCurrentPack);
            //V3设置放电过流一
            SendPack disChargeOverCurrent1Pack = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(disChargeOverCurrent1Pack);
            //V3设置放电过流二
            SendPack disChargeOverCurrent2Pack = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(disChargeOverCurrent2Pack);
            //V3设置满充电参数及电池告警
            SendPack fullParametersAndBatteryAlarmPack = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskManager.Transfer_Enqueue(fullParametersAndBatteryAlarmPack);
            //V3设置电池高温参数
            SendPack batteryHighTemperaturePack = SetBatteryHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(batteryHighTemperaturePack);
            //V3设置电池低温参数
            SendPack batteryLowTemperaturePack = SetBatteryLowTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(batteryLowTemperaturePack);

            //V3设置短路延时
            SendPack shortCircuitDelayPack = SetShortCircuitDelayParameters(BMSInstance);
            taskManager.Transfer_Enqueue(shortCircuitDelayPack);
            //V3设置均衡系数
            SendPack equalizationCoefficientPack = SetEqualizationParameters(BMSInstance);
            // Equalization is written by SetEqualizationParameters but read back by
            // GetEqualizationParameters further down. In this file both pairs use the same
            // position in the sequence.
            taskManager.Transfer_Enqueue(equalizationCoefficientPack);
            //V3设置单串休眠参数
            SendPack SingleHibernatePack = SetSingleHibernateParameter(BMSInstance);
            taskManager.Transfer_Enqueue(SingleHibernatePack);
            //V3设置MOSFET过温参数
            SendPack MOSFETHighTemperaturePack = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(MOSFETHighTemperaturePack);
            //V3设置环境温度参数
            SendPack AmbientTemperaturePack = SetAmbientTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(AmbientTemperaturePack);

        }

        #endregion 设置参数

        #region 获取或读取参数


        /// <summary>
        /// 读取参数
        /// </summary>
        public override void GetParamSetting()
        {
            TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // This uses the same fifteen-step progress text as the write path, with the "Reading"
            // resource in place of "Writing".
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            //V3读取单体过充电压
            SendPack singleOverChargePack = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(singleOverChargePack);
            //V3读取单体过放电压
            SendPack singleOverDisChargePack = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(singleOverDisChargePack);
            //V3读取总体过放电压
            SendPack totalOverDisChargePack = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            // The read path requests total over-discharge before total over-charge, which is the
            // reverse of the write path. Anything that matches replies by position depends on this
            // order.
            taskManager.Transfer_Enqueue(totalOverDisChargePack);
            //V3读取总体过充电压
            SendPack totalOverChargePack = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(totalOverChargePack);
            //V3读取充电过流
            SendPack chargeOverCurrentPack = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(chargeOverCurrentPack);
            //V3读取放电过流一
            SendPack disChargeOverCurrent1Pack = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(disChargeOverCurrent1Pack);
            //V3读取放电过流二
            SendPack disChargeOverCurrent2Pack = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(disChargeOverCurrent2Pack);
            //V3读取满充电参数及电池告警
            SendPack fullParametersAndBatteryAlarmPack = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(fullParametersAndBatteryAlarmPack);
            //V3读取电池高温参数
            SendPack batteryHighTemperaturePack = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(batteryHighTemperaturePack);
            //V3读取电池低温参数
            SendPack batteryLowTemperaturePack = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(batteryLowTemperaturePack);

            //V3读取短路延时
            SendPack shortCircuitDelayPack = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(shortCircuitDelayPack);
            //V3获取均衡参数
            SendPack equalizationCoefficientPack = GetEqualizationParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(equalizationCoefficientPack);
            //V3读取单串休眠参数
            SendPack SinglePara = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(SinglePara);
            //V3读取MOSFET温度
            SendPack MOSFETHighTemperaturePack = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(MOSFETHighTemperaturePack);
            //V3读取环境温度
            SendPack AmbientTemperaturePack = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(AmbientTemperaturePack);

        }

        #endregion 获取或读取参数

        #region 获取储存序列号


        /// <summary>
        /// 获取通信协议储存序列号
        /// </summary>
        /// <param name="adr">BMS地址</param>
        /// <returns></returns>
        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0x60;
            // The payload is empty, so the frame carries only the address and command 0x60. Unlike
            // the name request, PACKCOMMAND is left unset here.
            byte[] command = GenCommand(new byte[0], adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }

        #endregion 获取储存序列号

        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int num)
        {
            SendPack pack = new SendPack();
            byte cmd = 0x61;
            // Payload layout: byte 0 is the language (0x00 for Chinese, 0x01 for any other
            // language), byte 1 is the list type (0x00 for CAN, 0x01 for RS-485), byte 2 is the
            // count, then one serial byte per item. For example, start=4 and num=2 give a 5-byte
            // payload holding the serials of list items 4 and 5.
            if (protocolType == ProtocolTypeEnum.CAN && num > 0)
            {
                byte[] data = new byte[num + 3];
                System.Collections.Generic.List<ProtocolItem> CAN = new System.Collections.Generic.List<ProtocolItem>();
                // The loop below reads num entries by index, so start + num must lie within
                // CANProtocolList. Skip and Take return a shorter list when the range runs past
                // the end.
                CAN = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList();
                data[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0x00 : 0x01);
                data[1] = 0x00;
                // The cast keeps only the low byte. A num above 255 therefore wraps (300 becomes
                // 44), while the payload still holds all 300 serial bytes.
                data[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    data[i + 3] = CAN[i].ProtocolSerial;
                }
                byte[] command = GenCommand(data, adr, cmd);
                pack.command = command;
                pack.cmd = cmd;
                // The raw payload is kept beside the framed command, so a caller can see which
                // serials this request asked for.
                pack.PACKCOMMAND = data;
                return pack;
            }
            else if (protocolType == ProtocolTypeEnum._485 && num > 0)
            {
                byte[] data = new byte[num + 3];
                System.Collections.Generic.List<ProtocolItem> RS485 = new System.Collections.Generic.List<ProtocolItem>();
                // This is the same precondition as the CAN branch: start + num must not run past
                // the end of RS485ProtocolList.
                RS485 = BMSInstance.RS485ProtocolList.Skip(start).Take(num).ToList();
                data[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0x00 : 0x01);
                data[1] = 0x01;
                data[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    data[i + 3] = RS485[i].ProtocolSerial;
                }
                byte[] command = GenCommand(data, adr, cmd);
                pack.command = command;
                pack.cmd = cmd;
                pack.PACKCOMMAND = data;
                return pack;
            }
            // This is reached when num is zero or negative, or when the protocol type is neither
            // CAN nor RS-485. The returned pack then has no command bytes and cmd still holds its
            // default value.
            return pack;
        }

        /// <summary>
        /// 获取电池包软件版本信息
        /// </summary>
        /// <param name="adr">电池保护板地址</param>
        /// <returns>命令包 <see cref="SendPack"/></returns>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            return null;
        }

    }
}
