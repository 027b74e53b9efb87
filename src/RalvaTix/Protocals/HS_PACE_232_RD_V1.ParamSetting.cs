/*
 * Builds command frames for a battery management unit reached over RS-232 and hands them to the
 * shared task manager's transfer queue. SetParamSetting and GetParamSetting each take the
 * TaskManager from the IoC container. They reset the unit's ReadStatu progress text, then enqueue
 * sixteen write or sixteen read packs, one after another. Every builder puts its command byte and
 * payload through GenCommand with the unit address. It keeps the framed bytes in SendPack.command
 * and the bare command byte in SendPack.cmd, so replies can be matched later. Write payloads are
 * built from the values held in BMSInstance at the moment each builder runs.
 */
using System.Collections.Generic;
using System.Linq;
using RalvaTix.Common;
using RalvaTix.Common.Enums;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Windows;
using System.Timers;
using GalaSoft.MvvmLight.Ioc;
using System.Collections.Concurrent;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_RD_V1 : RS232Protocal
    {
        public override void SetParamSetting()
        {
            // SimpleIoc.GetInstance without a key returns the container's default instance, so
            // every call here feeds the same TaskManager queue.
            Model.TaskManager TaskM = (Model.TaskManager)SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));

            // The "(0/16)" counter matches the sixteen packs enqueued below and starts the
            // progress display at zero.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/16)";

            // Each Set builder reads its values from BMSInstance now, so edits made after this
            // method returns do not change packs already queued.
            SendPack Overpack = SetSingleOverChargeParameters(BMSInstance);
            TaskM.Transfer_Enqueue(Overpack);
            SendPack UnderPack = SetSingleOverDisChargeParameters(BMSInstance);
            TaskM.Transfer_Enqueue(UnderPack);
            SendPack TotalOverPack = SetTotalOverChargeParameters(BMSInstance);
            TaskM.Transfer_Enqueue(TotalOverPack);
            SendPack TotalUnderPack = SetTotalOverDisChargeParameters(BMSInstance);
            TaskM.Transfer_Enqueue(TotalUnderPack);
            SendPack overCurrentPack = SetChargeOverCurrentParameters(BMSInstance);
            TaskM.Transfer_Enqueue(overCurrentPack);
            SendPack disChargeOverCurrent1Pack = SetDisChargeOverCurrent1Parameters(BMSInstance);
            TaskM.Transfer_Enqueue(disChargeOverCurrent1Pack);
            SendPack disChargeOverCurrent2Pack = SetDisChargeOverCurrent2Parameters(BMSInstance);
            TaskM.Transfer_Enqueue(disChargeOverCurrent2Pack);
            SendPack fullPack = SetFullParametersAndBatteryAlarm(BMSInstance);
            TaskM.Transfer_Enqueue(fullPack);

            SendPack highTemperaturePack = SetBatteryHighTemperatureParameters(BMSInstance);
            TaskM.Transfer_Enqueue(highTemperaturePack);
            SendPack lowTemperaturePack = SetBatteryLowTemperatureParameters(BMSInstance);
            TaskM.Transfer_Enqueue(lowTemperaturePack);
            SendPack shortCircuitPack = SetShortCircuitDelayParameters(BMSInstance);
            TaskM.Transfer_Enqueue(shortCircuitPack);
            SendPack equalizationPack = SetEqualizationParameters(BMSInstance);
            TaskM.Transfer_Enqueue(equalizationPack);

            SendPack hibernatePack = SetSingleHibernateParameter(BMSInstance);
            TaskM.Transfer_Enqueue(hibernatePack);
            SendPack MOSFETPack = SetMOSFETHighTemperatureParameters(BMSInstance);
            TaskM.Transfer_Enqueue(MOSFETPack);
            SendPack AmbientPack = SetAmbientTemperatureParameters(BMSInstance);
            TaskM.Transfer_Enqueue(AmbientPack);

            // Mileage is the sixteenth and last write in the sequence.
            SendPack MileagePack = SetMileage(BMSInstance);
            TaskM.Transfer_Enqueue(MileagePack);

        }

        public override void GetParamSetting()
        {
            Model.TaskManager TaskM = (Model.TaskManager)SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
            // Same sixteen-step counter as the write path, but with the reading label.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/16)";
            SendPack overpack = ReadSingleOverChargeParameters(BMSInstance.Adr);
            TaskM.Transfer_Enqueue(overpack);
            SendPack underpack = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            TaskM.Transfer_Enqueue(underpack);
            // The read sequence asks for total over-discharge before total over-charge, the
            // reverse of the write order in SetParamSetting.
            SendPack Totalunderpack = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            TaskM.Transfer_Enqueue(Totalunderpack);
            SendPack Totaloverpack = ReadTotalOverChargeParameters(BMSInstance.Adr);
            TaskM.Transfer_Enqueue(Totaloverpack);
            SendPack overCurrent = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            TaskM.Transfer_Enqueue(overCurrent);
            SendPack disChargeOverCurrent1 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            TaskM.Transfer_Enqueue(disChargeOverCurrent1);
            SendPack disChargeOverCurrent2 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            TaskM.Transfer_Enqueue(disChargeOverCurrent2);
            SendPack fullPack = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            TaskM.Transfer_Enqueue(fullPack);

            SendPack highTemperature = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            TaskM.Transfer_Enqueue(highTemperature);
            SendPack lowTemperature = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            TaskM.Transfer_Enqueue(lowTemperature);
            SendPack shortCircuit = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            TaskM.Transfer_Enqueue(shortCircuit);
            SendPack equalization = GetEqualizationParameters(BMSInstance.Adr);
            TaskM.Transfer_Enqueue(equalization);

            SendPack hibernate = ReadSingleHibernateParameter(BMSInstance.Adr);
            TaskM.Transfer_Enqueue(hibernate);
            SendPack MOSFET = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            TaskM.Transfer_Enqueue(MOSFET);
            SendPack Ambient = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            TaskM.Transfer_Enqueue(Ambient);

            SendPack Mileage = GetMileage(BMSInstance.Adr);
            TaskM.Transfer_Enqueue(Mileage);
        }

        public override SendPack GetProtocolSerials(byte adr)
        {
            // Command 0x60 with an empty payload, so the frame carries only the address and
            // command around no data.
            SendPack Instance = new SendPack();
            byte command = 0x60;
            byte[] Datas = new byte[0];
            byte[] data = GenCommand(Datas, adr, command);

            Instance.command = data;
            Instance.cmd = command;

            return Instance;
        }

        /// <summary>
        /// Payload layout is language flag (0 for ZH_CN, 1 otherwise), bus marker (0 CAN, 1 RS485),
        /// count, then one ProtocolSerial per item. For example, English, CAN, start 2, num 3 gives
        /// {1, 0, 3, s2, s3, s4}, where sN is the serial of list item N.
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int num)
        {

            SendPack Instance = new SendPack();
            byte command = 0x61;
            if (protocolType == ProtocolTypeEnum.CAN && num > 0)
            {
                byte[] Datas = new byte[num + 3];
                List<ProtocolItem> BMSProtocol = new List<ProtocolItem>();
                // Skip/Take quietly returns fewer than num items near the end of the list, and
                // then BMSProtocol[i] in the loop throws ArgumentOutOfRangeException. Callers must
                // keep start + num within CANProtocolList.
                BMSProtocol = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList();
                Datas[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0 : 1);
                Datas[1] = 0;//CAN
                Datas[2] = (byte)num;//协议数量
                for (int i = 0; i < num; i++)
                {
                    Datas[i + 3] = BMSProtocol[i].ProtocolSerial;
                }
                byte[] data = GenCommand(Datas, adr, command);

                Instance.command = data;
                Instance.cmd = command;
                // PACKCOMMAND keeps the raw payload, without framing, alongside the framed bytes.
                Instance.PACKCOMMAND = Datas;

                return Instance;
            }
            if (protocolType == ProtocolTypeEnum._485 && num > 0)
            {
                byte[] Datas = new byte[num + 3];
                List<ProtocolItem> BMSProtocol = new List<ProtocolItem>();
                // The same bounds rule holds here for RS485ProtocolList.
                BMSProtocol = BMSInstance.RS485ProtocolList.Skip(start).Take(num).ToList();
                Datas[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0 : 1);
                Datas[1] = 1;//485
                Datas[2] = (byte)num;//协议数量
                for (int i = 0; i < num; i++)
                {
                    Datas[i + 3] = BMSProtocol[i].ProtocolSerial;
                }
                byte[] data = GenCommand(Datas, adr, command);

                Instance.command = data;
                Instance.cmd = command;
                Instance.PACKCOMMAND = Datas;

                return Instance;
            }

            // Any other protocol type, or num of zero or less, returns a SendPack with no command
            // bytes and no cmd set.
            return Instance;
        }

        /// <summary>
        /// The 0xF0 payload is seven bytes: an enable flag from BmsCfgs[4].IsEnable, then three
        /// values from Configs[0..2], each scaled by 10 and sent high byte first.
        /// </summary>
        public override SendPack SetMileage(Model.BMS Instance)
        {
            SendPack sendpack = new SendPack();
            byte command = 0xF0;
            byte[] Datas = new byte[7];
            Datas[0] = (byte)(Instance.BmsCfgs[4].IsEnable ? 0x01 : 0x00);
            // Each value goes through double.Parse, times 10, then a cast to int, which truncates.
            // So "12.5" becomes 125 = 0x007D, sent as 0x00, 0x7D, and "12.34" becomes 123. Text
            // that does not parse throws FormatException, and the parse uses the current culture's
            // decimal separator.
            Datas[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[4].Configs[0].NewValue) * 10) >> 8);
            Datas[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[4].Configs[0].NewValue) * 10));
            Datas[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[4].Configs[1].NewValue) * 10) >> 8);
            Datas[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[4].Configs[1].NewValue) * 10));
            Datas[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[4].Configs[2].NewValue) * 10) >> 8);
            Datas[6] = (byte)((int)(double.Parse(Instance.BmsCfgs[4].Configs[2].NewValue) * 10));
            byte[] data = GenCommand(Datas, Instance.Adr, command);
            sendpack.command = data;
            sendpack.cmd = command;

            return sendpack;
        }

        public override SendPack GetMileage(byte adr)
        {
            SendPack Instance = new SendPack();
            // Command 0xF1 is the read counterpart of SetMileage's 0xF0 and sends no payload.
            byte command = 0xF1;
            byte[] Datas = new byte[0];
            byte[] data = GenCommand(Datas, adr, command);

            Instance.command = data;
            Instance.cmd = command;

            return Instance;
        }

        #region 软件版本信息

        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            SendPack Instance = new SendPack();
            // Command 0xC6 sends an empty payload.
            byte command = 0xC6;
            byte[] Datas = new byte[0];
            byte[] data = GenCommand(Datas, adr, command);

            Instance.command = data;
            Instance.cmd = command;
            // Unlike the other builders in this file, this pack sets IsPolling.
            Instance.IsPolling = true;
            return Instance;
        }
        #endregion
    }
}
