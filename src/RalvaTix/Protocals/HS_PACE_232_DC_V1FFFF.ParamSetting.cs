/*
 * Builds the serial command packets that read and write this protocol's protection and alarm
 * parameters and queues them on the shared TaskManager from the SimpleIoc container. The write
 * path turns the current BMSInstance values into fifteen packets, and the read path sends fifteen
 * read requests that carry only BMSInstance.Adr. Both paths first set BMSInstance.ReadStatu to a
 * "0 of 15" progress label and then enqueue their packets in a fixed order. The remaining methods
 * frame protocol serial, protocol name and software version queries through GenCommand, each with
 * its own command byte.
 */
using System.Collections.Generic;
using System.Linq;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Abstract;
using RalvaTix.Common.Enums;
using System.Windows;
using RalvaTix.ViewModel;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Threading;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_DC_V1FFFF : RS232Protocal
    {
        #region UART
        /// <summary>
        /// Every packet is built from the BMSInstance values as they are at the moment of the call
        /// and is enqueued at once, so the queue sends them in exactly the order written below.
        /// Values changed after this returns are not included in packets already queued.
        /// </summary>
        public override void SetParamSetting()
        {
            TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // The "/15" total matches the fifteen Transfer_Enqueue calls in this method. Adding or
            // removing a send item without changing this label leaves the progress text
            // inconsistent.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";

            //发送项1：单体过压保护+设置值
            SendPack sendPack = SetSingleOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack);

            //发送项2：单体过放保护+设置值
            SendPack sendPack2 = SetSingleOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack2);

            //发送项3：总过压保护+设置值
            SendPack sendPack3 = SetTotalOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack3);

            //发送项4：总过放保护+设置值
            SendPack sendPack4 = SetTotalOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack4);

            //发送项5：充电过流保护+设置值
            SendPack sendPack5 = SetChargeOverCurrentParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack5);

            //发送项6：放电过流1保护+设置值
            SendPack sendPack6 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack6);

            //发送项7：放电过流2保护+设置值
            SendPack sendPack7 = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack7);

            //发送项8：高电量+低电量
            SendPack sendPack8 = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack8);

            //发送项9：高温保护+设置值
            SendPack sendPack9 = SetBatteryHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack9);

            //发送项10：低温保护+设置值
            SendPack sendPack10 = SetBatteryLowTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack10);

            //发送项11：短路保护延时
            SendPack sendPack12 = SetShortCircuitDelayParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack12);

            //发送项12：均衡充电参数+电池串数
            SendPack sendPack13 = SetEqualizationParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack13);

            //发送项13：单体休眠电压
            SendPack sendPack16 = SetSingleHibernateParameter(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack16);

            //发送项14：MOS温度高值
            SendPack sendPack17 = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack17);

            //发送项15：环境温度高值
            SendPack sendPack18 = SetAmbientTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack18);
        }

        /// <summary>
        /// Mirrors SetParamSetting. Each read command carries only the device address, and all of
        /// them go through the same TaskManager queue in the order listed.
        /// </summary>
        public override void GetParamSetting()
        {
            TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // As in the write path, the 15 in this label equals the number of read commands
            // enqueued below.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";

            SendPack command = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command);

            SendPack command2 = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command2);

            SendPack command3 = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command3);

            SendPack command4 = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command4);

            SendPack command5 = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command5);

            SendPack command6 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command6);

            SendPack command7 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command7);

            SendPack command8 = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command8);

            SendPack command9 = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command9);

            SendPack command10 = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command10);

            SendPack command12 = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command12);

            SendPack command13 = GetEqualizationParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command13);

            SendPack command16 = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command16);

            SendPack command17 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command17);

            SendPack command18 = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command18);
        }

        /// <summary>
        /// 获取产品序列号/项目名称
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetProtocolSerials(byte adr)
        {
            // Command 0x60 has an empty payload, so GenCommand's frame holds only the address and
            // the order byte.
            var ret = new SendPack { };
            byte order = 0x60;
            var arr = GenCommand(new byte[0], adr, order);
            ret.command = arr;
            // The command byte is stored in cmd next to the framed bytes in command.
            ret.cmd = order;
            return ret;
        }

        /// <summary>
        /// 获取名称及备用地址
        /// </summary>
        /// <param name="language"></param>
        /// <param name="protocolType"></param>
        /// <param name="adr"></param>
        /// <param name="start"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int num)
        {
            var ret = new SendPack { };
            byte order = 0x61;

            // The CAN and RS485 branches build the same payload and differ only in the source list
            // and byte 1. The payload layout is: language flag (0x00 for ZH_CN, 0x01 for any other
            // language), list selector, count, then one ProtocolSerial byte per entry. For
            // example, the 485 branch with English, start=2 and num=3 gives [0x01, 0x01, 0x03,
            // serial of item 2, serial of item 3, serial of item 4], six bytes in all.
            if (protocolType == ProtocolTypeEnum.CAN && num > 0)
            {
                var arr0 = new byte[num + 3];
                List<ProtocolItem> protocols = new List<ProtocolItem>();
                // Skip/Take picks entries start through start+num-1 of the CAN list. The loop
                // below then reads num entries from this window.
                protocols = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList();
                arr0[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0x00 : 0x01);
                arr0[1] = (byte)0x00;
                // The count is cast to one byte, and the loop runs num times, so the payload
                // length is always num + 3.
                arr0[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    arr0[i + 3] = (byte)(protocols[i].ProtocolSerial);
                }

                var arr = GenCommand(arr0, adr, order);
                ret.command = arr;
                ret.cmd = order;
                // PACKCOMMAND keeps the unframed payload, while command holds the GenCommand frame
                // built around it.
                ret.PACKCOMMAND = arr0;
                return ret;
            }
            else if (protocolType == ProtocolTypeEnum._485 && num > 0)
            {
                var arr0 = new byte[num + 3];
                List<ProtocolItem> protocols = new List<ProtocolItem>();
                protocols = BMSInstance.RS485ProtocolList.Skip(start).Take(num).ToList();
                arr0[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0x00 : 0x01);
                // Selector 0x01 marks the RS485 list, where the CAN branch uses 0x00.
                arr0[1] = (byte)0x01;
                arr0[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    arr0[i + 3] = (byte)(protocols[i].ProtocolSerial);
                }

                var arr = GenCommand(arr0, adr, order);
                ret.command = arr;
                ret.cmd = order;
                ret.PACKCOMMAND = arr0;
                return ret;
            }
            // Any other protocol type, or num of zero or less, reaches this line. It returns a
            // SendPack with command, cmd and PACKCOMMAND left unassigned.
            return ret;
        }

        #endregion

        #region CAN
        /// <summary>
        /// 获取主控板程序版本信息
        /// </summary>
        /// <param name="adr"></param>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            var ret = new SendPack();
            // Command 0xC6 requests the main board's software version with an empty payload.
            byte order = 0xC6;
            byte[] dataArr = GenCommand(new byte[0], adr, order);
            ret.command = dataArr;
            ret.cmd = order;
            // This is the only packet in this file marked as polling. The other builders leave
            // IsPolling at its default.
            ret.IsPolling = true;
            return ret;
        }
        #endregion
    }
}
