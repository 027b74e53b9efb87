/*
 * Builds the request packets this RS232 battery-management protocol sends to read or write
 * protection settings, list protocol serials and names, and fetch vendor software version data.
 * SetParamSetting and GetParamSetting each queue fifteen packets on the shared TaskManager in a
 * fixed order and reset the device's ReadStatu progress text to zero of fifteen. The other methods
 * each return a single SendPack built by GenCommand from a command byte, the device address and an
 * optional body. Protocol name requests take their serials from the device's CAN or RS485 protocol
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using RalvaTix.Model;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using System.Windows;
using RalvaTix.Resources;
using RalvaTix.Model.Setting;
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Common.Enums;
using System.Net.Sockets;


namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V24 : RS232Protocal
    {
        #region Methods
        #region 保护参数
        /// <summary>
        /// Each Set helper builds its packet from the values currently held on BMSInstance, so
        /// those fields must be filled in before this runs. Every packet is queued on one
        /// TaskManager taken from the container.
        /// </summary>
        public override void SetParamSetting()
        {
            var manager = SimpleIoc.Default.GetInstance<TaskManager>();
            // The "(0/15)" total matches the fifteen packets queued below.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";
            var sendpack = SetSingleOverChargeParameters(BMSInstance);
            manager.Transfer_Enqueue(sendpack);
            var sendpack1 = SetSingleOverDisChargeParameters(BMSInstance);
            manager.Transfer_Enqueue(sendpack1);
            var sendpack2 = SetTotalOverChargeParameters(BMSInstance);
            manager.Transfer_Enqueue(sendpack2);
            var sendpack3 = SetTotalOverDisChargeParameters(BMSInstance);
            manager.Transfer_Enqueue(sendpack3);
            var sendpack7 = SetChargeOverCurrentParameters(BMSInstance);
            manager.Transfer_Enqueue(sendpack7);
            var sendpack8 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            manager.Transfer_Enqueue(sendpack8);
            var sendpack10 = SetDisChargeOverCurrent2Parameters(BMSInstance);
            manager.Transfer_Enqueue(sendpack10);
            var sendpack12 = SetFullParametersAndBatteryAlarm(BMSInstance);
            manager.Transfer_Enqueue(sendpack12);
            var sendpack13 = SetBatteryHighTemperatureParameters(BMSInstance);
            manager.Transfer_Enqueue(sendpack13);
            var sendpack16 = SetBatteryLowTemperatureParameters(BMSInstance);
            manager.Transfer_Enqueue(sendpack16);
            var sendpack18 = SetShortCircuitDelayParameters(BMSInstance);
            manager.Transfer_Enqueue(sendpack18);
            var sendpack21 = SetEqualizationParameters(BMSInstance);
            manager.Transfer_Enqueue(sendpack21);
            var sendpack23 = SetSingleHibernateParameter(BMSInstance);
            manager.Transfer_Enqueue(sendpack23);
            var sendpack25 = SetMOSFETHighTemperatureParameters(BMSInstance);
            manager.Transfer_Enqueue(sendpack25);
            var sendpacj26 = SetAmbientTemperatureParameters(BMSInstance);
            manager.Transfer_Enqueue(sendpacj26);
        }

        /// <summary>
        /// Queues the same fifteen parameter groups as SetParamSetting but as read requests, which
        /// need only the device address. The two total-voltage groups are queued in the opposite
        /// order here, discharge before charge.
        /// </summary>
        public override void GetParamSetting()
        {
            var manager = SimpleIoc.Default.GetInstance<TaskManager>();
            // Progress starts at zero of fifteen, one step for each read request queued below.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";

            var sendpack0 = ReadSingleOverChargeParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(sendpack0);

            var sendpack1 = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(sendpack1);

            var sendpack2 = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(sendpack2);

            var sendpack3 = ReadTotalOverChargeParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(sendpack3);

            var sendpack7 = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(sendpack7);

            var sendpack8 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(sendpack8);

            var sendpack10 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(sendpack10);

            var sendpack12 = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            manager.Transfer_Enqueue(sendpack12);

            var sendpack13 = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(sendpack13);

            var sendpack16 = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(sendpack16);

            var sendpack18 = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(sendpack18);

            var sendpack21 = GetEqualizationParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(sendpack21);

            var sendpack23 = ReadSingleHibernateParameter(BMSInstance.Adr);
            manager.Transfer_Enqueue(sendpack23);

            var sendpack25 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(sendpack25);

            var sendpack26 = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(sendpack26);
        }
        #endregion

        #region 采集参数
        #region 获取唯一序列号
        /// <summary>
        /// Command 96 carries an empty body, so the packet holds only the address and command byte
        /// framed by GenCommand.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            var sendTask = new SendPack();
            var cmd = (byte)96;
            var command = GenCommand(new byte[] { }, adr, cmd);
            sendTask.command = command;
            sendTask.cmd = cmd;
            return sendTask;
        }
        #endregion

        #region 获取常规协议名称
        /// <summary>
        /// Builds a command 97 request for the names of num protocols starting at index start in
        /// either the CAN or the RS485 list. If the type is neither of those, or num is zero or
        /// less, the returned SendPack has no command or cmd set.
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int num)
        {
            var sendTask = new SendPack();
            var cmd = (byte)97;
            if (protocolType == ProtocolTypeEnum.CAN && num > 0)
            {
                // The body is three header bytes followed by one serial byte per requested
                // protocol.
                var config = new byte[3 + num];
                IList<ProtocolItem> list = new List<ProtocolItem>();
                // For example, start 2 and num 3 take the items at indexes 2, 3 and 4.
                list = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList();
                // Byte 0 selects the language: 0 for simplified Chinese and 1 for any other
                // language.
                config[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0 : 1);
                // Byte 1 marks the list type: 0 here for CAN, 1 in the RS485 branch.
                config[1] = 0;
                config[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    // Serials are copied in list order after the header. With English, start 2 and
                    // num 3, the body is [1, 0, 3, s2, s3, s4], where sN is the serial of item N.
                    config[i + 3] = list[i].ProtocolSerial;
                }
                var command = GenCommand(config, adr, cmd);
                sendTask.command = command;
                sendTask.cmd = cmd;
                // The raw body is also stored in PACKCOMMAND alongside the framed command.
                sendTask.PACKCOMMAND = config;

                return sendTask;

            }
            // Same layout as the CAN branch, but it reads from RS485ProtocolList and sets byte 1
            // to 1.
            if (protocolType == ProtocolTypeEnum._485 && num > 0)
            {
                var config = new byte[3 + num];
                IList<ProtocolItem> list = new List<ProtocolItem>();
                list = BMSInstance.RS485ProtocolList.Skip(start).Take(num).ToList();
                config[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0 : 1);
                config[1] = 1;
                config[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    config[i + 3] = list[i].ProtocolSerial;
                }
                var command = GenCommand(config, adr, cmd);
                sendTask.command = command;
                sendTask.cmd = cmd;
                sendTask.PACKCOMMAND = config;
                return sendTask;
            }
            return sendTask;
        }
        #endregion
        #endregion

        #region 获取IBMS厂家软件版本信息
        /// <summary>
        /// Command 198 also has an empty body. Unlike the serial request, this packet is flagged
        /// IsPolling.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            var sendTask = new SendPack();
            var cmd = (byte)198;
            var command = GenCommand(new byte[] { }, adr, cmd);
            sendTask.command = command;
            sendTask.cmd = cmd;
            sendTask.IsPolling = true;
            return sendTask;
        }
        #endregion
        #endregion
    }
}
