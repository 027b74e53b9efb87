/*
 * Parses a battery analog-data frame into PACKData.PACKAnalogData records, one per pack, kept in
 * packs with pkCount as the number of slots. Each parsing constructor drops the first two bytes of
 * the frame and walks the rest with a single cursor. Multi-byte values are read big-endian: the
 * first byte read becomes the high byte because C# evaluates operands left to right. Capacity
 * words are scaled by 10 after reading. The constructors differ in how many packs they expect,
 * whether SOC is read or computed, and which optional tail fields follow. A read past the end
 * stops parsing and keeps whatever was filled so far.
 */
using System;
using System.Linq;

namespace RalvaTix.Interface
{
    public class PACKAnalog
    {
        public int pkCount;
        /// <summary>
        /// Indexed by pack. An entry stays null when parsing stopped before that pack's record was
        /// created, and the whole array is null when a constructor returned before allocating it.
        /// </summary>
        public PACKData.PACKAnalogData[] packs;
        /// <summary>
        /// Leaves pkCount at 0 and packs null, for callers that fill the fields themselves.
        /// </summary>
        public PACKAnalog()
        {
        }

        /// <summary>
        /// Single-pack parser: pkCount is fixed at 1, so adr only chooses between slot i and slot
        /// 0, which are the same slot here. Any exception, including the one from bytes[1] on a
        /// frame shorter than two bytes, is swallowed by the outer catch, so callers must check
        /// packs for null before using it.
        /// </summary>
        public PACKAnalog(byte[] bytes, byte adr, int infoLen)
        {
            try
            {
                pkCount = 1;
                byte x = bytes[1];
                byte cell_num = 0;
                packs = new PACKData.PACKAnalogData[pkCount];
                // The cursor j indexes buffer, not bytes, so every offset below is counted after
                // the two header bytes.
                byte[] buffer = new byte[bytes.Length - 2];// 去掉前2个包数据
                Array.Copy(bytes, 2, buffer, 0, buffer.Length);
                // len is each pack's share of buffer; it is used only by the skip loop at the end
                // of each iteration.
                int len = buffer.Length / pkCount;
                int j = 0;
                for (int i = 0; i < pkCount; i++)
                {

                    int ck = 0;
                    if (adr == 255)
                    {
                        ck = i;
                    }
                    else
                    {
                        ck = 0;
                    }

                    // With infoLen of 4 or less nothing is parsed and packs[0] stays null.
                    if (infoLen > 4)
                    {
                        try
                        {
                            cell_num = buffer[j++];// 读取单个小组的电池个数
                            // A count above 16 stops before the record is created, so packs[0]
                            // stays null.
                            if (cell_num > 16)
                            {
                                break;
                            }
                            packs[ck] = new PACKData.PACKAnalogData();
                            packs[ck].BatteryNum = cell_num;
                            // Cell voltages are stored as doubles holding the raw word, with no
                            // unit conversion in this class.
                            packs[ck].SingleBatteryVoltages = new double[cell_num];

                            for (int n = 0; n < cell_num; n++)
                            {
                                // Big-endian pair: bytes 0x0C, 0xE4 give 0x0CE4 = 3300.
                                ushort value = (ushort)((buffer[j++] << 8) + buffer[j++]);
                                packs[ck].SingleBatteryVoltages[n] = value;
                            }
                            // 获取温度探头数量

                            int TemperatureNum = buffer[j++];

                            packs[ck].TemperatureNum = TemperatureNum;
                            // Temperatures are kept as raw unsigned words with no offset applied.
                            packs[ck].Temperatures = new ushort[TemperatureNum];

                            for (int n = 0; n < TemperatureNum; n++)
                            {
                                ushort value = (ushort)((buffer[j++] << 8) + buffer[j++]);
                                packs[ck].Temperatures[n] = value;
                            }

                            // 获取小组[ 总电流]
                            short current = (short)((buffer[j++] << 8) + buffer[j++]);
                            // The cast to short makes the top bit a sign: bytes 0xFF, 0x9C give
                            // -100.
                            packs[ck].PackCurrent = current;
                            // 获取小组[模块总电压]
                            ushort packAllVoltage = (ushort)((buffer[j++] << 8) + buffer[j++]);
                            packs[ck].PackAllVoltage = (int)packAllVoltage;
                            // 获取小组[剩余容量]
                            int packRemaining = (ushort)((buffer[j++] << 8) + buffer[j++]);
                            // Raw word times 10: 0x03E8 = 1000 becomes 10000. Full, design and the
                            // optional four-byte totals are scaled the same way.
                            packRemaining *= 10;
                            packs[ck].PackRemainingCapacity = packRemaining;

                            // 剩余容量占比
                            j++;
                            //获取小组[满充容量]
                            int packFully = (ushort)((buffer[j++] << 8) + buffer[j++]);
                            packFully *= 10;
                            packs[ck].PackFullyCapacity = packFully;

                            // 获取小组[循环次数]
                            int cycles = (ushort)((buffer[j++] << 8) + buffer[j++]);
                            packs[ck].Cycles = cycles;

                            // 获取小组[设计容量]
                            double designCap = (ushort)((buffer[j++] << 8) + buffer[j++]);
                            designCap *= 10;
                            packs[ck].PackDesignCapacity = designCap;

                            // SOC
                            byte soc = buffer[j++];
                            // SOC comes straight from one byte and is capped at 100, e.g. 0x6E =
                            // 110 becomes 100; it is not checked against the capacities.
                            if (soc > 100)
                            {
                                soc = 100;
                            }
                            packs[ck].SOC = soc;

                            // The eight bytes skipped here are not decoded, but the cursor must
                            // still pass them so the optional tail lines up.
                            j += 4;  // 小组异常 ,小组报警等级

                            j += 4;  // 电池包异常1,电池包异常2

                            // Each optional field is read only when enough bytes remain for it, so
                            // shorter frames leave these fields at their defaults.
                            if (buffer.Count() >= j + 1)
                            {
                                double PackSOH = 0;
                                byte sohValue = buffer[j++];
                                // The SOH byte is consumed either way, but it is kept only when
                                // design capacity is nonzero; otherwise SOH is 0.
                                if (designCap != 0)
                                {
                                    PackSOH = sohValue;
                                }
                                packs[ck].SOH = PackSOH;
                            }
                            if (buffer.Count() >= j + 2)
                            {
                                //小组补偿总电压
                                ushort IndependentVol = (ushort)((buffer[j++] << 8) + buffer[j++]);
                                packs[ck].IndependentVoltage = IndependentVol;
                            }
                            if (buffer.Count() >= j + 2)
                            {
                                //小组补偿总电流
                                short independentCurr = (short)((buffer[j++] << 8) + buffer[j++]);
                                packs[ck].IndependentCurrent = independentCurr;
                            }
                            if (buffer.Count() >= j + 4)
                            {
                                //全组均衡电量
                                double allRemainCapacity = (buffer[j++] << 24) + (buffer[j++] << 16) + (buffer[j++] << 8) + buffer[j++];
                                // Four bytes big-endian, then times 10.
                                allRemainCapacity *= 10;
                                packs[ck].AllRemainingCapacity = allRemainCapacity;
                            }
                            if (buffer.Count() >= j + 4)
                            {
                                //全组满充总电量
                                double allFullyChargeCapacity = (buffer[j++] << 24) + (buffer[j++] << 16) + (buffer[j++] << 8) + buffer[j++];
                                allFullyChargeCapacity *= 10;
                                packs[ck].AllFullyCapacity = allFullyChargeCapacity;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Reached on an index past the end; the loop exits, and fields set
                            // before the failure remain on the record.
                            break;
                        }

                    }
                    // Moves the cursor to the start of pack ck's share. With ck always 0 here the
                    // condition is false, so nothing is skipped.
                    while (j < len * ck)
                    {
                        j++;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Multi-pack parser. When _isFF is true the pack count comes from bytes[1]: a count of 0
        /// is raised to 1, and a count above 16 returns before packs is allocated. Packs are read
        /// back to back with one cursor that is never reset, so each record starts where the
        /// previous one ended.
        /// </summary>
        public PACKAnalog(byte[] bytes, bool _isFF, byte adr, int infoLen)
        {
            //1 解析头
            pkCount = 1;

            // bytes[1] is read on both branches, so a frame under two bytes throws out of the
            // constructor; only the per-pack parsing below sits inside a try.
            if (_isFF == true)
            {
                // Example: bytes[1] = 3 gives three slots filled as packs[0], packs[1], packs[2];
                // bytes[1] = 0 gives one slot.
                pkCount = bytes[1];// 大组个数
                if (pkCount < 1)
                {
                    pkCount = 1;
                }
                if (pkCount > 16)
                {
                    return;
                }
            }
            else
            {
                pkCount = 1;
                byte adrTemp = bytes[1];
            }
            // Allocated after the count check, so a rejected count leaves packs null.
            packs = new PACKData.PACKAnalogData[pkCount];
            byte[] buffer = new byte[bytes.Length - 2];// 去掉前2个包数据
            Array.Copy(bytes, 2, buffer, 0, buffer.Length);
            int len = buffer.Length / pkCount;
            int j = 0;
            for (int i = 0; i < pkCount; i++)
            {
                int ck = 0;
                // ck equals i only in multi-pack mode; in single-pack mode the loop runs once, so
                // slot 0 is the only slot.
                if (_isFF == true)
                {
                    ck = i;
                }
                else
                {
                    ck = 0;
                }
                if (infoLen > 4)
                {
                    try
                    {
                        // Unlike the single-pack parser, this one has no cap on the cell count; a
                        // count too large for the buffer throws and ends the loop.
                        int cell_num = buffer[j++];// 读取单个小组的电池个数
                        packs[ck] = new PACKData.PACKAnalogData();
                        packs[ck].BatteryNum = cell_num;
                        packs[ck].SingleBatteryVoltages = new double[cell_num];

                        for (int n = 0; n < cell_num; n++)
                        {
                            ushort value = (ushort)((buffer[j++] << 8) + buffer[j++]);
                            packs[ck].SingleBatteryVoltages[n] = value;
                        }
                        // 获取温度探头数量

                        int TemperatureNum = buffer[j++];

                        packs[ck].TemperatureNum = TemperatureNum;
                        packs[ck].Temperatures = new ushort[TemperatureNum];

                        for (int n = 0; n < TemperatureNum; n++)
                        {
                            ushort value = (ushort)((buffer[j++] << 8) + buffer[j++]);
                            packs[ck].Temperatures[n] = value;
                        }

                        // 获取小组[ 总电流]
                        short current = (short)((buffer[j++] << 8) + buffer[j++]);
                        packs[ck].PackCurrent = current;
                        // 获取小组[模块总电压]
                        ushort packAllVoltage = (ushort)((buffer[j++] << 8) + buffer[j++]);
                        packs[ck].PackAllVoltage = packAllVoltage;
                        // 获取小组[剩余容量]
                        int packRemaining = (ushort)((buffer[j++] << 8) + buffer[j++]);
                        packRemaining *= 10;
                        packs[ck].PackRemainingCapacity = packRemaining;

                        // 剩余容量占比
                        j++;
                        //获取小组[满充容量]
                        int packFully = (ushort)((buffer[j++] << 8) + buffer[j++]);
                        packFully *= 10;
                        packs[ck].PackFullyCapacity = packFully;

                        // 获取小组[循环次数]
                        int cycles = (ushort)((buffer[j++] << 8) + buffer[j++]);
                        packs[ck].Cycles = cycles;

                        // 获取小组[设计容量]
                        double designCap = (ushort)((buffer[j++] << 8) + buffer[j++]);
                        designCap *= 10;
                        packs[ck].PackDesignCapacity = designCap;

                        // SOC
                        double soc = (double)packRemaining / (double)packFully * 100;
                        if (soc > 100)
                        {
                            soc = 100;
                        }
                        packs[ck].SOC = (ushort)Math.Round(soc);

                        // 获取小组[健康度]
                        double soh = 0;
                        // SOH is full capacity over design capacity as a percentage, clamped to
                        // 0..100 and forced to 100 while cycles are under 10. Full 9500 over
                        // design 10000 at 50 cycles gives 95; the same at 5 cycles gives 100. A
                        // design capacity of 0 leaves SOH at 0.
                        if (designCap != 0)
                        {
                            soh = (double)packFully / (double)designCap * (double)100;
                            if (cycles < 10)
                            {
                                soh  = 100;
                            }
                            if (soh < 0) soh = 0;
                            if (soh > 100) soh = 100;
                        }
                        // The value is already rounded and clamped to 0..100, so the conversion to
                        // UInt16 stays in range.
                        packs[ck].SOH = Convert.ToUInt16(Math.Round(soh));



                        //多发的两个字节可能不属于CHK
                        j++;
                    }
                    catch (Exception ex)
                    {
                        // Stops at the first pack that fails: earlier packs stay complete, the
                        // failing one is partial, and later slots stay null.
                        break;
                    }


                }
            }
        }

        /// <summary>
        /// Same frame walk as the previous parser, but only when isDM is true; otherwise it returns
        /// with pkCount 0 and packs null. SOC is read from a byte here instead of being computed,
        /// and the fields after SOH depend on isTN.
        /// </summary>
        public PACKAnalog(byte[] bytes, bool _isFF, byte adr, int infoLen,bool isDM,bool isTN)
        {
            //1 解析头
            if (isDM == false)
            {
                return;
            }
            pkCount = 1;

            if (_isFF == true)
            {
                pkCount = bytes[1];// 大组个数
                if (pkCount < 1)
                {
                    pkCount = 1;
                }
                if (pkCount > 16)
                {
                    return;
                }
            }
            else
            {
                pkCount = 1;
                byte adrTemp = bytes[1];
            }
            packs = new PACKData.PACKAnalogData[pkCount];
            byte[] buffer = new byte[bytes.Length - 2];// 去掉前2个包数据
            Array.Copy(bytes, 2, buffer, 0, buffer.Length);
            int len = buffer.Length / pkCount;
            int j = 0;
            for (int i = 0; i < pkCount; i++)
            {
                int ck = 0;
                if (_isFF == true)
                {
                    ck = i;
                }
                else
                {
                    ck = 0;
                }
                if (infoLen > 4)
                {
                    try
                    {
                        int cell_num = buffer[j++];// 读取单个小组的电池个数
                        packs[ck] = new PACKData.PACKAnalogData();
                        packs[ck].BatteryNum = cell_num;
                        packs[ck].SingleBatteryVoltages = new double[cell_num];

                        for (int n = 0; n < cell_num; n++)
                        {
                            ushort value = (ushort)((buffer[j++] << 8) + buffer[j++]);
                            packs[ck].SingleBatteryVoltages[n] = value;
                        }
                        // 获取温度探头数量

                        int TemperatureNum = buffer[j++];

                        packs[ck].TemperatureNum = TemperatureNum;
                        packs[ck].Temperatures = new ushort[TemperatureNum];

                        for (int n = 0; n < TemperatureNum; n++)
                        {
                            ushort value = (ushort)((buffer[j++] << 8) + buffer[j++]);
                            packs[ck].Temperatures[n] = value;
                        }

                        // 获取小组[ 总电流]
                        short current = (short)((buffer[j++] << 8) + buffer[j++]);
                        packs[ck].PackCurrent = current;
                        // 获取小组[模块总电压]
                        ushort packAllVoltage = (ushort)((buffer[j++] << 8) + buffer[j++]);
                        packs[ck].PackAllVoltage = packAllVoltage;
                        // 获取小组[剩余容量]
                        int packRemaining = (ushort)((buffer[j++] << 8) + buffer[j++]);
                        packRemaining *= 10;
                        packs[ck].PackRemainingCapacity = packRemaining;

                        // 剩余容量占比
                        j++;
                        //获取小组[满充容量]
                        int packFully = (ushort)((buffer[j++] << 8) + buffer[j++]);
                        packFully *= 10;
                        packs[ck].PackFullyCapacity = packFully;

                        // 获取小组[循环次数]
                        int cycles = (ushort)((buffer[j++] << 8) + buffer[j++]);
                        packs[ck].Cycles = cycles;

                        // 获取小组[设计容量]
                        double designCap = (ushort)((buffer[j++] << 8) + buffer[j++]);
                        designCap *= 10;
                        packs[ck].PackDesignCapacity = designCap;

                        // 获取小组[SOC]
                        byte soc = buffer[j++];
                        // Capped at 100: a byte of 0x6E = 110 becomes 100.
                        if (soc>100)
                        {
                            soc = 100;
                        }
                        packs[ck].SOC = soc;

                        // 获取小组[健康度]
                        double soh = 0;
                        // Same SOH rule as the parser above: clamped to 0..100, 100 while cycles
                        // are under 10, and 0 when design capacity is 0.
                        if (designCap != 0)
                        {
                            soh = (double)packFully / (double)designCap * (double)100;
                            if (cycles < 10)
                            {
                                soh = 100;
                            }
                            if (soh < 0) soh = 0;
                            if (soh > 100) soh = 100;
                        }
                        packs[ck].SOH = Convert.ToUInt16(Math.Round(soh));

                        //多发的两个字节可能不属于CHK
                        j++;

                        // With isTN, each extra field is read only if enough bytes remain, in this
                        // order: TN SOC, real SOC, real remaining and full capacity, calibrated
                        // SOC, calibrated remaining and full capacity. The three SOC bytes are
                        // capped at 100 and the capacities are scaled by 10.
                        if (isTN)
                        {
                            if (buffer.Count() >= j + 1)
                            {
                                //TNSOC
                                byte TNSOC = buffer[j++];
                                if (TNSOC > 100)
                                {
                                    TNSOC = 100;
                                }
                                packs[ck].TNSOC  = TNSOC;
                            }

                            if (buffer.Count() >= j + 1)
                            {
                                //RealSOC
                                byte RealSOC = buffer[j++];
                                if (RealSOC > 100)
                                {
                                    RealSOC = 100;
                                }
                                packs[ck].RealSOC = RealSOC;
                            }
                            if (buffer.Count() >= j + 2)
                            {
                                //小组实际剩余容量
                                int RealRemainCapacity = (ushort)((buffer[j++] << 8) + buffer[j++]);
                                RealRemainCapacity *= 10;
                                packs[ck].RealRemainCapacity = (int)RealRemainCapacity;
                            }
                            if (buffer.Count() >= j + 2)
                            {
                                //小组实际满充容量
                                int RealFullyCapacity = (ushort)((buffer[j++] << 8) + buffer[j++]);
                                RealFullyCapacity *= 10;
                                packs[ck].RealFullyCapacity = (int)RealFullyCapacity;
                            }
                            if (buffer.Count() >= j + 1)
                            {
                                //CaliSOC
                                byte CaliSOC = buffer[j++];
                                if (CaliSOC > 100)
                                {
                                    CaliSOC = 100;
                                }
                                packs[ck].CaliSOC = CaliSOC;
                            }
                            if (buffer.Count() >= j + 2)
                            {
                                //校准后剩余容量
                                int CaliRemainCapacity = (ushort)((buffer[j++] << 8) + buffer[j++]);
                                CaliRemainCapacity *= 10;
                                packs[ck].CaliRemainCapacity = (int)CaliRemainCapacity;
                            }
                            if (buffer.Count() >= j + 2)
                            {
                                //校准后满充容量
                                int CaliFullyCapacity = (ushort)((buffer[j++] << 8) + buffer[j++]);
                                CaliFullyCapacity *= 10;
                                packs[ck].CaliFullyCapacity = (int)CaliFullyCapacity;
                            }
                        }
                        else
                        {
                            //负载电流
                            short LoadCurrent = (short)((buffer[j++] << 8) + buffer[j++]);
                            // Without isTN, a signed load current is read with no length check. A
                            // short buffer throws into the catch, leaving the fields set so far on
                            // the record.
                            packs[ck].LoadCurrent = LoadCurrent;
                        }
                    }
                    catch (Exception ex)
                    {
                        break;
                    }
                }
            }
        }
    }
}
