/*
 * Turns received CAN frames from a battery pack into values on the shared BMS model, and sends
 * charge and discharge MOS commands back. AnalyseData takes the command from bits 16–23 of the ID
 * and keeps only frames from the selected address. It then decodes by command: 0x44 sizes the cell
 * collection and sets voltage, current and cycles; 0x42 and 0x47 fill cell voltages and balancing
 * flags; 0x43 fills temperatures; 0x45 turns status bytes into text through GetProtectStr,
 * GetFaultStr and GetAlarmStr; 0x46 sets capacity and may log a row. Values land at
 * MonitoringData[SelectPack - 1], and collection updates go to the UI thread.
 */
using System;
using System.Collections;
using System.Linq;
using RalvaTix.Abstract;
using RalvaTix.Common.Enums;
using System.Timers;
using RalvaTix.Model.Monitoring;
using System.Collections.ObjectModel;
using RalvaTix.Common;
using RalvaTix.Model.Setting;
using RalvaTix.Model;
using RalvaTix.Interface;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using GalaSoft.MvvmLight.Ioc;
namespace RalvaTix.Protocals.CANProtocal
{
    /// <summary>
    /// CAN 协议解析
    /// </summary>
    public class PACE_CAN_TY : CANProtocol
    {
        /// <summary>
        /// 电池包类实例
        /// </summary>
        BMS BMSInstance;
        /// <summary>
        /// Pack number of the most recently logged parallel-monitoring row. While polling it is
        /// compared with SelectPack, so the same pack is not logged twice in a row. It starts at 0.
        /// </summary>
        int pack ;

        #region 单体数据
        // 单体电压
        public ObservableCollection<SingleBatteryVoltage> voltages = new ObservableCollection<SingleBatteryVoltage>();
        /// <summary>
        /// 温度数据
        /// </summary>
        public ObservableCollection<Model.Monitoring.TemperatureInfo> temps = new ObservableCollection<Model.Monitoring.TemperatureInfo>() {
            new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")+"1",0),
            new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")+"2",0),
            new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")+"3",0),
            new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")+"4",0),
            new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"),0),
           new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"),0)
        };

     
        #endregion
        /// <summary>
        /// Keeps the BMS instance that every parsed value is written into; the three base-class
        /// numbers are fixed for this protocol. voltages starts empty and is sized by the first
        /// 0x44 frame. temps starts with six entries, four numbered cell sensors followed by the
        /// MOS and environment labels from the resource strings, so slot order matches the
        /// temperature frame's sequence numbers.
        /// </summary>
        public PACE_CAN_TY(BMS bms)
        {
            // All handlers index MonitoringData, ProtectionState and the other per-pack arrays
            // with BMSInstance.SelectPack - 1, so SelectPack is taken as 1-based here.
            this.BMSInstance = bms;
            ProtocolSerial = 3;
            ProtocolVersion = 16;
            CustomSerial = 0;
        }

