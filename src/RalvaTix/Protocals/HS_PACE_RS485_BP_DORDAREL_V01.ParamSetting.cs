/*
 * Builds outgoing request packets for a battery management unit on an RS485 link and queues them
 * for transfer. SetParamSetting and GetParamSetting each resolve the shared TaskManager from the
 * SimpleIoc container, reset the BMSInstance progress text, and enqueue fifteen write or read
 * packets, one per protection group. The other methods each return a single SendPack whose cmd
 * field holds the CID2 code and whose command is produced by GenCommand from the payload, the
 * device address and that code. Several of them read values from fixed positions in
 * BMSInstance.SystemCfgs, so those lists must keep indices 8, 9 and 11 in place.
 */
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// 接驳盒蓝箱V01版本
    /// </summary>
    public partial class HS_PACE_RS485_BP_DORDAREL_V01:RS485Protocal
    {
        /// <summary>
        /// Writes every protection group by building one packet per group from the current
        /// BMSInstance values and enqueuing it at once, so the queue receives single-cell limits
        /// first and ambient temperature last.
        /// </summary>
        public override void SetParamSetting()
        {
            // The task queue is looked up in the container on every call rather than kept in a
            // field, and the cast assumes the registered instance is a TaskManager.
            TaskManager service = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // The label starts at zero of fifteen, which matches the fifteen packets enqueued
            // below; nothing in this method advances the counter.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey(SttResType.Writing.ToString()) + "(0/15)";

            //单体过充
            SendPack singleChargeParameters = SetSingleOverChargeParameters(BMSInstance);
            service.Transfer_Enqueue(singleChargeParameters);

            //单体过放
            SendPack singleDisChargeParameters = SetSingleOverDisChargeParameters(BMSInstance);
            service.Transfer_Enqueue(singleDisChargeParameters);

            //总压过充
            SendPack totalChargeParameters = SetTotalOverChargeParameters(BMSInstance);
            service.Transfer_Enqueue(totalChargeParameters);

            //总压过放
            SendPack totalDisChargeParameters = SetTotalOverDisChargeParameters(BMSInstance);
            service.Transfer_Enqueue(totalDisChargeParameters);

            //充电过流
            SendPack chargeOverCurrentParameters = SetChargeOverCurrentParameters(BMSInstance);
            service.Transfer_Enqueue(chargeOverCurrentParameters);

            //放电过流1
            SendPack disChargeOverCurrent1Parameters = SetDisChargeOverCurrent1Parameters(BMSInstance);
            service.Transfer_Enqueue(disChargeOverCurrent1Parameters);

            //放电过流2
            SendPack disChargeOverCurrent2Parameters = SetDisChargeOverCurrent2Parameters(BMSInstance);
            service.Transfer_Enqueue(disChargeOverCurrent2Parameters);

            //满电参数
            SendPack fullParameters = SetFullParametersAndBatteryAlarm(BMSInstance);
            service.Transfer_Enqueue(fullParameters);

            //电池高温参数
            SendPack highTemParameters = SetBatteryHighTemperatureParameters(BMSInstance);
            service.Transfer_Enqueue(highTemParameters);

            //电池低温参数
            SendPack lowTemParameters = SetBatteryLowTemperatureParameters(BMSInstance);
            service.Transfer_Enqueue(lowTemParameters);

            //短路延时参数
            SendPack shortCircuitDelayParameters = SetShortCircuitDelayParameters(BMSInstance);
            service.Transfer_Enqueue(shortCircuitDelayParameters);

            //均衡参数
            SendPack equalizationParameters = SetEqualizationParameters(BMSInstance);
            service.Transfer_Enqueue(equalizationParameters);

            //单体休眠参数
            SendPack hibernate = SetSingleHibernateParameter(BMSInstance);
            service.Transfer_Enqueue(hibernate);

            //MOSFET高温参数
            SendPack mosHighTemperatureParameter = SetMOSFETHighTemperatureParameters(BMSInstance);
            service.Transfer_Enqueue(mosHighTemperatureParameter);

            //环温参数
            SendPack environmentTemperatureParameter = SetAmbientTemperatureParameters(BMSInstance);
            service.Transfer_Enqueue(environmentTemperatureParameter);
        }

        /// <summary>
        /// Mirror of SetParamSetting for reading: each request carries only BMSInstance.Adr, so no
        /// configuration values are needed, and the same fifteen groups are requested.
        /// </summary>
        public override void GetParamSetting()
        {
            TaskManager service = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));

            //单体过充
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey(SttResType.Reading.ToString()) + "(0/15)";
            SendPack singleChargeParameters = ReadSingleOverChargeParameters(BMSInstance.Adr);
            service.Transfer_Enqueue(singleChargeParameters);

            //单体过放
            SendPack singleDisChargeParameters = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            service.Transfer_Enqueue(singleDisChargeParameters);

            //总压放电
            SendPack TotalDischargeParameters = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            service.Transfer_Enqueue(TotalDischargeParameters);

            //总压充电
            SendPack TotalChargeParameters = ReadTotalOverChargeParameters(BMSInstance.Adr);
            service.Transfer_Enqueue(TotalChargeParameters);

            //充电过流
            SendPack ChargeOverCurrentParameters = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            service.Transfer_Enqueue(ChargeOverCurrentParameters);

            //放电过流1
            SendPack DisChargeOverCurrent1Parameters = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            service.Transfer_Enqueue(DisChargeOverCurrent1Parameters);

            //放电过流2
            SendPack DisChargeOverCurrent2Parameters = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            service.Transfer_Enqueue(DisChargeOverCurrent2Parameters);

            //满电参数
            SendPack FullParameters = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            service.Transfer_Enqueue(FullParameters);

            //电池高温参数
            SendPack HighTemParameters = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            service.Transfer_Enqueue(HighTemParameters);

            //电池低温参数
            SendPack LowTemParameters = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            service.Transfer_Enqueue(LowTemParameters);

            //短路延时
            SendPack ShortCircuitDelayParameters = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            service.Transfer_Enqueue(ShortCircuitDelayParameters);

            //均衡参数
            SendPack GetEqualizationParameters1 = GetEqualizationParameters(BMSInstance.Adr);
            service.Transfer_Enqueue(GetEqualizationParameters1);

            //单体休眠参数
            SendPack GetSingleHibernateParameter = ReadSingleHibernateParameter(BMSInstance.Adr);
            service.Transfer_Enqueue(GetSingleHibernateParameter);

            //MOS高温参数
            SendPack MOSFETHighTemperatureParameter = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            service.Transfer_Enqueue(MOSFETHighTemperatureParameter);

            //环温参数
            SendPack AmbientTemperatureParameter = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            service.Transfer_Enqueue(AmbientTemperatureParameter);
        }

        /// <summary>
        /// Requests protocol serial information with CID2 0x00 and an empty payload.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack parameter = new SendPack();
            byte CID2 = 0x00;
            byte[] command = this.GenCommand(new byte[] { }, adr, CID2);
            parameter.command = command;
            parameter.cmd = CID2;
            return parameter;
        }
        //通信协议版本
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int end)
        {
            // The language, protocol type, start and end arguments are not used, so the packet is
            // identical to the one from GetProtocolSerials: CID2 0x00 with no payload, addressed
            // to adr.
            SendPack parameter = new SendPack();
            byte CID2 = 0x00;
            byte[] command = this.GenCommand(new byte[] { }, adr, CID2);
            parameter.command = command;
            parameter.cmd = CID2;
            return parameter;
        }

        /// <summary>
        /// Builds the write packet for the network address group SystemCfgs[8]: entry 0 chooses the
        /// command code, entry 1 holds the address text and entry 2 the port text.
        /// </summary>
        public override SendPack SetIPParameter(BMS Instance)
        {
            SendPack parameter = new SendPack();

            //永久保存或临时保存
            byte CID2 = (bool)Instance.SystemCfgs[8].Configs[0].BValue ? (byte)0xFA : (byte)0xCC;

            //IP设置
            string IPAddress = Instance.SystemCfgs[8].Configs[1].SetStrValue;

            //IP端口
            string Port = Instance.SystemCfgs[8].Configs[2].SetStrValue;

            //IP固定长度40位
            if (IPAddress.Length < 40) IPAddress = IPAddress.PadRight(40, '\0');

            //IP端口固定长度6位
            if (Port.Length < 6) Port = Port.PadRight(6, '\0');

            //转换为字节
            byte[] PortByes = Encoding.ASCII.GetBytes(Port);  //6位
            byte[] IPByes = Encoding.ASCII.GetBytes(IPAddress); //40位

            // The payload is address first, then port, so with inputs within their fixed widths it
            // is 46 bytes: address at offsets 0–39, port at 40–45, and a port of "8080" fills
            // 40–43 with zeros at 44–45.
            List<byte> IPTotalBytes = new List<byte>();
            IPTotalBytes.AddRange(IPByes);
            IPTotalBytes.AddRange(PortByes);

            byte[] command = this.GenCommand(IPTotalBytes.ToArray(), Instance.Adr, CID2);
            parameter.command = command;
            parameter.cmd = CID2;
            return parameter;
        }

        /// <summary>
        /// The code is 0xFB when the flag in SystemCfgs[8] entry 0 is set and 0xCD otherwise,
        /// pairing with 0xFA and 0xCC in SetIPParameter; the flag comes from BMSInstance, not from
        /// the device chosen by adr.
        /// </summary>
        public override SendPack GetIPParameter(byte adr)
        {
            SendPack parameter = new SendPack();
            byte CID2 = (bool)BMSInstance.SystemCfgs[8].Configs[0].BValue ? (byte)0xFB : (byte)0xCD;
            byte[] command = this.GenCommand(new byte[] { }, adr, CID2);
            parameter.command = command;
            parameter.cmd = CID2;
            return parameter;
        }

        /// <summary>
        /// Writes three intervals from SystemCfgs[9] entries 0 to 2 under CID2 0xF6, each as two
        /// bytes with the high byte first, giving a six-byte payload.
        /// </summary>
        public override SendPack SetSendIntervalOfBoard(BMS Instance)
        {
            SendPack parameter = new SendPack();

            byte CID2 = 0xF6;
            byte[] InternalTime = new byte[6];
            // Shifting by 8 and casting keeps bits 8–15, and the plain cast keeps bits 0–7; for
            // example 300 becomes 0x01 then 0x2C, and only the low 16 bits of each value are sent.
            InternalTime[0] = (byte)((int)Instance.SystemCfgs[9].Configs[0].SetValue >> 8);
            InternalTime[1] = (byte)(int)Instance.SystemCfgs[9].Configs[0].SetValue;
            InternalTime[2] = (byte)((int)Instance.SystemCfgs[9].Configs[1].SetValue >> 8);
            InternalTime[3] = (byte)(int)Instance.SystemCfgs[9].Configs[1].SetValue;
            InternalTime[4] = (byte)((int)Instance.SystemCfgs[9].Configs[2].SetValue >> 8);
            InternalTime[5] = (byte)(int)Instance.SystemCfgs[9].Configs[2].SetValue;
            byte[] command = this.GenCommand(InternalTime, Instance.Adr, CID2);
            parameter.command = command;
            parameter.cmd = CID2;
            return parameter;
        }

        /// <summary>
        /// Read counterpart of SetSendIntervalOfBoard, using CID2 0xF7 with no payload.
        /// </summary>
        public override SendPack GetSendIntervalOfBoard(byte adr)
        {
            SendPack parameter = new SendPack();

            byte CID2 = 0xF7;
            byte[] command = this.GenCommand(new byte[] { }, adr, CID2);
            parameter.command = command;
            parameter.cmd = CID2;
            return parameter;
        }

        /// <summary>
        /// Requests with CID2 0xF5 and an empty payload, so only the address tells devices apart.
        /// </summary>
        public override SendPack GetSatelliteNumOfBoard(byte adr)
        {
            SendPack parameter = new SendPack();

            byte CID2 = 0xF5;
            byte[] command = this.GenCommand(new byte[] { }, adr, CID2);
            parameter.command = command;
            parameter.cmd = CID2;

            return parameter;
        }

        /// <summary>
        /// Writes the single value in SystemCfgs[11] entry 0 under CID2 0xF8 as a two-byte
        /// high-byte-first payload; for example 1000 becomes 0x03 then 0xE8.
        /// </summary>
        public override SendPack SetMileage(BMS Instance)
        {
            SendPack parameter = new SendPack();

            byte CID2 = 0xF8;
            byte[] MileageZero = new byte[2];
            MileageZero[0] = (byte)((int)Instance.SystemCfgs[11].Configs[0].SetValue >> 8);
            MileageZero[1] = (byte)(int)Instance.SystemCfgs[11].Configs[0].SetValue;
            byte[] command = this.GenCommand(MileageZero, Instance.Adr, CID2);
            parameter.command = command;
            parameter.cmd = CID2;
            return parameter;
        }

        /// <summary>
        /// Read counterpart of SetMileage, using CID2 0xF9 with no payload.
        /// </summary>
        public override SendPack GetMileage(byte adr)
        {
            SendPack parameter = new SendPack();

            byte CID2 = 0xF9;
            byte[] command = this.GenCommand(new byte[] { }, adr, CID2);
            parameter.command = command;
            parameter.cmd = CID2;

            return parameter;
        }

        /// <summary>
        /// No packet is built for this request, and callers receive null instead of a SendPack.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            return null;
        }
    }

}
