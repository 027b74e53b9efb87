/*
 * Builds the outgoing request packets for this battery-management protocol. The parameter methods
 * resolve the shared TaskManager and queue fifteen write or fifteen read packets for BMSInstance,
 * one per parameter group, and set a localized progress text starting at 0/15. The smaller request
 * builders wrap a command byte and an optional payload with GenCommand and return a SendPack.
 * GenB35CMD builds a different frame around a 16-bit control word and seals it with the checksum
 * from CRC16_Calc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using RalvaTix.Interface;
using RalvaTix.Common;
using RalvaTix.Common.Enums;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using RalvaTix.Abstract;
using GalaSoft.MvvmLight.Ioc;
using log4net;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V29 : RS232Protocal
    {
        /// <summary>
        /// The frame is data.Length + 11 bytes: a fixed first byte, two zero bytes, the control
        /// word high byte first, a zero byte, the payload length high byte first, the payload, the
        /// CRC high byte first and a fixed last byte. For a 3-byte payload the result is 14 bytes,
        /// with the CRC at indexes 11 and 12 and the end byte at 13.
        /// </summary>
        private Byte[] GenB35CMD(Byte[] data, UInt16 control)
        {
            Byte[] result = new Byte[data.Length + 11];
            result[0] = 0x9A;
            result[1] = 0x00;
            result[2] = 0x00;
            result[3] = (Byte)(control >> 8);
            result[4] = (Byte)control;
            result[5] = 0x00;
            result[6] = (Byte)(data.Length >> 8);
            result[7] = (Byte)data.Length;
            Array.Copy(data, 0, result, 8, data.Length);
            // The checksum covers every byte written so far, the start byte and header included,
            // so it must be computed after the payload is copied and before the trailer is
            // written.
            UInt16 sum = CRC16_Calc(result, 8 + data.Length);
            result[data.Length + 8] = (Byte)(sum >> 8);
            result[data.Length + 9] = (Byte)sum;
            result[data.Length + 10] = 0x9D;
            return result;
        }

        /// <summary>
        /// Starts from 0xFFFF and folds in each byte one nibble at a time, low nibble first,
        /// through a 16-entry table. bytesCount must not exceed ptr.Length or indexing throws. A
        /// count of 0 returns 0xFFFF unchanged.
        /// </summary>
        public static UInt16 CRC16_Calc(Byte[] ptr, Int32 bytesCount)
        {
            UInt16 wCRC = 0xffff;
            UInt16[] table = new UInt16[] { 0x0000, 0xCC01, 0xD801, 0x1400, 0xF001, 0x3C00, 0x2800, 0xE401, 0xA001, 0x6C00, 0x7800, 0xB401, 0x5000, 0x9C01, 0x8801, 0x4400 };
            for (Int32 i = 0; i < bytesCount; i++)
            {
                Byte chChar = ptr[i];
                // Each step XORs the nibble with the low 4 bits of the running CRC to pick a table
                // entry. It then XORs that entry with the CRC shifted right by 4.
                wCRC = (UInt16)(table[(chChar ^ wCRC) & 15] ^ (wCRC >> 4));
                wCRC = (UInt16)(table[((chChar >> 4) ^ wCRC) & 15] ^ (wCRC >> 4));
            }
            return wCRC;
        }

        /// <summary>
        /// Fifteen write packets are built from the current BMSInstance settings and queued in this
        /// order. The "(0/15)" progress suffix matches that count.
        /// </summary>
        public override void SetParamSetting()
        {
            TaskManager param = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";

            SendPack spack = SetSingleOverChargeParameters(BMSInstance);
            param.Transfer_Enqueue(spack);
            SendPack spack1 = SetSingleOverDisChargeParameters(BMSInstance);
            param.Transfer_Enqueue(spack1);
            SendPack spack2 = SetTotalOverChargeParameters(BMSInstance);
            param.Transfer_Enqueue(spack2);
            SendPack spack3 = SetTotalOverDisChargeParameters(BMSInstance);
            param.Transfer_Enqueue(spack3);
            SendPack spack9 = SetChargeOverCurrentParameters(BMSInstance);
            param.Transfer_Enqueue(spack9);
            SendPack spack10 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            param.Transfer_Enqueue(spack10);
            SendPack spack12 = SetDisChargeOverCurrent2Parameters(BMSInstance);
            param.Transfer_Enqueue(spack12);
            SendPack spack14 = SetFullParametersAndBatteryAlarm(BMSInstance);
            param.Transfer_Enqueue(spack14);
            SendPack spack15 = SetBatteryHighTemperatureParameters(BMSInstance);
            param.Transfer_Enqueue(spack15);
            SendPack spack18 = SetBatteryLowTemperatureParameters(BMSInstance);
            param.Transfer_Enqueue(spack18);
            SendPack spack22 = SetShortCircuitDelayParameters(BMSInstance);
            param.Transfer_Enqueue(spack22);
            SendPack spack25 = SetEqualizationParameters(BMSInstance);
            param.Transfer_Enqueue(spack25);
            SendPack spack79 = SetSingleHibernateParameter(BMSInstance);
            param.Transfer_Enqueue(spack79);
            SendPack spack38 = SetMOSFETHighTemperatureParameters(BMSInstance);
            param.Transfer_Enqueue(spack38);
            SendPack spack40 = SetAmbientTemperatureParameters(BMSInstance);
            param.Transfer_Enqueue(spack40);
        }

        /// <summary>
        /// The same fifteen groups are queued as read requests addressed by BMSInstance.Adr. Unlike
        /// the write sequence, total over-discharge is queued before total over-charge.
        /// </summary>
        public override void GetParamSetting()
        {
            TaskManager param = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            SendPack spack = ReadSingleOverChargeParameters(BMSInstance.Adr);
            param.Transfer_Enqueue(spack);
            SendPack spack1 = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            param.Transfer_Enqueue(spack1);
            SendPack spack3 = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            param.Transfer_Enqueue(spack3);
            SendPack spack2 = ReadTotalOverChargeParameters(BMSInstance.Adr);
            param.Transfer_Enqueue(spack2);
            SendPack spack9 = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            param.Transfer_Enqueue(spack9);
            SendPack spack10 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            param.Transfer_Enqueue(spack10);
            SendPack spack12 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            param.Transfer_Enqueue(spack12);
            SendPack spack14 = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            param.Transfer_Enqueue(spack14);
            SendPack spack15 = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            param.Transfer_Enqueue(spack15);
            SendPack spack18 = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            param.Transfer_Enqueue(spack18);
            SendPack spack22 = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            param.Transfer_Enqueue(spack22);
            SendPack spack25 = GetEqualizationParameters(BMSInstance.Adr);
            param.Transfer_Enqueue(spack25);
            SendPack spack76 = ReadSingleHibernateParameter(BMSInstance.Adr);
            param.Transfer_Enqueue(spack76);
            SendPack spack38 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            param.Transfer_Enqueue(spack38);
            SendPack spack40 = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            param.Transfer_Enqueue(spack40);
        }

        /// <summary>
        /// Command 0x60 with an empty payload.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack spack = new SendPack();
            byte cmd = 0x60;
            byte[] packcmd = new byte[0];
            byte[] command = GenCommand(packcmd, adr, cmd);
            spack.command = command;
            spack.cmd = cmd;
            return spack;
        }

        /// <summary>
        /// The payload is a language byte (0 for ZH_CN, 1 otherwise), a bus byte (0 for CAN, 1 for
        /// 485), the count, then one serial per entry. For example, start 4 and num 2 gives [lang,
        /// bus, 2, serial of item 4, serial of item 5].
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int num)
        {
            SendPack spack = new SendPack();
            byte cmd = 0x61;
            // The list must hold at least start + num items, or items[j] throws once the Take runs
            // short.
            if (protocolType == ProtocolTypeEnum.CAN && num > 0)
            {
                byte[] packcmd = new byte[num + 3];
                List<ProtocolItem> items = new List<ProtocolItem>();
                items = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList();
                packcmd[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0 : 1);
                packcmd[1] = 0x00;
                packcmd[2] = (byte)num;
                for (int j = 0; j < num; j++)
                {
                    packcmd[j + 3] = items[j].ProtocolSerial;
                }
                byte[] command = GenCommand(packcmd, adr, cmd);
                spack.command = command;
                spack.cmd = cmd;
                spack.PACKCOMMAND = packcmd;
               return spack;
            }
            else if (protocolType == ProtocolTypeEnum._485 && num > 0)
            {
                byte[] packcmd = new byte[num + 3];
                List<ProtocolItem> items = new List<ProtocolItem>();
                items = BMSInstance.RS485ProtocolList.Skip(start).Take(num).ToList();
                packcmd[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0 : 1);
                packcmd[1] = 0x01;
                packcmd[2] = (byte)num;
                for (int j = 0; j < num; j++)
                {
                    packcmd[j + 3] = items[j].ProtocolSerial;
                }
                byte[] command = GenCommand(packcmd, adr, cmd);
                spack.command = command;
                spack.cmd = cmd;
                spack.PACKCOMMAND = packcmd;
                return spack;
            }          
            // For any other protocol type, or when num is zero or less, the returned SendPack has
            // neither command nor cmd set.
            return spack;
        }

        /// <summary>
        /// Command 0x64 with an empty payload.
        /// </summary>
        public override SendPack GetSpecialPara(byte adr)
        {
            SendPack spack = new SendPack();
            byte cmd = 0x64;
            byte[] packcmd = new byte[0];
            byte[] command = GenCommand(packcmd, adr, cmd);
            spack.command = command;
            spack.cmd = cmd;
            return spack;
        }

        /// <summary>
        /// Sends the key text stored at SystemCfgs[9].Configs[0]. The payload is always 14 bytes: a
        /// constant leading byte, then at most 13 ASCII bytes.
        /// </summary>
        public override SendPack SetCloudKey(BMS Instance)
        {
            SendPack spack = new SendPack();
            byte cmd = 0x65;
            string cloudkeystr = Instance.SystemCfgs[9].Configs[0].SetStrValue;
            // Truncating to 13 characters keeps the copy within the 13 bytes after the leading
            // byte.
            if (cloudkeystr.Length > 13)
                cloudkeystr = cloudkeystr.Substring(0, 13);
            byte[] packcmd = new byte[14];
            packcmd[0] = 0x0D;
            // Encoding.ASCII turns any non-ASCII character into '?', one byte per character. A key
            // "ABC" therefore yields 0x0D, 'A', 'B', 'C' followed by ten zero bytes.
            byte[] cloudkey = Encoding.ASCII.GetBytes(cloudkeystr);
            Array.Copy(cloudkey, 0, packcmd, 1, cloudkey.Length);
            byte[] command = GenCommand(packcmd, Instance.Adr, cmd);
            spack.command = command;
            spack.cmd = cmd;
            return spack;
        }
        /// <summary>
        /// Command 0x66 with an empty payload.
        /// </summary>
        public override SendPack GetCloudKey(byte adr)
        {
            SendPack spack = new SendPack();
            byte cmd = 0x66;
            byte[] packcmd = new byte[0];
            byte[] command = GenCommand(packcmd, adr, cmd);
            spack.command = command;
            spack.cmd = cmd;
            return spack;
        }

        /// <summary>
        /// Command 0xC6 with an empty payload.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            SendPack spack = new SendPack();
            byte cmd = 0xC6;
            byte[] packcmd = new byte[0];
            byte[] command = GenCommand(packcmd, adr, cmd);
            spack.command = command;
            spack.cmd = cmd;
         
            // This is the only builder in this part of the class that marks its packet as polling.
            spack.IsPolling = true;
            return spack;
        }

        /// <summary>
        /// Command 0x80 with an empty payload.
        /// </summary>
        public override SendPack GetMCUInfo(byte adr)
        {
            SendPack spack = new SendPack();
            byte cmd = 0x80;
            byte[] packcmd = new byte[0];
            byte[] command = GenCommand(packcmd, adr, cmd);
            spack.command = command;
            spack.cmd = cmd;
            return spack;
        }
    }
}
