/*
 * Builds the command packets that write and read a battery management system's protection settings
 * over this RS232 protocol, plus single query packets for protocol serials, protocol names and
 * software version. SetParamSetting and GetParamSetting fetch the shared TaskManager from the
 * SimpleIoc container and set BMSInstance.ReadStatu to a localized "(0/15)" progress text. They
 * then enqueue one packet per setting group, fifteen in all, in a fixed order. The write helpers
 * take the whole BMSInstance, and the read helpers take only its address. The three query methods
 * return a SendPack holding the framed bytes and command code instead of enqueuing it.
 */
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Abstract;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_ZT_V1 : RS232Protocal
    {
        /// <summary>
        /// 发送设置修改命令
        /// </summary>
        public override void SetParamSetting()
        {
            // The TaskManager is looked up on every call rather than kept in a field, and the hard
            // cast throws InvalidCastException if the registered object is not a TaskManager.
            TaskManager TaskManagerInstance = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));

            // The "(0/15)" total matches the fifteen packets enqueued below, so adding or removing
            // a setting group means changing this text too.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";//总共有15个设置；

            //设置单体过压
            SendPack Single_OverCharge = SetSingleOverChargeParameters(BMSInstance);
            // Each packet is built and enqueued before the next one is built, so the queue
            // receives the groups in exactly the order written here.
            TaskManagerInstance.Transfer_Enqueue(Single_OverCharge);

            //设置单体过放
            SendPack Single_OverDisCharge = SetSingleOverDisChargeParameters(BMSInstance);
            TaskManagerInstance.Transfer_Enqueue(Single_OverDisCharge);

            //设置总体过压保护参数
            SendPack Total_OverCharge = SetTotalOverChargeParameters(BMSInstance);
            TaskManagerInstance.Transfer_Enqueue(Total_OverCharge);

            //设置总体过放保护参数
            SendPack Total_OverDisCharge = SetTotalOverDisChargeParameters(BMSInstance);
            TaskManagerInstance.Transfer_Enqueue(Total_OverDisCharge);

            //设置充电过流保护参数
            SendPack ChargeOverCurrent = SetChargeOverCurrentParameters(BMSInstance);
            TaskManagerInstance.Transfer_Enqueue(ChargeOverCurrent);

            //设置放电过流保护参数1
            SendPack DisChargeOverCurrent1 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            TaskManagerInstance.Transfer_Enqueue(DisChargeOverCurrent1);

            //设置放电过流保护参数2
            SendPack DisChargeOverCurrent2 = SetDisChargeOverCurrent2Parameters(BMSInstance);
            TaskManagerInstance.Transfer_Enqueue(DisChargeOverCurrent2);


            //设置满充和电池告警参数
            SendPack FullParameters = SetFullParametersAndBatteryAlarm(BMSInstance);
            TaskManagerInstance.Transfer_Enqueue(FullParameters);

            //设置电池高温参数
            SendPack BatteryHighTemperature = SetBatteryHighTemperatureParameters(BMSInstance);
            TaskManagerInstance.Transfer_Enqueue(BatteryHighTemperature);

            //设置电池低温参数
            SendPack BatteryLowTemperature = SetBatteryLowTemperatureParameters(BMSInstance);
            TaskManagerInstance.Transfer_Enqueue(BatteryLowTemperature);

            //设置短路保护延时
            SendPack ShortCircuitDelay = SetShortCircuitDelayParameters(BMSInstance);
            TaskManagerInstance.Transfer_Enqueue(ShortCircuitDelay);

            //设置均衡触发值和滞回值
            SendPack equilibristics = SetEqualizationParameters(BMSInstance);
            TaskManagerInstance.Transfer_Enqueue(equilibristics);

            //设置单体休眠
            SendPack Single_HibernateParameter = SetSingleHibernateParameter(BMSInstance);
            TaskManagerInstance.Transfer_Enqueue(Single_HibernateParameter);

            //设置MOS管高温
            SendPack MOSFETHighTemperature = SetMOSFETHighTemperatureParameters(BMSInstance);
            TaskManagerInstance.Transfer_Enqueue(MOSFETHighTemperature);

            //设置环境温度告警
            SendPack AmbientTemperature = SetAmbientTemperatureParameters(BMSInstance);
            TaskManagerInstance.Transfer_Enqueue(AmbientTemperature);
        }

        /// <summary>
        /// 获取设置的参数
        /// </summary>
        public override void GetParamSetting()
        {
            TaskManager TaskManagerInstance = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // The read pass uses the same fifteen groups and the same progress total as the write
            // pass, but each read packet is built from the device address alone.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";//总共有15个设置；

            //获取单体过压
            SendPack Single_OverCharge = ReadSingleOverChargeParameters(BMSInstance.Adr);
            TaskManagerInstance.Transfer_Enqueue(Single_OverCharge);

            //获取单体过放
            SendPack Single_OverDisCharge = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            TaskManagerInstance.Transfer_Enqueue(Single_OverDisCharge);

            //获取总体过放保护参数
            SendPack Total_OverDisCharge = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            // The read order differs from the write order here: total over-discharge is requested
            // before total over-charge, while SetParamSetting writes over-charge first.
            TaskManagerInstance.Transfer_Enqueue(Total_OverDisCharge);

            //获取总体过压保护参数
            SendPack Total_OverCharge = ReadTotalOverChargeParameters(BMSInstance.Adr);
            TaskManagerInstance.Transfer_Enqueue(Total_OverCharge);

            //获取充电过流保护参数
            SendPack ChargeOverCurrent = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            TaskManagerInstance.Transfer_Enqueue(ChargeOverCurrent);

            //获取放电过流保护参数1
            SendPack DisChargeOverCurrent1 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            TaskManagerInstance.Transfer_Enqueue(DisChargeOverCurrent1);

            //获取放电过流保护参数2
            SendPack DisChargeOverCurrent2 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            TaskManagerInstance.Transfer_Enqueue(DisChargeOverCurrent2);

            //获取满充和电池告警参数
            SendPack FullParameters = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            TaskManagerInstance.Transfer_Enqueue(FullParameters);

            //获取电池高温参数
            SendPack BatteryHighTemperature = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            TaskManagerInstance.Transfer_Enqueue(BatteryHighTemperature);

            //获取电池低温参数
            SendPack BatteryLowTemperature = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            TaskManagerInstance.Transfer_Enqueue(BatteryLowTemperature);

            //获取短路保护延时
            SendPack ShortCircuitDelay = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            TaskManagerInstance.Transfer_Enqueue(ShortCircuitDelay);

            //获取均衡触发值和滞回值
            SendPack equilibristics = GetEqualizationParameters(BMSInstance.Adr);
            // The equalization read is built by GetEqualizationParameters, the counterpart of
            // SetEqualizationParameters in the write pass.
            TaskManagerInstance.Transfer_Enqueue(equilibristics);

            //获取单体休眠
            SendPack Single_HibernateParameter = ReadSingleHibernateParameter(BMSInstance.Adr);
            TaskManagerInstance.Transfer_Enqueue(Single_HibernateParameter);

            //获取MOS管高温
            SendPack MOSFETHighTemperature = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            TaskManagerInstance.Transfer_Enqueue(MOSFETHighTemperature);

            //获取环境温度告警
            SendPack AmbientTemperature = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            TaskManagerInstance.Transfer_Enqueue(AmbientTemperature);
        }
        /// <summary>
        /// 获取协议流水号
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack QueryPack = new SendPack();
            // Command 0x60 carries an empty payload, so GenCommand frames only the address and the
            // command code.
            byte cmd = 0x60;
            byte[] cmddata_send = GenCommand(new byte[] { }, adr, cmd);

            QueryPack.command = cmddata_send;
            QueryPack.cmd = cmd;
            return QueryPack;
        }

        /// <summary>
        /// 获取协议名称
        /// language:语言类型
        /// protocolType:协议类型
        /// start：以0为起始值
        /// num：个数
        /// 数据格式：
        /// [0] 语言类型
        /// [1] 协议类型
        /// [2] 数量
        /// [3]+ 协议序号
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int num)
        {
            SendPack QueryPack = new SendPack();
            byte cmd = 0x61;
            // Only the CAN and _485 protocol types with a positive num build a frame. Any other
            // type, or a num of zero or less, returns a fresh SendPack with nothing set by this
            // method.
            if (protocolType == ProtocolTypeEnum.CAN && num > 0)
            {
                // The payload is three header bytes plus one serial per protocol. For example, num
                // = 3 gives 6 bytes: [language, type, 3, serial0, serial1, serial2].
                byte[] data = new byte[3 + num];

                List<ProtocolItem> tempvalue = new List<ProtocolItem>();
                // start + num must not exceed the length of CANProtocolList. Skip/Take returns
                // fewer items when the list is short, and the loop below always indexes num items.
                tempvalue = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList();

                // The language byte is 0x00 for ZH_CN and 0x01 for every other language.
                data[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0x00 : 0x01);
                // The protocol type byte is 0x00 for CAN; the 485 branch writes 0x01 in the same
                // position.
                data[1] = 0x00;
                // The count byte is num cast to a byte, so a num above 255 wraps (256 becomes 0)
                // while the array still holds 3 + num bytes.
                data[2] = (byte)num;

                for (int i = 0; i < num; i++)
                {
                    data[i + 3] = tempvalue[i].ProtocolSerial;
                }

                byte[] cmddata_send = GenCommand(data, adr, cmd);
                QueryPack.command = cmddata_send;
                QueryPack.cmd = cmd;
                // PACKCOMMAND keeps the unframed payload alongside the framed command, so both are
                // available from the returned pack.
                QueryPack.PACKCOMMAND = data;
                return QueryPack;
            }
            else if (protocolType == ProtocolTypeEnum._485 && num > 0)
            {
                byte[] data = new byte[3 + num];

                List<ProtocolItem> tempvalue = new List<ProtocolItem>();
                // The 485 branch repeats the CAN layout but takes serials from RS485ProtocolList,
                // with the same limit on start + num.
                tempvalue = BMSInstance.RS485ProtocolList.Skip(start).Take(num).ToList();

                data[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0x00 : 0x01);
                data[1] = 0x01;
                data[2] = (byte)num;

                for (int i = 0; i < num; i++)
                {
                    data[i + 3] = tempvalue[i].ProtocolSerial;
                }

                byte[] cmddata_send = GenCommand(data, adr, cmd);
                QueryPack.command = cmddata_send;
                QueryPack.cmd = cmd;
                QueryPack.PACKCOMMAND = data;
                return QueryPack;
            }
            else
            {
                // The empty pack is returned without a command or cmd set here, so callers should
                // not assume it holds a sendable frame.
                return QueryPack;
            }
        }

        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            SendPack QueryPack = new SendPack();
            // The version query uses command 0xc6 with an empty payload. It is the only query in
            // this file that marks its pack with IsPolling = true.
            byte cmd = 0xc6;
            byte[] cmddata_send = GenCommand(new byte[] { }, adr, cmd);

            QueryPack.command = cmddata_send;
            QueryPack.cmd = cmd;
            QueryPack.IsPolling = true;
            return QueryPack;
        }
    }
}
