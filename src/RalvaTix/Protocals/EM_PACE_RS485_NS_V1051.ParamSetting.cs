/*
 * Builds and queues the RS485 request packets that read and write this battery-management
 * protocol's parameter and system settings. SetParamSetting and GetParamSetting each build fifteen
 * packets from the shared BMSInstance and hand them, one by one, to the TaskManager taken from
 * SimpleIoc. Each method in the Get region passes a one-byte command code and an optional payload
 * through GenCommand. It then returns a SendPack holding both the framed bytes and the code.
 * Settings come from fixed SystemCfgs group and Configs indexes, so those positions must match the
 * configuration layout. Numbers are sent high byte first, and strings as NUL-padded ASCII.
 */
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RalvaTix.Protocals
{
    public partial class EM_PACE_RS485_NS_V1051 : RS485Protocal
    {
        #region Manage
        public override void SetParamSetting()
        {
            // Uses the TaskManager registered in the SimpleIoc default container, resolved again
            // on every call.
            var instance = SimpleIoc.Default.GetInstance<TaskManager>();
            // The status text is the localized "Writing" label with a 0 of 15 progress count, and
            // 15 matches the number of packets queued below.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/" + 15 + ")";
            // Each Set builder reads its values from BMSInstance, and its packet is queued as soon
            // as the builder returns, in the order listed.
            var va = SetSingleOverChargeParameters(BMSInstance); instance.Transfer_Enqueue(va);
            var vb = SetSingleOverDisChargeParameters(BMSInstance); instance.Transfer_Enqueue(vb);
            var vc = SetTotalOverChargeParameters(BMSInstance); instance.Transfer_Enqueue(vc);
            var vd = SetTotalOverDisChargeParameters(BMSInstance); instance.Transfer_Enqueue(vd);
            var ve = SetChargeOverCurrentParameters(BMSInstance); instance.Transfer_Enqueue(ve);
            var vf = SetDisChargeOverCurrent1Parameters(BMSInstance); instance.Transfer_Enqueue(vf);
            var vg = SetDisChargeOverCurrent2Parameters(BMSInstance); instance.Transfer_Enqueue(vg);
            var vh = SetFullParametersAndBatteryAlarm(BMSInstance); instance.Transfer_Enqueue(vh);
            var vi = SetBatteryHighTemperatureParameters(BMSInstance); instance.Transfer_Enqueue(vi);
            var vj = SetBatteryLowTemperatureParameters(BMSInstance); instance.Transfer_Enqueue(vj);
            var vk = SetShortCircuitDelayParameters(BMSInstance); instance.Transfer_Enqueue(vk);
            var vl = SetEqualizationParameters(BMSInstance); instance.Transfer_Enqueue(vl);
            var vm = SetSingleHibernateParameter(BMSInstance); instance.Transfer_Enqueue(vm);
            var vn = SetMOSFETHighTemperatureParameters(BMSInstance); instance.Transfer_Enqueue(vn);

            var vo = SetAmbientTemperatureParameters(BMSInstance); instance.Transfer_Enqueue(vo);

        }

        public override void GetParamSetting()
        {
            var instance = SimpleIoc.Default.GetInstance<TaskManager>();
            // This uses the same progress text pattern with the "Reading" label for the 15 read
            // packets that follow.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/" + 15 + ")";

            // The read builders take only the device address. The order differs from
            // SetParamSetting: total over-discharge is queued before total over-charge.
            var va = ReadSingleOverChargeParameters(BMSInstance.Adr); instance.Transfer_Enqueue(va);
            var vb = ReadSingleOverDisChargeParameters(BMSInstance.Adr); instance.Transfer_Enqueue(vb);
            var vc = ReadTotalOverDisChargeParameters(BMSInstance.Adr); instance.Transfer_Enqueue(vc);
            var vd = ReadTotalOverChargeParameters(BMSInstance.Adr); instance.Transfer_Enqueue(vd);
            var ve = ReadChargeOverCurrentParameters(BMSInstance.Adr); instance.Transfer_Enqueue(ve);
            var vf = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr); instance.Transfer_Enqueue(vf);
            var vg = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr); instance.Transfer_Enqueue(vg);
            var vh = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr); instance.Transfer_Enqueue(vh);
            var vi = ReadBatteryHighTemperatureParameters(BMSInstance.Adr); instance.Transfer_Enqueue(vi);
            var vj = ReadBatteryLowTemperatureParameters(BMSInstance.Adr); instance.Transfer_Enqueue(vj);
            var vk = ReadShortCircuitDelayParameters(BMSInstance.Adr); instance.Transfer_Enqueue(vk);
            var vl = GetEqualizationParameters(BMSInstance.Adr); instance.Transfer_Enqueue(vl);
            var vm = ReadSingleHibernateParameter(BMSInstance.Adr); instance.Transfer_Enqueue(vm);
            var vn = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr); instance.Transfer_Enqueue(vn);

            var vo = ReadAmbientTemperatureParameters(BMSInstance.Adr); instance.Transfer_Enqueue(vo);
        }

        #endregion

        #region Get
        public override SendPack GetProtocolSerials(byte adr)
        {
            // The serial query is command 0x00 with an empty payload, addressed to adr.
            SendPack Command = new SendPack();

            byte CMD = 0x00;
            byte[] order = GenCommand(new byte[] { }, adr, CMD);
            Command.command = order;
            Command.cmd = CMD;
            return Command;
        }
        /// <summary>
        /// Builds the same 0x00 empty-payload frame as GetProtocolSerials, and only adr goes into
        /// the packet.
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int end)
        {
            SendPack Command = new SendPack();

            byte CMD = 0x00;
            byte[] order = GenCommand(new byte[] { }, adr, CMD);
            Command.command = order;
            Command.cmd = CMD;
            return Command;
        }
        public override SendPack SetIPParameter(BMS Instance)
        {
            SendPack Command = new SendPack();
            byte CMD = 0x00;
            // The DHCP flag at SystemCfgs[8].Configs[0] picks the command code: 0xFA when set,
            // 0xF0 otherwise. GetIPParameter uses the matching 0xFB and 0xF1 pair.
            if (Instance.SystemCfgs[8].Configs[0].BValue)//DHCP
            {
                CMD = 0xFA;
            }
            else
            {
                CMD = 0xF0;
            }
            string name = Instance.SystemCfgs[8].Configs[1].SetStrValue;  //以太网服务器名称
            string domain = Instance.SystemCfgs[8].Configs[2].SetStrValue; //域名
            // Short strings are padded with NUL to fixed widths of 40 and 6. A string already at
            // or over its width is left as is, so the fields keep fixed offsets only when both
            // fit. For example, "srv" becomes "srv" followed by 37 NULs.
            if (name.Length < 40)
            {
                name = name.PadRight(40, '\0');
            }
            if (domain.Length < 6)
            {
                domain = domain.PadRight(6, '\0');
            }
            // Encoding.ASCII writes one byte per character and turns any non-ASCII character into
            // '?'.
            byte[] bDomian = Encoding.ASCII.GetBytes(domain); //服务器命名空间
            byte[] bName = Encoding.ASCII.GetBytes(name); //服务器名称

            // The payload is the name field followed by the domain field, which is 46 bytes when
            // both fit their widths.
            List<byte> fPack = new List<byte>();
            fPack.AddRange(bName);
            fPack.AddRange(bDomian);
            var order = GenCommand(fPack.ToArray(), Instance.Adr, CMD);
            Command.command = order;
            Command.cmd = CMD;
            return Command;
        }

        public override SendPack GetIPParameter(byte adr)
        {
            SendPack Command = new SendPack();
            byte CMD = 0x00;
            // The DHCP flag is read from the shared BMSInstance rather than derived from adr, so
            // the read command follows the locally configured mode.
            if (BMSInstance.SystemCfgs[8].Configs[0].BValue)//DHCP
            {
                CMD = (byte)0xFB;
            }
            else
            {
                CMD = (byte)0xF1;
            }
            var order = GenCommand(new byte[] { }, adr, CMD);
            Command.command = order;
            Command.cmd = CMD;
            return Command;
        }

        public override SendPack SetSendIntervalOfBoard(BMS Instance)
        {
            SendPack Command = new SendPack();

            byte CMD = 0xF6;

            // Three values from SystemCfgs[9] Configs 0 to 2 are each cast to int and sent as two
            // bytes, high byte first, so only the low 16 bits are kept. For example, 300 gives
            // 0x01, 0x2C.
            byte[] passdata = new byte[6];
            passdata[0] = (byte)(((int)Instance.SystemCfgs[9].Configs[0].SetValue >> 8) & 0xFF);
            passdata[1] = (byte)((int)Instance.SystemCfgs[9].Configs[0].SetValue & 0xFF);
            passdata[2] = (byte)(((int)Instance.SystemCfgs[9].Configs[1].SetValue >> 8) & 0xFF);
            passdata[3] = (byte)((int)Instance.SystemCfgs[9].Configs[1].SetValue & 0xFF);
            passdata[4] = (byte)(((int)Instance.SystemCfgs[9].Configs[2].SetValue >> 8) & 0xFF);
            passdata[5] = (byte)((int)Instance.SystemCfgs[9].Configs[2].SetValue & 0xFF);
            var order = GenCommand(passdata, Instance.Adr, CMD);
            Command.command = order;
            Command.cmd = CMD;
            return Command;
        }

        public override SendPack GetSendIntervalOfBoard(byte adr)
        {
            SendPack Command = new SendPack();

            // 0xF7 reads back the intervals that SetSendIntervalOfBoard writes with 0xF6.
            byte CMD = 0xF7;

            var order = GenCommand(new byte[] { }, adr, CMD);
            Command.command = order;
            Command.cmd = CMD;
            return Command;
        }

        public override SendPack GetSatelliteNumOfBoard(byte adr)
        {
            SendPack Command = new SendPack();
            // 0xF5 is sent with no payload.
            byte CMD = 0xF5;

            var order = GenCommand(new byte[] { }, adr, CMD);
            Command.command = order;
            Command.cmd = CMD;
            return Command;
        }

        public override SendPack SetMileage(BMS Instance)
        {
            SendPack Command = new SendPack();

            byte CMD = 0xF8;
            // A single value from SystemCfgs[11].Configs[0] is sent as two bytes, high byte first.
            // For example, 1000 gives 0x03, 0xE8.
            byte[] passdata = new byte[2];
            passdata[0] = (byte)(((int)Instance.SystemCfgs[11].Configs[0].SetValue >> 8) & 0xFF);
            passdata[1] = (byte)((int)Instance.SystemCfgs[11].Configs[0].SetValue & 0xFF);

            var order = GenCommand(passdata, Instance.Adr, CMD);
            Command.command = order;
            Command.cmd = CMD;
            return Command;
        }

        public override SendPack GetMileage(byte adr)
        {
            SendPack Command = new SendPack();

            // 0xF9 reads the value that SetMileage writes with 0xF8.
            byte CMD = 0xF9;
            var order = GenCommand(new byte[] { }, adr, CMD);
            Command.command = order;
            Command.cmd = CMD;
            return Command;
        }

        public override SendPack SetCloudKey(BMS Instance)
        {
            SendPack Command = new SendPack();
            // 0xFC is shared by the set and read requests, and the first payload byte tells them
            // apart: 0x02 here, 0x01 in GetCloudKey.
            byte CMD = 0xFC;
            List<byte> fPack = new List<byte>();
            //使能
            fPack.Add((byte)(0x02));

            string keya = Instance.SystemCfgs[12].Configs[0].SetStrValue;  //key1
            string keyb = Instance.SystemCfgs[12].Configs[1].SetStrValue;  //key2

            // key1 is NUL-padded to 10 characters and key2 to 32, giving a 43-byte payload after
            // the leading byte when both fit. A longer key is sent at its full length without
            // padding.
            if (keya.Length < 10)
            {
                keya = keya.PadRight(10, '\0');
            }
            if (keyb.Length < 32)
            {
                keyb = keyb.PadRight(32, '\0');
            }

            fPack.AddRange(Encoding.ASCII.GetBytes(keya));
            fPack.AddRange(Encoding.ASCII.GetBytes(keyb));

            var order = GenCommand(fPack.ToArray(), Instance.Adr, CMD);
            Command.command = order;
            Command.cmd = CMD;
            return Command;
        }

        public override SendPack GetCloudKey(byte adr)
        {
            SendPack Command = new SendPack();
            byte CMD = 0xFC;
            // The single sub-byte 0x01 selects the read form of the shared 0xFC command.
            var data = new byte[1];
            data[0] = 0x01;
            var order = GenCommand(data, adr, CMD);
            Command.command = order;
            Command.cmd = CMD;
            return Command;
        }
        #endregion

        #region CAN通讯
        public override SendPack GetCalibrateSmallCurrent(byte adr)
        {
            SendPack Command = new SendPack();
            // Command 0xFF carries the one sub-byte 0x04 as its whole payload.
            byte CMD = 0xFF;
            var data = new byte[1];
            data[0] = 0x04;
            var order = GenCommand(data, adr, CMD);
            Command.command = order;
            Command.cmd = CMD;
            return Command;
        }
        #endregion
        /// <summary>
        /// Returns null instead of a SendPack, so this protocol builds no frame for this request.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            return null;
        }

    }
}
