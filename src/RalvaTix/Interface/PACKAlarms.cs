/*
 * Parses alarm-status reply buffers into PACKAlarmData records held in packs, with pkCount giving
 * the array length. One constructor handles a fourth-generation layout that range-checks alarm
 * codes and treats each trailing status byte as optional. Another handles a third-generation
 * layout with a fixed run of status bytes and possibly several packs. A DM variant adds per-cell
 * balance bitmaps and a terminal status block. Each constructor walks a single running index, so
 * every field is located only by its position after the previous one, and an exception stops
 * parsing while keeping the fields already read.
 */
using RalvaTix.Interface.PACKData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalvaTix.Interface
{
    public class PACKAlarms
    {

        /// <summary>
        /// Leaves pkCount at 0 and packs null.
        /// </summary>
        public PACKAlarms() { }
        /// <summary>
        /// 硬件四代解析
        /// </summary>
        public PACKAlarms(byte[] bytes, byte adr, int infoLen)
        {
            // Byte 0 is skipped and the per-pack body starts at offset 2.
            int index = 2;
            // This layout holds exactly one pack, so the loop runs once and setIndex is 0 whether
            // or not adr is 0xFF.
            pkCount = 1;
            byte batNum = bytes[0x01];
            packs = new PACKAlarmData[pkCount];
            for (byte i = 0; i < pkCount; i++)
            {
                var setIndex = 0;
                if (adr == 0xFF)
                {
                    setIndex = i;

                }
                else
                {
                    setIndex = 0;
                }
                if (setIndex >= pkCount)
                {
                    return;
                }
                packs[setIndex] = new PACKAlarmData();
                // When infoLen is 4 or less the body is not parsed. The pack then keeps the
                // PACKAlarmData defaults: zero counts, null alarm arrays, an empty balance
                // dictionary and a fresh DMPara.
                if (infoLen > 0x04)
                {
                    try
                    {
                        // A cell-count byte sizes SingleBatteryAlarms, followed by one alarm byte
                        // per cell. Example: the bytes 02 00 05 from offset 2 give two cells; the
                        // first is cast from 0 and the second, out of range, becomes OtherErr.
                        int batt = bytes[index++];
                        packs[setIndex].BatteryNum = batt;
                        packs[setIndex].SingleBatteryAlarms = new AlarmEnum[batt];
                        for (int j = 0; j < batt; j++)
                        {
                            int indexTemp = index++;
                            // Only codes 0 to 2 are cast to AlarmEnum; any other byte value is
                            // recorded as OtherErr.
                            if (bytes[indexTemp] <= 2 && bytes[indexTemp] >= 0)
                            {
                                packs[setIndex].SingleBatteryAlarms[j] = (AlarmEnum)bytes[indexTemp];
                            }
                            else
                            {
                                packs[setIndex].SingleBatteryAlarms[j] = AlarmEnum.OtherErr;
                            }
                        }
                        // The temperature count and one alarm byte per sensor follow the cell
                        // block and are decoded with the same 0 to 2 rule.
                        int temp = bytes[index++];
                        packs[setIndex].TemperatureNum = temp;
                        packs[setIndex].TemperatureAlarms = new AlarmEnum[temp];
                        for (int j = 0; j < temp; j++)
                        {
                            int indexTemp = index++;
                            if (bytes[indexTemp] <= 2 && bytes[indexTemp] >= 0)
                            {
                                packs[setIndex].TemperatureAlarms[j] = (AlarmEnum)bytes[indexTemp];
                            }
                            else
                            {
                                packs[setIndex].TemperatureAlarms[j] = AlarmEnum.OtherErr;
                            }
                        }
                        // Three single-byte pack alarms follow in a fixed order: charge current,
                        // total voltage, then discharge current. Each uses the 0 to 2 mapping.
                        byte packCurrentAlarm = bytes[index++];
                        if (packCurrentAlarm <= 2 && packCurrentAlarm >= 0)
                        {
                            packs[setIndex].PACKChargeCurrent = (AlarmEnum)packCurrentAlarm;
                        }
                        else
                        {
                            packs[setIndex].PACKChargeCurrent = AlarmEnum.OtherErr;
                        }
                        byte packVAlarm = bytes[index++];
                        if (packVAlarm <= 2 && packVAlarm >= 0)
                        {
                            packs[setIndex].PACKAllVoltage = (AlarmEnum)packVAlarm;
                        }
                        else
                        {
                            packs[setIndex].PACKAllVoltage = AlarmEnum.OtherErr;
                        }
                        byte packfarthestAlarm = bytes[index++];
                        if (packfarthestAlarm <= 2 && packfarthestAlarm >= 0)
                        {
                            packs[setIndex].PACKDisChargeCurrent = (AlarmEnum)packfarthestAlarm;
                        }
                        else
                        {
                            packs[setIndex].PACKDisChargeCurrent = AlarmEnum.OtherErr;
                        }
                        // From here each status byte is optional; Count() >= index + 1 means a
                        // byte exists at index. The fields are positional, so once the buffer ends
                        // every later field keeps its default 0. Example: with two cells and one
                        // sensor the body ends at index 10, so a 12-byte buffer fills only
                        // ProtectStates1 and ProtectStates2.
                        if (bytes.Count() >= index + 1)
                        {
                            byte protectSta1 = bytes[index++];
                            packs[setIndex].ProtectStates1 = protectSta1;
                        }
                        if (bytes.Count() >= index + 1)
                        {
                            byte protectSta2 = bytes[index++];
                            packs[setIndex].ProtectStates2 = protectSta2;
                        }


                        if (bytes.Count() >= index + 1)
                        {
                            byte staytime = bytes[index++];
                            packs[setIndex].InstructionsStates = staytime;

                        }
                        if (bytes.Count() >= index + 1)
                        {
                            byte PACKStateTime = bytes[index++];
                            packs[setIndex].ControlStates = PACKStateTime;

                        }
                        if (bytes.Count() >= index + 1)
                        {
                            byte staytimeThreeState = bytes[index++];
                            packs[setIndex].ErrStates = staytimeThreeState;

                        }
                        if (bytes.Count() >= index + 1)
                        {
                            byte equalisationStates = bytes[index++];
                            packs[setIndex].EqualisationStates1 = equalisationStates;

                        }
                        if (bytes.Count() >= index + 1)
                        {
                            byte equalisationStates = bytes[index++];
                            packs[setIndex].EqualisationStates2 = equalisationStates;

                        }
                        if (bytes.Count() >= index + 1)
                        {
                            byte alarmStates = bytes[index++];
                            packs[setIndex].AlarmStates1 = alarmStates;

                        }


                        if (bytes.Count() >= index + 1)
                        {
                            byte alarmStates = bytes[index++];
                            packs[setIndex].AlarmStates2 = alarmStates;

                        }
                        // ErrStates2 and ProtectStates3 are read only by this constructor; neither
                        // of the other two layouts contains them.
                        if (bytes.Count() >= index + 1)
                        {
                            byte errStates = bytes[index++];
                            packs[setIndex].ErrStates2 = errStates;

                        }
                        if (bytes.Count() >= index + 1)
                        {
                            byte protectState = bytes[index++];
                            packs[setIndex].ProtectStates3 = protectState;

                        }
                    }
                    catch (Exception)
                    {
                        // Reading past the end of the buffer throws, and break then leaves the
                        // loop while keeping the partly filled pack.
                        break;
                    }
                }
            }
        }
        /// <summary>
        ///硬件三代解析
        /// </summary>
        public PACKAlarms(byte[] bytes, bool _isFF, byte adr, int infoLen)
        {
            // The third-generation layout shares its header with the fourth-generation one: byte 0
            // is skipped, byte 1 holds a count, and pack bodies start at offset 2.
            int index = 2;
            pkCount = 1;
            // When _isFF is set, the byte at offset 1 gives the number of packs to parse.
            // Otherwise that byte is read, but the count stays 1.
            if (_isFF)
            {
                //查询机数量
                pkCount = bytes[0x01];
            }
            else
            {
                //主机告警状态包数 1个
                byte c1 = bytes[0x01];
            }

            // Packs are laid out back to back on one shared index, so each body starts where the
            // previous one ended. A count byte that differs from the real layout makes every later
            // field come from the wrong offset.
            packs = new PACKAlarmData[pkCount];
            for (byte i = 0; i < pkCount; i++)
            {
                var setIndex = 0;
                if (_isFF)
                {
                    // With _isFF set each pack gets its own slot; otherwise only slot 0 is used.
                    setIndex = i;

                }
                else
                {
                    setIndex = 0;
                }
                if (setIndex >= pkCount)
                {
                    return;
                }
                packs[setIndex] = new PACKAlarmData();
                if (infoLen > 0x04)
                {
                    try
                    {
                        // Here alarm bytes are cast straight to AlarmEnum with no 0 to 2 check, so
                        // a value outside the named members keeps its numeric value.
                        int batt = bytes[index++];
                        packs[setIndex].BatteryNum = batt;
                        packs[setIndex].SingleBatteryAlarms = new AlarmEnum[batt];
                        for (int j = 0; j < batt; j++)
                        {
                            packs[setIndex].SingleBatteryAlarms[j] = (AlarmEnum)bytes[index++];
                        }
                        int temp = bytes[index++];
                        packs[setIndex].TemperatureNum = temp;
                        packs[setIndex].TemperatureAlarms = new AlarmEnum[temp];
                        for (int j = 0; j < temp; j++)
                        {
                            packs[setIndex].TemperatureAlarms[j] = (AlarmEnum)bytes[index++];
                        }
                        byte packCurrentAlarm = bytes[index++];
                        packs[setIndex].PACKChargeCurrent = (AlarmEnum)packCurrentAlarm;
                        byte packVAlarm = bytes[index++];
                        packs[setIndex].PACKAllVoltage = (AlarmEnum)packVAlarm;
                        byte packfarthestAlarm = bytes[index++];
                        packs[setIndex].PACKDisChargeCurrent = (AlarmEnum)packfarthestAlarm;




                        // All nine status bytes are read before any is assigned, so a buffer that
                        // ends inside this run leaves all nine fields at 0.
                        byte protectSta1 = bytes[index++];
                        byte protectSta2 = bytes[index++];
                        byte staytime = bytes[index++];
                        byte PACKStateTime = bytes[index++];
                        byte staytimeThreeState = bytes[index++];
                        byte equalisationStates = bytes[index++];
                        byte equalisationStates2 = bytes[index++];
                        byte alarmStates = bytes[index++];
                        byte alarmStates2 = bytes[index++];
                        packs[setIndex].ProtectStates1 = protectSta1;
                        packs[setIndex].ProtectStates2 = protectSta2;
                        packs[setIndex].InstructionsStates = staytime;

                        packs[setIndex].ControlStates = PACKStateTime;
                        packs[setIndex].ErrStates = staytimeThreeState;

                        packs[setIndex].EqualisationStates1 = equalisationStates;
                        packs[setIndex].EqualisationStates2 = equalisationStates2;

                        packs[setIndex].AlarmStates1 = alarmStates;
                        packs[setIndex].AlarmStates2 = alarmStates2;
                    }
                    catch (Exception)
                    {
                        // An exception from a short buffer stops the loop, so slots for packs
                        // after the failing one stay null.
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 硬件四代解析
        /// </summary>
        public PACKAlarms(byte[] bytes, bool _isFF, byte adr, int infoLen, bool isDM)
        {
            // When isDM is false nothing is parsed, and pkCount stays 0 while packs stays null.
            if (!isDM)
                return;
            // The header and per-pack layout match the third-generation constructor up to
            // AlarmStates2; the DM additions follow after that.
            int index = 2;
            pkCount = 1;
            if (_isFF)
            {
                //查询机数量
                pkCount = bytes[0x01];
            }
            else
            {
                //主机告警状态包数 1个
                byte c1 = bytes[0x01];
            }

            packs = new PACKAlarmData[pkCount];
            for (byte i = 0; i < pkCount; i++)
            {
                var setIndex = 0;
                if (_isFF)
                {
                    setIndex = i;

                }
                else
                {
                    setIndex = 0;
                }
                if (setIndex >= pkCount)
                {
                    return;
                }
                packs[setIndex] = new PACKAlarmData();
                if (infoLen > 0x04)
                {
                    try
                    {
                        int batt = bytes[index++];
                        packs[setIndex].BatteryNum = batt;
                        packs[setIndex].SingleBatteryAlarms = new AlarmEnum[batt];
                        for (int j = 0; j < batt; j++)
                        {
                            packs[setIndex].SingleBatteryAlarms[j] = (AlarmEnum)bytes[index++];
                        }
                        int temp = bytes[index++];
                        packs[setIndex].TemperatureNum = temp;
                        packs[setIndex].TemperatureAlarms = new AlarmEnum[temp];
                        for (int j = 0; j < temp; j++)
                        {
                            packs[setIndex].TemperatureAlarms[j] = (AlarmEnum)bytes[index++];
                        }
                        byte packCurrentAlarm = bytes[index++];
                        packs[setIndex].PACKChargeCurrent = (AlarmEnum)packCurrentAlarm;
                        byte packVAlarm = bytes[index++];
                        packs[setIndex].PACKAllVoltage = (AlarmEnum)packVAlarm;
                        byte packfarthestAlarm = bytes[index++];
                        packs[setIndex].PACKDisChargeCurrent = (AlarmEnum)packfarthestAlarm;




                        byte protectSta1 = bytes[index++];
                        byte protectSta2 = bytes[index++];
                        byte staytime = bytes[index++];
                        byte PACKStateTime = bytes[index++];
                        byte staytimeThreeState = bytes[index++];
                        byte equalisationStates = bytes[index++];
                        byte equalisationStates2 = bytes[index++];
                        byte alarmStates = bytes[index++];
                        byte alarmStates2 = bytes[index++];

                        packs[setIndex].ProtectStates1 = protectSta1;
                        packs[setIndex].ProtectStates2 = protectSta2;
                        packs[setIndex].InstructionsStates = staytime;

                        packs[setIndex].ControlStates = PACKStateTime;
                        packs[setIndex].ErrStates = staytimeThreeState;

                        packs[setIndex].EqualisationStates1 = equalisationStates;
                        packs[setIndex].EqualisationStates2 = equalisationStates2;

                        packs[setIndex].AlarmStates1 = alarmStates;
                        packs[setIndex].AlarmStates2 = alarmStates2;
                        // More than 16 cells switches to a grouped balance block: a group count,
                        // then for each group a cell count and a 16-bit little-endian mask. Keys
                        // run from 1 across all groups. Example: the groups 02; 03 05 00; 02 02 00
                        // give key 1 true, 2 false, 3 true, 4 false and 5 true.
                        if (batt > 16)
                        {
                            Dictionary<int, bool> batteryBalanceStatus = new Dictionary<int, bool>();
                            var batBalanceNum = bytes[index++];
                            int balanceKey = 1;
                            for (int o = 1; o <= batBalanceNum; o++)
                            {
                                var hasBalance = bytes[index++];
                                // The first byte is the low byte, because C# evaluates the left
                                // operand first and so index advances over the low byte before the
                                // high one.
                                int balancej = bytes[index++] + (bytes[index++] << 8);
                                for (int j = 1; j <= hasBalance; j++)
                                {
                                    // _bitDic[j] is the mask for bit j−1. A group cell count above
                                    // 16 has no entry, so the lookup throws KeyNotFoundException
                                    // and the catch ends parsing.
                                    batteryBalanceStatus.Add(balanceKey++, (balancej & _bitDic[j]) == _bitDic[j]);
                                }
                            }

                            // The built dictionary replaces the empty default. On the path for 16
                            // or fewer cells, BalanceStatus_20S stays empty.
                            packs[setIndex].BalanceStatus_20S = batteryBalanceStatus;

                            // A terminal block may follow: a bit-flag byte, then the Signal byte
                            // read without a length check, then optional GPS bytes. A buffer that
                            // ends right after the flag byte therefore throws and ends parsing.
                            // This path has no Status12_16S byte and sets no zero defaults.
                            if (bytes.Length > index)
                            {
                                /*bit0,是否有定位（1有，0无）
bit1,是否有SIM卡（1有，0无）
bit2,切卡后是否联网成功（1成功 ，0不成功）
bit3,是否连接成功（1成功,0不成功）
bit4,是否客户机没回复（1是，0否）
bit5,SN 是否异常（1异常，0正常）
bit6,2G/3G/4G 网络标志（1 是 4G，0 是其他 2G/3G）
bit7,是否重启过模块（1是重启过，0 否则）*/
                                //包含4G解析
                                byte sa = bytes[index++];
                                // Each flag is one bit of sa from bit 0 to bit 7, and bit 6
                                // becomes the text "4G" or "2G/3G" rather than a bool. Example: sa
                                // = 0x4B sets bits 0, 1, 3 and 6, so HasGps, HasSim and
                                // IsTCPconnected are true and NetFlag is "4G".
                                packs[setIndex].DMPara.HasGps_bit0 = ((sa & 0x01) == 1) ? true : false;
                                packs[setIndex].DMPara.HasSim_bit1 = ((sa & (0x01 << 1)) == (0x01 << 1)) ? true : false;
                                packs[setIndex].DMPara.IsNetActived_bit2 = ((sa & (0x01 << 2)) == (0x01 << 2)) ? true : false;
                                packs[setIndex].DMPara.IsTCPconnected_bit3 = ((sa & (0x01 << 3)) == (0x01 << 3)) ? true : false;
                                packs[setIndex].DMPara.IsResponseTimeOut_bit4 = ((sa & (0x01 << 4)) == (0x01 << 4)) ? true : false;
                                packs[setIndex].DMPara.IsSnAbnormal_bit5 = ((sa & (0x01 << 5)) == (0x01 << 5)) ? true : false;
                                packs[setIndex].DMPara.NetFlag_bit6 = ((sa & (0x01 << 6)) == (0x01 << 6)) ? "4G" : "2G/3G";
                                packs[setIndex].DMPara.IsModelRestart_bit7 = ((sa & (0x01 << 7)) == (0x01 << 7)) ? true : false;
                                packs[setIndex].DMPara.Signal = bytes[index++];
                                if (bytes.Length > index)
                                {
                                    packs[setIndex].DMPara.GPS_Status1 = bytes[index++];
                                    if (bytes.Length > index)
                                    {
                                        packs[setIndex].DMPara.GPS_Status2 = bytes[index++];
                                    }
                                }
                            }
                        }
                        else if (bytes.Length > index)
                        {
                            byte sa = bytes[index++];
                            packs[setIndex].DMPara.HasGps_bit0 = ((sa & 0x01) == 1) ? true : false;
                            packs[setIndex].DMPara.HasSim_bit1 = ((sa & (0x01 << 1)) == (0x01 << 1)) ? true : false;
                            packs[setIndex].DMPara.IsNetActived_bit2 = ((sa & (0x01 << 2)) == (0x01 << 2)) ? true : false;
                            packs[setIndex].DMPara.IsTCPconnected_bit3 = ((sa & (0x01 << 3)) == (0x01 << 3)) ? true : false;
                            packs[setIndex].DMPara.IsResponseTimeOut_bit4 = ((sa & (0x01 << 4)) == (0x01 << 4)) ? true : false;
                            packs[setIndex].DMPara.IsSnAbnormal_bit5 = ((sa & (0x01 << 5)) == (0x01 << 5)) ? true : false;
                            packs[setIndex].DMPara.NetFlag_bit6 = ((sa & (0x01 << 6)) == (0x01 << 6)) ? "4G" : "2G/3G";
                            packs[setIndex].DMPara.IsModelRestart_bit7 = ((sa & (0x01 << 7)) == (0x01 << 7)) ? true : false;

                            // Once a trailing byte is missing, that field and every later one are
                            // set to 0x00, so Signal becomes 0 rather than null. Only when the
                            // flag byte itself is absent is DMPara left untouched, with Signal
                            // still null.
                            if (bytes.Length > index)
                            {
                                packs[setIndex].DMPara.Signal = bytes[index++];
                                if (bytes.Length > index)
                                {
                                    packs[setIndex].DMPara.Status12_16S = bytes[index++];
                                    if (bytes.Length > index)
                                    {
                                        packs[setIndex].DMPara.GPS_Status1 = bytes[index++];
                                        if (bytes.Length > index)
                                        {
                                            packs[setIndex].DMPara.GPS_Status2 = bytes[index++];
                                        }
                                        else
                                        {
                                            packs[setIndex].DMPara.GPS_Status2 = 0x00;
                                        }
                                    }
                                    else
                                    {
                                        packs[setIndex].DMPara.GPS_Status1 = 0x00;
                                        packs[setIndex].DMPara.GPS_Status2 = 0x00;
                                    }
                                }
                                else
                                {
                                    packs[setIndex].DMPara.Status12_16S = 0x00;
                                    packs[setIndex].DMPara.GPS_Status1 = 0x00;
                                    packs[setIndex].DMPara.GPS_Status2 = 0x00;
                                }

                            }
                            else
                            {
                                packs[setIndex].DMPara.Signal = 0x00;
                                packs[setIndex].DMPara.Status12_16S = 0x00;
                                packs[setIndex].DMPara.GPS_Status1 = 0x00;
                                packs[setIndex].DMPara.GPS_Status2 = 0x00;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // A failed read ends the pack loop, and the fields already set are kept.
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Holds the number of slots in packs: 1, the count from offset 1 when _isFF is set, or 0
        /// if isDM was false or the parameterless constructor was used.
        /// </summary>
        public int pkCount;
        /// <summary>
        /// Holds the parsed packs indexed by setIndex; a slot whose parsing never started stays
        /// null.
        /// </summary>
        public PACKAlarmData[] packs;
        /// <summary>
        /// Maps a 1-based bit position to its mask, so key j tests bit j−1 of the 16-bit balance
        /// word. Only keys 1 to 16 exist.
        /// </summary>
        private readonly Dictionary<int, ushort> _bitDic = new Dictionary<int, ushort>() {
            { 1,0x01},{ 2,0x02 },{ 3,0x04 },{ 4,0x08 },{ 5,0x10 },{ 6,0x20 },{ 7,0x40 },{ 8,0x80 },{ 9,0x100},
            { 10,0x200},{ 11,0x400},{ 12,0x800},{ 13,0x1000},{ 14,0x2000},{ 15,0x4000},{ 16,0x8000}};
    }

}