        public override void AnalyseData(RecivePack rPack)
        {
            throw new NotImplementedException();
        }
        #region 状态解尾
        /// <summary>
        /// 保护状态描述
        /// </summary>
        /// <param name="status1"></param>
        /// <param name="status2"></param>
        /// <param name="status3"></param>
        /// <returns></returns>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            // Builds a comma-separated list of localized labels, one per set bit, in the fixed
            // order of the checks below; each label is appended with a trailing comma that the
            // cleanup step removes. Example: status1 = 0x81 and status2 = 0x00 give the
            // ChargerHighVoltage text, a comma, then the CellOVP text.
            string Str = "";
            if ((status1 & 0x80) == 0x80)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage")},";
            }
            // Bit 0x40 of status1 has two readings: when status3 is given and has bit 0x10 set it
            // is shown as ChargerInversed, otherwise as SCP. The 0x45 handler passes null for
            // status3, so from that path this bit reads as SCP.
            if ((status1 & 0x40) == 0x40)
            {
                if (status3 != null && (status3 & 0x10) == 0x10)
                {
                    Str += $"{ResourceManager.Current.GetStringResourceByKey("ChargerInversed")},";
                }
                else
                {
                    Str += $"{ResourceManager.Current.GetStringResourceByKey("SCP")},";
                }
            }
            if ((status1 & 0x20) == 0x20)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("DSGOCP")},";
            }
            if ((status1 & 0x10) == 0x10)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("CHGOCP")},";
            }
            if ((status1 & 0x8) == 0x8)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("PackUVP")},";
            }
            if ((status1 & 0x4) == 0x4)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("PackOVP")},";
            }
            if ((status1 & 0x2) == 0x2)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("CellUVP")},";
            }
            if ((status1 & 0x1) == 0x1)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("CellOVP")},";
            }
            // Only bits 0x01–0x40 of status2 are decoded here; bit 0x80 of the same byte is read
            // by the 0x45 handler as the fully-charged flag instead.
            if ((status2 & 0x40) == 0x40)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("ENVUTP")},";
            }
            if ((status2 & 0x20) == 0x20)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("ENVOTP")},";
            }
            if ((status2 & 0x10) == 0x10)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("MOSOTP")},";
            }
            if ((status2 & 0x8) == 0x8)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("DSGUTP")},";
            }
            if ((status2 & 0x4) == 0x4)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("CHGUTP")},";
            }
            if ((status2 & 0x2) == 0x2)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("DSGOTP")},";
            }
            if ((status2 & 0x1) == 0x1)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("CHGOTP")},";
            }
            // Every label ends in a comma, so TrimEnd drops the final one; Replace collapses a
            // doubled comma, such as one left when a resource lookup returns empty text.
            if (!string.IsNullOrEmpty(Str))
            {
                Str = Str.Replace(",,", ",").TrimEnd(',');
            }
            // With no bit set the result is the localized None text rather than an empty string,
            // so the stored states and the logged rows hold that text when nothing is active.
            if (Str == string.Empty)
            {
                Str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return Str;
        }

        /// <summary>
        /// Decodes the fault byte the same way GetProtectStr does. Bits 0x40, 0x20, 0x10, 0x04,
        /// 0x02 and 0x01 each add one label, bits 0x80 and 0x08 add nothing, and a clear byte
        /// yields the None text. Example: 0x03 gives the DSGMOSFault text, a comma, then the
        /// CHGMOSFault text, because 0x02 is checked before 0x01.
        /// </summary>
        public string GetFaultStr(byte status5)
        {
            string Str = "";
            if ((status5 & 0x40) == 0x40)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("CCBFault")},";
            }
            if ((status5 & 0x20) == 0x20)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("SamplingFault")},";
            }
            if ((status5 & 0x10) == 0x10)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("CellFault")},";
            }
            if ((status5 & 0x4) == 0x4)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("NTCFault")},";
            }
            if ((status5 & 0x2) == 0x2)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("DSGMOSFault")},";
            }
            if ((status5 & 0x1) == 0x1)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("CHGMOSFault")},";
            }
            if (!string.IsNullOrEmpty(Str))
            {
                Str = Str.Replace(",,", ",").TrimEnd(',');
            }
            if (Str == string.Empty)
            {
                Str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return Str;
        }
        
        /// <summary>
        /// Decodes the two alarm bytes into labels in check order. status8 bits 0x01–0x20 cover
        /// current and voltage alarms, and all eight bits of status9 cover SOC and temperature
        /// alarms; bits 0x40 and 0x80 of status8 are not read. Example: status8 = 0x02 and status9
        /// = 0x80 give the CellUV text, a comma, then the SOCLOW text, since status8 is checked
        /// first.
        /// </summary>
        public string GetAlarmStr(byte status8, byte status9)
        {
            string Str = "";
            if ((status8 & 0x20) == 0x20)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("DSGOC")},";
            }
            if ((status8 & 0x10) == 0x10)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("CHGOC")},";
            }
            if ((status8 & 0x8) == 0x8)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("PackUV")},";
            }
            if ((status8 & 0x4) == 0x4)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("PackOV")},";
            }
            if ((status8 & 0x2) == 0x2)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("CellUV")},";
            }
            if ((status8 & 0x1) == 0x1)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("CellOV")},";
            }
            if ((status9 & 0x80) == 0x80)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("SOCLOW")},";
            }
            if ((status9 & 0x40) == 0x40)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("MOSOT")},";
            }
            if ((status9 & 0x20) == 0x20)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("ENVUT")},";
            }
            if ((status9 & 0x10) == 0x10)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("ENVOT")},";
            }
            if ((status9 & 0x8) == 0x8)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("DSGUT")},";
            }
            if ((status9 & 0x4) == 0x4)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("CHGUT")},";
            }
            if ((status9 & 0x2) == 0x2)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("DSGOT")},";
            }
            if ((status9 & 0x1) == 0x1)
            {
                Str += $"{ResourceManager.Current.GetStringResourceByKey("CHGOT")},";
            }
            if (!string.IsNullOrEmpty(Str))
            {
                Str = Str.Replace(",,", ",").TrimEnd(',');
            }
            if (Str == string.Empty)
            {
                Str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return Str;
        }
        #endregion


        /// <summary>
        /// Entry point for each received frame. The ID is split into a command byte and a source
        /// address, and the payload is decoded by command. Each command that completes sets
        /// TaskManager.communication to 0 and Analysed to true. Any exception while decoding is
        /// swallowed by the catch, so a malformed frame is dropped after an optional log line and
        /// the next frame is handled normally.
        /// </summary>
        public override void AnalyseData(CAN_OBJ rPack)
        {
            try
            {
                // The command sits in bits 16–23 of the ID and the source in the low byte.
                // Example: ID 0x18420012 shifted right by 16 is 0x1842, and masking with 0xFF
                // gives command 0x42; the low byte 0x12 minus 0x11 gives 1, so the frame is kept
                // only when BMSInstance.Adr is 1.
                byte command = (byte)(rPack.ID >> 16 & 0xFF);
                /// 仅当 电池包地址号 与当前选中地址匹配时才处理该数据
                if ((int)(rPack.ID & 0xFF) - 0x11 != BMSInstance.Adr) return;
                // This runs after the address test, so a frame for another pack is dropped before
                // its payload is looked at, and a null payload returns before any state changes.
                if (rPack.data == null) return;

                switch (command)
                {
                    #region 单体信息
                    // Cell voltage frame: two bytes of group number, then three 16-bit big-endian
                    // voltages, with group g carrying cells 3g+1 to 3g+3. Nothing is written until
                    // a 0x44 frame has filled voltages, because cell numbers are matched against
                    // that collection.
                    case 0x42:
                        int i = 0;
                        // The byte cast keeps only the low eight bits of the two-byte word.
                        // Example: data[0] = 0x00 and data[1] = 0x02 give group 2, so the three
                        // voltages go to cells 7, 8 and 9.
                        byte tempSerial = (byte)((rPack.data[i++] << 8) + (rPack.data[i++]));
                        if (voltages.Count > 0)
                        {
                            for (int j = 1; j <= 3; j++)
                            {
                                // Voltages are unsigned big-endian words kept as raw numbers; data
                                // bytes 2–3, 4–5 and 6–7 feed j = 1, 2 and 3. Example: 0x0C, 0xE4
                                // gives 3300.
                                int volValue = ((rPack.data[i++] << 8) + (rPack.data[i++]));
                                int serialNum = tempSerial * 3 + j;
                                // Cells are matched by Serial rather than by position, so a cell
                                // number outside 1..Count, from a group past the end, updates
                                // nothing.
                                foreach (var item in voltages)
                                {
                                    if (item.Serial == serialNum)
                                    {
                                        item.Voltage = volValue;
                                    }
                                }

                                // Queued to the UI thread once per cell, so three times per frame.
                                // The lambda reads voltages when it runs and sees every cell
                                // updated by then; the Count check above keeps Max and Min away
                                // from an empty array.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // The collection reaches the view model here, on the UI
                                    // thread, so a collection rebuilt by a 0x44 frame is handed
                                    // over by the next cell frame.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries = voltages;

                                    
                                    double[] voltageValues = new double[voltages.Count];
                                    for(int ki = 0;ki<voltages.Count;ki++)
                                    {
                                        voltageValues[ki] = voltages[ki].Voltage;
                                    }

                                    // Max, min and spread are recomputed from every cell, not only
                                    // the three in this frame. Example: cells at 3300, 3285 and
                                    // 3310 give 3310, 3285 and a difference of 25.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = voltageValues.Max();
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = voltageValues.Min();
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                });
                            }
                        }

                        // Runs even when voltages is empty, so after any cell frame
                        // CurrentMonitoringData points at the selected pack's entry.
                        BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];

                        // These two TaskManager properties are set this way by each command that
                        // completes; 0x47 frames do not set them, and 0x43 frames set them only on
                        // the last temperature slot.
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        break;
                    #endregion
                    #region 温度信息
                    // Temperature frame: a two-byte group number, then up to three signed 16-bit
                    // readings. Group g fills temps slots 3g+1 to 3g+3, so group 0 carries the
                    // first three cell sensors and group 1 carries the fourth sensor, MOS and
                    // environment.
                    case 0x43:
                        int index = 0;
                        // count is the number of temps slots; the frame that reaches slot 6 is the
                        // one that completes the temperature set.
                        int count = 6;
                        byte serial = (byte)((rPack.data[index++] << 8) + (rPack.data[index++]));
                        for (int i1 = 1; i1 <= 3; i1++)
                        {
                            int serial1 = serial * 3 + i1;
                            int tempValue = ((rPack.data[index++] << 8) + (rPack.data[index++]));
                            // The word is read as signed, offset by 2730, scaled by 0.1 and
                            // rounded to one decimal. Example: 0x0BB8 = 3000 gives (3000 - 2730) ×
                            // 0.1 = 27.0, and 0x0A00 = 2560 gives -17.0.
                            double temp = Math.Round(((((short)tempValue) - 2730) * 0.1), 1);
                            // The test compares the unsigned word with 0x8000, so that raw value
                            // is stored as 0 instead of the large negative result of the signed
                            // conversion.
                            double valid = tempValue == 0x8000 ? 0 : temp;

                            // Slots are 1-based in the frame and 0-based in temps, hence the - 1.
                            // temps has six slots, so groups 0 and 1 land in range; a higher group
                            // raises an index exception that the outer catch absorbs, dropping the
                            // rest of that frame.
                            temps[serial1 - 1].Temperature = valid;
                            // Queued once per reading; each run reassigns the same temps
                            // collection to the pack entry and refreshes CurrentMonitoringData on
                            // the UI thread.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures = temps;
                                BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                            });
                            // Stops when the payload runs out. With DataLen 8 the test first
                            // passes after the third reading (index 8); with DataLen 6 it passes
                            // after the second. The TaskManager flags are set only when the slot
                            // reached is 6 or more, so a group-0 frame alone does not set them.
                            if (index >= rPack.DataLen)
                            {
                                if (serial1 < count)
                                {
                                    break;
                                }
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                                break;
                            }
                        }
                        break;
                    #endregion
                    #region 总压信息
                    // Summary frame: a two-byte cell count, then total voltage, signed current and
                    // cycle count, each a big-endian 16-bit word. Payloads shorter than eight
                    // bytes are ignored because all eight bytes are read. Cell and balancing
                    // frames only take effect once this frame has sized voltages.
                    case 0x44:/// 解析单体数、总压、电流及循环次数

                        if (rPack.DataLen < 8)
                        {
                            break;
                        }
                        int a = 0;
                        // As with the group number, the byte cast keeps the low byte of the word.
                        // Example: bytes 0x00, 0x10 give 16, so voltages is rebuilt as cells 1..16
                        // at 0 unless it already has 16 entries.
                        byte sn = (byte)((rPack.data[a++] << 8) + (rPack.data[a++]));
                        // When the reported count differs from the collection, a new collection
                        // of cells 1..sn replaces it. The view's collection is not changed off the
                        // UI thread; the next 0x42 frame hands the new one to the view there.
                        if (sn != voltages.Count)/// 当返回的单体数与集合数量不同时填充单体集合
                        {
                            // Rebuilding only when the count changes keeps the existing entries,
                            // with their voltages and balance flags, from frame to frame; a
                            // rebuild sets every cell back to 0 until new 0x42 frames arrive.
                            voltages = new ObservableCollection<SingleBatteryVoltage>();
                            for (int i9 = 0; i9 < sn; i9++)
                            {
                                voltages.Add(new SingleBatteryVoltage(i9 + 1, 0, PACKData.AlarmEnum.Nomal, false));
                            }
                        }
                        /// 显示总压信息
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = Math.Round(((rPack.data[a++] << 8) + (rPack.data[a++])) / 100.0, 3);
                        // Total voltage, just above, is hundredths rounded to three places: 0x14,
                        // 0xC8 = 5320 gives 53.2. Current is a signed 16-bit value in hundredths:
                        // 0xFF, 0x38 is -200, giving -2.0. The sign later drives the
                        // current-direction flags in the 0x45 handler.
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = ((short)((rPack.data[a++] << 8) + (rPack.data[a++]))) / 100.0;
                        // Cycles is unsigned, so bytes 0xFF, 0xFF give 65535.
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = ((rPack.data[a++] << 8) + (rPack.data[a++]));
                        // The index is rewound to the total-voltage word, so CurrentMonitoringData
                        // reads the same bytes 2..7 as the values above.
                        a = 2;
                        // Written field by field, so the values land in whatever object
                        // CurrentMonitoringData refers to, even when it is not the selected pack's
                        // entry.
                        BMSInstance.CurrentMonitoringData.AllVoltage = Math.Round(((rPack.data[a++] << 8) + (rPack.data[a++])) / 100.0, 3);
                        BMSInstance.CurrentMonitoringData.SelectCurrent = ((short)((rPack.data[a++] << 8) + (rPack.data[a++]))) / 100.0;
                        BMSInstance.CurrentMonitoringData.Cycles = ((rPack.data[a++] << 8) + (rPack.data[a++]));
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        break;
                    #endregion
                    #region 告警信息
                    // Status frame of eight status bytes; shorter payloads are ignored. Bytes 0,
                    // 1, 4, 6 and 7 feed the three description strings, and bits of bytes 1 and 2
                    // drive the pack state flags.
                    case 0x45:
                        if (rPack.DataLen >= 8)
                        {
                            byte status1 = rPack.data[0];
                            byte status2 = rPack.data[1];
                            byte status3 = rPack.data[2];
                            byte status4 = rPack.data[3];
                            byte status5 = rPack.data[4];
                            byte status6 = rPack.data[5];
                            byte status8 = rPack.data[6];
                            byte status9 = rPack.data[7];
                            // Bit 0x80 of byte 1 is the fully-charged flag; GetProtectStr decodes
                            // only the lower seven bits of the same byte.
                            BMSInstance.PackStates.FullyCharge = (status2 & 0x80) == 0x80;
                            // Byte 2 is a flag byte: 0x02 charge MOS, 0x04 discharge MOS, 0x80
                            // heater, 0x20 ACin and 0x01 Limit.
                            BMSInstance.PackStates.UpdateChargeMOSState((status3 & 0x02) == 0x02);
                            BMSInstance.PackStates.UpdateDisChargeMOSState((status3 & 0x04) == 0x04);
                            BMSInstance.PackStates.UpdateHeaterEnable((status3 & 0x80) == 0x80);
                            BMSInstance.PackStates.ACin = (status3 & 0x20) == 0x20;
                            BMSInstance.PackStates.Limit = (status3 & 0x01) == 0x01;
                            // Charge and discharge direction come from the sign of the current
                            // stored by the latest 0x44 frame, not from this payload; a current of
                            // exactly 0 clears both flags.
                            BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
                            BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;


                            // Passing null for status3 makes GetProtectStr report bit 0x40 of byte
                            // 0 as SCP. Results are stored per pack at SelectPack - 1 and then
                            // copied into the Current properties below.
                            BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(status1, status2, null);
                            BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(status5);
                            BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(status8, status9);

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;


                            // Copied after the per-pack arrays are filled, so the Current
                            // properties show the same strings that a later 0x46 frame puts into a
                            // logged row.
                            BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                        }
                        break;
                    #endregion
                    #region 剩余容量
                    // Capacity frame: bytes 2–3 and 4–5 are remaining and full capacity scaled by
                    // 10, byte 6 is SOC and byte 7 is SOH. Example: 0x00, 0x64 gives a remaining
                    // capacity of 1000. A payload shorter than eight bytes throws, and the catch
                    // drops the frame.
                    case 0x46:
                        short stardCycle = (short)((rPack.data[0] << 8) + (rPack.data[1]));
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = ((rPack.data[2] << 8) + (rPack.data[3])) * 10;
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = ((rPack.data[4] << 8) + (rPack.data[5])) * 10;
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = rPack.data[6];
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = rPack.data[7];
                        BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // Only this command sets CommIndex, in addition to the two flags every
                        // completed command sets.
                        SimpleIoc.Default.GetInstance<TaskManager>().CommIndex = true;
                        // With parallel monitoring on, an accepted capacity frame can append one
                        // row holding a snapshot of the selected pack's latest values from all the
                        // frame types.
                        if (BMSInstance.ParallerMonitoringEnable)
                        {
                            // A row is added when not polling, when the selected pack differs from
                            // the pack of the last row, or when there is only one pack. Example
                            // while polling three packs: after a row for pack 2, further 0x46
                            // frames for pack 2 add nothing until SelectPack changes.
                            if (BMSInstance.IsPolling == false || (BMSInstance.SelectPack != pack && BMSInstance.IsPolling == true )|| (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling == true))
                            {
                                pack = BMSInstance.SelectPack;
                                var bms = SimpleIoc.Default.GetInstance<TaskManager>();
                                // The GenColumn message goes out once, guarded by
                                // TaskManager.GenedColumn, before the first row is built.
                                if (!bms.GenedColumn)
                                {
                                    Messenger.Default.Send<Object>(new Object(), "GenColumn");
                                    bms.GenedColumn = true;
                                }
                                SinglePackData data = new SinglePackData();
                                data.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                // The row index is the current row count plus 1; the row itself is
                                // only added later, on the UI thread.
                                data.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                data.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                data.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                data.DataTime = DateTime.Now.ToString();
                                data.PackNo = BMSInstance.SelectPack;
                                data.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                data.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                data.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                data.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                data.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                data.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                data.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;

                                // Voltages and temperatures are copied as plain numbers, so the
                                // row keeps the values of this moment while the live collections
                                // keep changing.
                                foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                {
                                    data.SingleBMSVoltages.Add(item.Voltage);
                                }
                                foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                {
                                    data.Temperatures.Add(item.Temperature);
                                }
                                // When database writing is on, the table is created with the first
                                // row only. It is named from the current time as yyyyMMddHHmmss
                                // and sized from that row's voltage and temperature counts, and
                                // later rows are inserted into it.
                                if (BMSInstance.Write2DBEnable)
                                {
                                    if (!bms.CreatedTable)
                                    {
                                        bms.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                        bms.CreateTable(data.SingleBMSVoltages.Count(), data.Temperatures.Count());
                                        bms.CreatedTable = true;
                                    }
                                    // Inserted on the receiving thread before the UI add is
                                    // queued, so the database row does not wait for the view
                                    // update.
                                    bms.InsertData(data);

                                }
                                // The row and the ScrollLast message are posted together on the UI
                                // thread, so the scroll request follows the add.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    BMSInstance.SinglePackDatas.Add(data);
                                    Messenger.Default.Send<Object>(new Object(), "ScrollLast");

                                });
                            }
                        }
                        break;
                    #endregion
                    #region 均衡信息
                    // Balancing frame: a two-byte header, then one bit per cell from byte 2 on.
                    // Only header 0 is decoded; other headers, and an empty voltages collection,
                    // change nothing.
                    case 0x47:
                        int i5 = 0;
                        int head = (byte)((rPack.data[i5++] << 8) + (rPack.data[i5++]));
                        if (head == 0)
                        {
                            int blength = 0;
                            // blength is the cell count divided by 8, rounded up. Example: 16
                            // cells need 2 bytes and 17 cells need 3.
                            if (voltages.Count % 8 == 0)
                            {
                                blength = voltages.Count / 8;
                            }
                            else
                            {
                                blength = voltages.Count / 8 + 1;
                            }
                            byte[] dataBytes = new byte[blength];
                            for (int i6 = 0; i6 < blength; i6++)
                            {
                                dataBytes[i6] = rPack.data[i5++];
                            }

                            // BitArray numbers bits from the least significant bit of the first
                            // byte, so cell 1 is bit 0x01 of data[2] and cell 9 is bit 0x01 of
                            // data[3]. Example: data[2] = 0x05 marks cells 1 and 3 as balancing.
                            bool[] equalInfos = BalancedStatus2Array(dataBytes);
                            for (int i2 = 0; i2 < voltages.Count; i2++)
                            {
                                // equalInfos has blength × 8 entries, which is never fewer than
                                // voltages.Count, so every cell gets a value.
                                voltages[i2].IsBalanced = equalInfos[i2];
                            }
                        }
                        break;
                    #endregion
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // A failed decode is logged only when the system config enables logging, with a
                // fixed message; the exception is not rethrown.
                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                {
                    LogHelper.WriteLog("解析失败");
                }
            }
        }

        /// <summary>
        /// 均衡状态解析
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // bools has eight entries per input byte, in BitArray order, bit 0 of byte 0 first.
            bool[] bools = new bool[bytes.Length * 8];
            BitArray bitArray = new BitArray(bytes);
            // Only positions 0..15 are copied, so entries from the third byte on stay false.
            // Example: bytes 0x01, 0x80 set entries 0 and 15.
            for(int i= 0; i < 16 && i < bools.Length;i++)
            {
                bools[i] = bitArray[i];
            }
            return bools;
        }

        /// <summary>
        /// 充电电流校准
        /// </summary>
        public override SendPack CalibrationChargingCurrent(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 放电电流校准
        /// </summary>
        public override SendPack CalibrationDisChargingCurrent(BMS bms)
        {
            throw new NotImplementedException();
        }
        public override SendPack CalibrationReferenceVoltage(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 总压校准
        /// </summary>
        public override SendPack CalibrationTotalVoltage(BMS bms)
        {
            throw new NotImplementedException();
        }
        public override int CANPolling(uint id)
        {
            // Sends an eight-byte all-zero payload to the given ID; the return value stays 0
            // whatever the result of the send.
            int i = 0;
            /// CAN轮询工作状态（可以格式化成的具体命令请参考<CAN通讯-信息获取>）。
            SendData(id, new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 });
            return i;
        }
        /// <summary>
        /// 充电开关
        /// </summary>
        /// <param name="mosctrl">true：闭合；false：断开</param>
        public override SendPack ChargingMOSFETControl(bool mosctrl, Byte adr)
        {
            throw new NotImplementedException();
        }
        public override SendPack ClearHistoryRecord(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 链接CAN设备
        /// </summary>
        /// <param name="canindex"></param>
        /// <param name="baudrate"></param>
        /// <returns></returns>
        public override int Connect(int canindex, int baudrate)
        {
            // -1 is only a starting value. A normal run returns what the base Connect() gives
            // after ConfigCAN has applied the channel and baud rate, and an exception from either
            // step returns -2.
            int i = -1;
            try
            {
                /// 配置CAN设备
                ConfigCAN(canindex, baudrate);
                i = Connect();
            }
            catch (Exception ex)
            {
                i = -2;
            }
            return i;
        }

        public override int Connect(string serialport, int baudrate)
        {
            throw new NotImplementedException();
        }
        public override SendPack ControlCommand(ControlCategory category, Byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 电流0点校准
        /// </summary>
        /// <returns></returns>
        public override SendPack CurrentZeroCalibration(BMS bms)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 放电开关
        /// </summary>
        /// <param name="mosctrl">true：闭合；false：断开</param>
        public override SendPack DisChargingMOSFETControl(bool mosctrl, Byte adr)
        {
            throw new NotImplementedException();
        }

        public override int DisConnect()
        {
            // Closes the device with the fixed arguments 1 and 0, then clears IsConnect; the
            // method returns 0 whenever the close does not throw.
            CANHelper.CloseDevice(1, 0);
            IsConnect = false;
            return 0;
        }

        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            throw new NotImplementedException();
        }

        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            throw new NotImplementedException();
        }
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            throw new NotImplementedException();
        }
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取设备时间
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack GetBMSDateTime(Byte adr)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 获取电流校准
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack GetCalibrateSmallCurrent(Byte adr)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 获取校准参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack GetCalibrationParameters(Byte adr)
        {
            throw new NotImplementedException();
        }

        public override SendPack GetCloudKey(Byte adr)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 获取均衡参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack GetEqualizationParameters(Byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取电池高温断电参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack GetHighBatteryCutOffParameters(Byte adr)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 获取IP参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack GetIPParameter(Byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取电池低温断电参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack GetLowBatteryCutOffParameters(Byte adr)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 获取累计里程
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack GetMileage(Byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取固件软硬件版本信息
        /// </summary>
        /// <param name="adr">电池地址</param>
        /// <returns></returns>
        public override SendPack GetPaceSoftwareVersionInformation(Byte adr)
        {
            return null;
        }
        /// <summary>
        /// 获取告警状态
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack GetPACKAlarms(Byte adr, byte command = 0x01)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取模拟量
        /// </summary>
        /// <param name="adr">地址</param>
        /// <param name="command">具体命令 0x01：读取模拟量历史记录 0x02：读取历史模拟量记录条数 0x03：读取历史模拟量记录时间</param>
        /// <returns></returns>
        public override SendPack GetPACKAnalog(Byte adr, byte command = 0x01)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取容量信息
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack GetPACKCapacityInfo(Byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取PACK数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack GetPACKNum(Byte adr)
        {
            throw new NotImplementedException();
        }

        public override void GetParamSetting()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取产品信息
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack GetProductInformation(Byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取数据项描述符
        /// </summary>
        /// <param name="language"></param>
        /// <param name="protocolType"></param>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, Byte adr, int start, int end)
        {
            throw new NotImplementedException();
        }
        public override SendPack GetProtocolSerials(Byte adr)
        {
            throw new NotImplementedException();
        }
        public override SendPack GetSatelliteNumOfBoard(byte adr)
        {
            throw new NotImplementedException();
        }

        public override SendPack GetSendIntervalOfBoard(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// BMU软件硬件升级信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 焊机电压检测状态
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetSoldershtsStatus(byte adr)
        {
            throw new NotImplementedException();
        }

        public override SendPack GetSpecialPara(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取定时存储结束时间
        /// </summary>
        /// <returns></returns>
        public override SendPack GetTimedStorageEndTime()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 获取定时存储间隔
        /// </summary>
        /// <returns></returns>
        public override SendPack GetTimedStorageInterval()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取定时存储开始时间
        /// </summary>
        /// <returns></returns>
        public override SendPack GetTimedStorageStartTime()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 进入休眠状态
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack Hibernate(Byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 初始化监控数据
        /// </summary>
        public override void InitMonitoringData()
        {
            // Adr 0 makes AnalyseData accept only frames whose source byte is 0x11 until the
            // address changes. The Enable flags below turn on the fields that the 0x44 and 0x46
            // handlers fill (total voltage, current, SOC, SOH, cycles and both capacities) and
            // turn off the rest.
            BMSInstance.Is232Link = false;
            BMSInstance.Adr = 0;
            BMSInstance.IsTN = false;
            BMSInstance.LoadCurrent_Enable = false;
            BMSInstance.AllVoltage_Enable = true;
            BMSInstance.SelectCurrent_Enable = true;
            BMSInstance.SelectSOH_Enable = true;
            BMSInstance.SelectSOC_Enable = true;
            BMSInstance.Cycles_Enable = true;
            BMSInstance.RemainingCapacity_Enable = true;
            BMSInstance.FullCapacity_Enable = true;
            BMSInstance.IndependentVoltage_Enable = false;
            BMSInstance.IndependentCurrent_Enable = false;
            BMSInstance.AllRemainCapacity_Enable =false;
            BMSInstance.AllFullCapacity_Enable = false;
            BMSInstance.SystemLock_Enable = false;
            BMSInstance.TotalKWH_Enable = false;
            BMSInstance.TotalAH_Enable = false;
            // Page flags: the switch, export and parallel pages are shown, while history, time,
            // parameter and system settings and the internal version are hidden.
            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = false;
            BMSInstance.ShowTimeSetting = false;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = false;
            BMSInstance.ShowSysSettingPage = false;
            BMSInstance.ShowInternalVersion = false;
            // The state indicators shown are those the 0x45 handler sets: ACin, both MOS states,
            // fully charged, heater, Limit and the charge and discharge current flags. The rest
            // stay hidden.
            BMSInstance.PackStates.ShowACin = true;
            BMSInstance.PackStates.ShowChargeMOSState = true;
            BMSInstance.PackStates.ShowSoldershts = false;
            BMSInstance.PackStates.ShowDisChargeMOSState = true;
            BMSInstance.PackStates.ShowfullyCharge = true;
            BMSInstance.PackStates.Showheater = true;
            BMSInstance.PackStates.ShowLimit = true;
            BMSInstance.PackStates.ShowStaticBalance = false;
            BMSInstance.PackStates.ShownomalChargeCurrent = true;
            BMSInstance.PackStates.ShownomalDisChargeCurrent = true;
            BMSInstance.PackStates.ShowCommLock = false;
            BMSInstance.PackStates.ShowCommCHG = false;
            BMSInstance.PackStates.ShowVolDiffCHG = false;
            BMSInstance.PackStates.ShowFireEx = false;
            BMSInstance.PackStates.ShowheaterSwitch = false;
            BMSInstance.PackStates.ShowLEDAlarmSwitch = false;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = false;
            BMSInstance.PackStates.ShowLimitSwitch = false;
            BMSInstance.PackStates.ShowForcedSleep = false;
            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;
            BMSInstance.ShowProtocolSetting = false;
            BMSInstance.ProtocolSetting.Mode = -2;
            // Both protocol selection lists are replaced with empty ones, and both selected
            // protocol indexes are set to 0.
            BMSInstance.CanProtocols = new ObservableCollection<string>();
            BMSInstance.RS485Protocols = new ObservableCollection<string>();
            BMSInstance.ProtocolSetting.CanProtocol = 0;
            BMSInstance.ProtocolSetting.RS485Protocol = 0;
            // Reception and the analysis timer start last, after the address and every flag are
            // set, so the first decoded frame already sees Adr 0 and the final visibility
            // settings.
            AutoRecCanMsgStart();
            MonitorAnalysisTimerStart();
        }
        /// <summary>
        /// modbus轮询
        /// </summary>
        public override int ModbusPolling()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取环境温度参数
        /// </summary>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取电池高温参数
        /// </summary>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取电池低温参数
        /// </summary>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取充电过流参数
        /// </summary>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取限流断电参数
        /// </summary>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取放电过流1参数
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取放电过流2参数
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取完整参数及电池告警参数
        /// </summary>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取历史记录
        /// </summary>
        /// <param name="No">0:读取最后一条历史记录0x2100；1~12：读取对应的历史记录，0x21C0～0x21CB</param>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            throw new NotImplementedException();
        }
        public override SendPack ReadInverterProtocal(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取MOS高温参数
        /// </summary>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取短路延时参数
        /// </summary>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取单体休眠参数
        /// </summary>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取单体过充电参数
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取单体过放电参数
        /// </summary>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取总过充电参数
        /// </summary>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取总过放电参数
        /// </summary>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 恢复出厂默认设置
        /// </summary>
        /// <param name="adr">地址</param>
        public override SendPack ResetDefault(byte adr)
        {
            throw new NotImplementedException();
        }

        public override int SendMessage(byte[] message)
        {
            throw new NotImplementedException();
        }

        public override SendPack SetAmbientTemperatureParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        public override SendPack SetBatteryHighTemperatureParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置电池低温保护参数
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetBatteryLowTemperatureParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置设备时间
        /// </summary>
        /// <param name="adr">地址</param>
        /// <param name="dateTime">时间</param>
        public override SendPack SetBMSDateTime(Byte adr, DateTime dateTime)
        {
            throw new NotImplementedException();
        }

        public override SendPack SetBMSProductInformation(BMS bms)
        {
            throw new NotImplementedException();
        }

        public override SendPack SetCalibrationParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置容量放电百分比
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetCapacityReleasePercentage(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置充电过流保护参数
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetChargeOverCurrentParameters(BMS bms)
        {
            throw new NotImplementedException();
        }

        public override SendPack SetCloudKey(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置限流断电参数
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetCurrentLimitParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置放电过流1参数
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置放电过流2参数
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置均衡参数
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetEqualizationParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置完整参数及电池告警参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置电池高温断电参数
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetHighBatteryCutOffParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        public override SendPack SetInverterProtocal(BMS bms)
        {
            throw new NotImplementedException();
        }

        public override SendPack SetIPParameter(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置电池低温断电保护参数
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetLowBatteryCutOffParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置累计里程
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetMileage(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置MOS高温断电参数
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置串数
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetNumberOfBattery(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置充电次数
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetNumberOfCharges(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置容量信息
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetPACKCapacityInfo(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置PACK产品信息
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetPACKProductInformation(BMS bms)
        {
            throw new NotImplementedException();
        }

        public override void SetParamSetting()
        {
            throw new NotImplementedException();
        }

        public override SendPack SetSendIntervalOfBoard(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置短路延时参数
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetShortCircuitDelayParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置单体休眠参数
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetSingleHibernateParameter(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置单体过充电保护参数
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetSingleOverChargeParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置单体过放电保护参数
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetSingleOverDisChargeParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        public override SendPack SetSoldershtsStatus(BMS bms)
        {
            throw new NotImplementedException();
        }
        public override SendPack SetTimedStorageEndTime(DateTime endTime)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置定时存储间隔
        /// </summary>
        /// <param name="interval"></param>
        public override SendPack SetTimedStorageInterval(int interval)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置定时存储开始时间
        /// </summary>
        /// <param name="startTime"></param>
        public override SendPack SetTimedStorageStartTime(DateTime startTime)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置总过充电保护参数
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetTotalOverChargeParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置总过放电保护参数
        /// </summary>
        /// <param name="bms"></param>
        public override SendPack SetTotalOverDisChargeParameters(BMS bms)
        {
            throw new NotImplementedException();
        }

        public override SendPack TestMode(ModeCode code)
        {
            throw new NotImplementedException();
        }

        public override SendPack GetMCUInfo(byte adr)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Sends the charge MOS command and returns a new, empty CANPack. The payload's first byte
        /// is 0x01 for true and 0x02 for false, and the other seven bytes are zero.
        /// </summary>
        public override CANPack CANChargingMOSFETControl(bool mosctrl, byte adr)
        {
            CANPack hisPack = new CANPack();
            uint CAN_ID = 0;
            // The target byte is 0x11 + BMSInstance.Adr, the same offset AnalyseData subtracts.
            // Example: with Adr 2 the byte is 0x13, and a reply with low byte 0x13 maps back to
            // address 2.
            uint SC = GetId(1, 0, 0x99, (byte)(0x11 + BMSInstance.Adr), 1, ref CAN_ID);
            if (mosctrl == true)
            {
                SendData(SC, new byte[] { 0x01, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            }
            else
            {
                SendData(SC, new byte[] { 0x02, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });

            }
            return hisPack;
        }

        /// <summary>
        /// Same frame layout and target byte as CANChargingMOSFETControl, with first payload byte
        /// 0x03 for true and 0x04 for false.
        /// </summary>
        public override CANPack CANDisChargingMOSFETControl(bool mosctrl, byte adr)
        {
            CANPack hisPack = new CANPack();
            uint CAN_ID = 0;
            uint SC = GetId(1, 0, 0x99, (byte)(0x11 + BMSInstance.Adr), 1, ref CAN_ID);
            if (mosctrl == true)
            {
                SendData(SC, new byte[] { 0x03, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            }
            else
            {
                SendData(SC, new byte[] { 0x04, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });

            }
            return hisPack;
        }
    }
}
