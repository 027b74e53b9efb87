/*
 * Builds serial command packets that read or write a battery management unit's protection
 * parameters, protocol lists, calibration values and one status flag. SetParamSetting and
 * GetParamSetting fetch the shared TaskManager from the MvvmLight SimpleIoc container and show a
 * "(0/15)" progress text on BMSInstance. They then queue fifteen packets, one per parameter group,
 * with Transfer_Enqueue. Every other method builds one SendPack: it picks a command byte, fills a
 * payload, frames it with GenCommand using the device address, and returns it without queuing it.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Windows;
using RalvaTix.Common.Enums;
using RalvaTix.Abstract;
using RalvaTix.Interface;

namespace RalvaTix.Protocals
{
	public partial class HS_PC_232_BP_YY_V11FFFF : RS232Protocal
	{
		#region Interface Implementation

		/// <summary>
		/// Writes every parameter group. Each Set* helper reads its values from BMSInstance, so
		/// those fields must hold the intended settings before this is called.
		/// </summary>
		public override void SetParamSetting()
		{
			// The packets go to the container's shared TaskManager in the order they are enqueued
			// here.
			Model.TaskManager DeviceManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>();
			// The "/15" matches the fifteen packets queued below; this call only sets the starting
			// count of zero.
			BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";
			SendPack packSingleOverChargeParameters = SetSingleOverChargeParameters(BMSInstance);
			DeviceManager.Transfer_Enqueue(packSingleOverChargeParameters);

			SendPack packSingleOverDisChargeParameters = SetSingleOverDisChargeParameters(BMSInstance);
			DeviceManager.Transfer_Enqueue(packSingleOverDisChargeParameters);

			SendPack packTotalOverChargeParameters = SetTotalOverChargeParameters(BMSInstance);
			DeviceManager.Transfer_Enqueue(packTotalOverChargeParameters);

			SendPack packTotalOverDisChargeParameters = SetTotalOverDisChargeParameters(BMSInstance);
			DeviceManager.Transfer_Enqueue(packTotalOverDisChargeParameters);

			SendPack packChargeOverCurrentParameters = SetChargeOverCurrentParameters(BMSInstance);
			DeviceManager.Transfer_Enqueue(packChargeOverCurrentParameters);

			SendPack packSetDisChargeOverCurrent1Parameters = SetDisChargeOverCurrent1Parameters(BMSInstance);
			DeviceManager.Transfer_Enqueue(packSetDisChargeOverCurrent1Parameters);

			SendPack packSetDisChargeOverCurrent2Parameters = SetDisChargeOverCurrent2Parameters(BMSInstance);
			DeviceManager.Transfer_Enqueue(packSetDisChargeOverCurrent2Parameters);

			SendPack packSetFullParametersAndBatteryAlarm = SetFullParametersAndBatteryAlarm(BMSInstance);
			DeviceManager.Transfer_Enqueue(packSetFullParametersAndBatteryAlarm);

			SendPack packSetBatteryHighTemperatureParameters = SetBatteryHighTemperatureParameters(BMSInstance);
			DeviceManager.Transfer_Enqueue(packSetBatteryHighTemperatureParameters);

			SendPack packSetBatteryLowTemperatureParameters = SetBatteryLowTemperatureParameters(BMSInstance);
			DeviceManager.Transfer_Enqueue(packSetBatteryLowTemperatureParameters);

			SendPack packSetShortCircuitDelayParameters = SetShortCircuitDelayParameters(BMSInstance);
			DeviceManager.Transfer_Enqueue(packSetShortCircuitDelayParameters);

			// Groups twelve to fifteen are equalization, the single-cell hibernate setting, MOSFET
			// high temperature and ambient temperature.
			SendPack packSetEqualizationParameters = SetEqualizationParameters(BMSInstance);
			DeviceManager.Transfer_Enqueue(packSetEqualizationParameters);

			SendPack packSetSingleHibernateParameter = SetSingleHibernateParameter(BMSInstance);
			DeviceManager.Transfer_Enqueue(packSetSingleHibernateParameter);
			SendPack packSetMOSFETHighTemperatureParameters = SetMOSFETHighTemperatureParameters(BMSInstance);
			DeviceManager.Transfer_Enqueue(packSetMOSFETHighTemperatureParameters);
			SendPack packSetAmbientTemperatureParameters = SetAmbientTemperatureParameters(BMSInstance);
			DeviceManager.Transfer_Enqueue(packSetAmbientTemperatureParameters);
		}


		/// <summary>
		/// Reads the same fifteen groups. Each read packet needs only the device address. Total
		/// over-discharge is queued before total over-charge here, the reverse of the write order.
		/// </summary>
		public override void GetParamSetting()
		{
			Model.TaskManager DeviceManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>();
			BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
			SendPack packSingleOverChargeParameters = ReadSingleOverChargeParameters(BMSInstance.Adr);
			DeviceManager.Transfer_Enqueue(packSingleOverChargeParameters);
			SendPack packSingleOverDisChargeParameters = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
			DeviceManager.Transfer_Enqueue(packSingleOverDisChargeParameters);
			SendPack packTotalOverDisChargeParameters = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
			DeviceManager.Transfer_Enqueue(packTotalOverDisChargeParameters);
			SendPack packTotalOverChargeParameters = ReadTotalOverChargeParameters(BMSInstance.Adr);
			DeviceManager.Transfer_Enqueue(packTotalOverChargeParameters);
			SendPack packChargeOverCurrentParameters = ReadChargeOverCurrentParameters(BMSInstance.Adr);
			DeviceManager.Transfer_Enqueue(packChargeOverCurrentParameters);
			SendPack packDisChargeOverCurrent1Parameters = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
			DeviceManager.Transfer_Enqueue(packDisChargeOverCurrent1Parameters);
			SendPack packDisChargeOverCurrent2Parameters = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
			DeviceManager.Transfer_Enqueue(packDisChargeOverCurrent2Parameters);
			SendPack packFullParametersAndBatteryAlarm = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
			DeviceManager.Transfer_Enqueue(packFullParametersAndBatteryAlarm);
			SendPack packBatteryHighTemperatureParameters = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
			DeviceManager.Transfer_Enqueue(packBatteryHighTemperatureParameters);
			SendPack packBatteryLowTemperatureParameters = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
			DeviceManager.Transfer_Enqueue(packBatteryLowTemperatureParameters);
			SendPack packShortCircuitDelayParameters = ReadShortCircuitDelayParameters(BMSInstance.Adr);
			DeviceManager.Transfer_Enqueue(packShortCircuitDelayParameters);
			// Equalization is read through GetEqualizationParameters, not a Read* helper.
			SendPack packSetEqualizationParameters = GetEqualizationParameters(BMSInstance.Adr);
			DeviceManager.Transfer_Enqueue(packSetEqualizationParameters);
			SendPack packSetSingleHibernateParameter = ReadSingleHibernateParameter(BMSInstance.Adr);
			DeviceManager.Transfer_Enqueue(packSetSingleHibernateParameter);
			SendPack packReadMOSFETHighTemperatureParameters = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
			DeviceManager.Transfer_Enqueue(packReadMOSFETHighTemperatureParameters);
			SendPack packReadAmbientTemperatureParameters = ReadAmbientTemperatureParameters(BMSInstance.Adr);
			DeviceManager.Transfer_Enqueue(packReadAmbientTemperatureParameters);
		}


		/// <summary>
		/// Command 0x60 with an empty payload, so the frame carries only the address and command.
		/// </summary>
		public override SendPack GetProtocolSerials(byte adr)
		{
			SendPack pack = new SendPack();
			byte cmd = 0x60;
			byte[] values = { };
			byte[] buff = GenCommand(values, adr, cmd);
			pack.command = buff;
			pack.cmd = cmd;
			return pack;
		}

		/// <summary>
		/// Payload layout is [language, bus, count, serial1..serialN]. Example: English, CAN, start
		/// 2, num 3 gives {1, 0, 3, s2, s3, s4}, six bytes, where sK is the ProtocolSerial of list
		/// item K.
		/// </summary>
		public override SendPack GetProtocolNames(Model.Setting.LanguageTypeEnum language, Model.Setting.ProtocolTypeEnum protocolType, byte adr, int start, int num)
		{
			SendPack pack = new SendPack();
			byte cmd = 0x61;
			// The CAN and RS485 branches differ only in the source list and the bus byte, 0 for
			// CAN and 1 for RS485.
			if (protocolType == Model.Setting.ProtocolTypeEnum.CAN && num > 0)
			{
				byte[] values = new byte[num + 3];
				List<Model.Setting.ProtocolItem> rpp = new List<Model.Setting.ProtocolItem>();
				// The loop below reads rpp[0..num-1], so start + num must not exceed the list
				// length. num must also stay at or below 255, because the count is stored in one
				// byte.
				rpp = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList();
				// 0 selects Chinese (ZH_CN); any other language is sent as 1.
				values[0] = (byte)(language == Model.Setting.LanguageTypeEnum.ZH_CN ? 0 : 1);
				values[1] = 0;
				values[2] = (byte)num;
				for (int i = 0; i < num; i++)
				{
					values[i + 3] = rpp[i].ProtocolSerial;
				}
				byte[] buff = GenCommand(values, adr, cmd);
				pack.command = buff;
				pack.cmd = cmd;
				// PACKCOMMAND keeps the raw payload next to the framed command.
				pack.PACKCOMMAND = values;
				return pack;
			}
			else if (protocolType == Model.Setting.ProtocolTypeEnum._485 && num > 0)
			{
				byte[] values = new byte[num + 3];
				List<Model.Setting.ProtocolItem> rpp = new List<Model.Setting.ProtocolItem>();
				rpp = BMSInstance.RS485ProtocolList.Skip(start).Take(num).ToList();
				values[0] = (byte)(language == Model.Setting.LanguageTypeEnum.ZH_CN ? 0 : 1);
				values[1] = 1;
				values[2] = (byte)num;
				for (int i = 0; i < num; i++)
				{
					values[i + 3] = rpp[i].ProtocolSerial;
				}
				byte[] buff = GenCommand(values, adr, cmd);
				pack.command = buff;
				pack.cmd = cmd;
				pack.PACKCOMMAND = values;
				return pack;
			}
			// Any other protocol type, or a num of zero or less, returns a SendPack with no
			// command, cmd or payload set.
			return pack;
		}

		/// <summary>
		/// Command 0x64 reads the status that SetSoldershtsStatus writes with 0x65.
		/// </summary>
		public override SendPack GetSoldershtsStatus(byte adr)
		{
			SendPack pack = new SendPack();
			byte cmd = 0x64;
			byte[] values = { };
			byte[] buff = GenCommand(values, adr, cmd);
			pack.command = buff;
			pack.cmd = cmd;
			return pack;
		}

		public override SendPack SetSoldershtsStatus(Model.BMS Instance)
		{
			SendPack pack = new SendPack();
			byte cmd = 0x65;
			byte[] values = new byte[1];
			// The payload is a single byte taken from the first entry of configuration group 8: 1
			// when BValue is true, else 0.
			values[0] = (byte)(Instance.SystemCfgs[8].Configs[0].BValue ? 1 : 0);
			byte[] buff = GenCommand(values, Instance.Adr, cmd);
			pack.command = buff;
			pack.cmd = cmd;
			return pack;
		}


		/// <summary>
		/// Command 0x62 reads the calibration values that SetCalibrationParameters writes with
		/// 0x63.
		/// </summary>
		public override SendPack GetCalibrationParameters(byte adr)
		{
			SendPack pack = new SendPack();
			byte cmd = 0x62;
			byte[] values = { };
			byte[] buff = GenCommand(values, adr, cmd);
			pack.command = buff;
			pack.cmd = cmd;
			return pack;
		}



		/// <summary>
		/// Packs the first five entries of configuration group 9 into seven bytes. Entries 0 and 3
		/// each take two bytes, high byte first; entries 1, 2 and 4 take one byte each.
		/// </summary>
		public override SendPack SetCalibrationParameters(Model.BMS Instance)
		{
			SendPack pack = new SendPack();
			byte cmd = 0x63;
			byte[] values = new byte[7];
			// The cast to int drops any fraction before splitting. Example: 1234 becomes 0x04 then
			// 0xD2, and the byte cast on the low half keeps only the lower eight bits.
			values[0] = (byte)((int)Instance.SystemCfgs[9].Configs[0].SetValue >> 8);
			values[1] = (byte)((int)Instance.SystemCfgs[9].Configs[0].SetValue);
			// Single-byte entries are cast straight to byte, so their values must fit in 0 to 255.
			values[2] = (byte)(Instance.SystemCfgs[9].Configs[1].SetValue);
			values[3] = (byte)(Instance.SystemCfgs[9].Configs[2].SetValue);
			values[4] = (byte)((int)Instance.SystemCfgs[9].Configs[3].SetValue >> 8);
			values[5] = (byte)((int)Instance.SystemCfgs[9].Configs[3].SetValue);
			values[6] = (byte)(Instance.SystemCfgs[9].Configs[4].SetValue);
			byte[] buff = GenCommand(values, Instance.Adr, cmd);
			pack.command = buff;
			pack.cmd = cmd;
			return pack;
		}

		public override SendPack GetPaceSoftwareVersionInformation(byte adr)
		{
            return null;
		}

        #endregion
    }
}
