/*
 * Decodes monitor replies from a battery pack (ASCII-hex frames) and stores the results on the
 * form, then reports the outcome through _serialPortFrmInfo.ReqestStatus under
 * CommonMethod.RecStatusLock. The request sender waits on that status. AnalysisMonitor checks that
 * the reply belongs to the pending monitor request, reads the header, turns the hex payload into
 * bytes and branches on the command. 0xC1 reads the version, 0xC2 reads the barcode and SN, 0x42
 * reads analog values and 0x44 reads alarm bits. The 0x44 step merges everything gathered into
 * PackInfo copies for the UI. HasAlarmPtype tells the two 0x44 payload layouts apart.
 */
using DevComponents.DotNetBar;
using LightInjectProxy;
using NPOI.HPSF;
using NPOI.HSSF.OpenXmlFormats;
using NPOI.HSSF.UserModel;
using ZenriRen;
using static ZenriRen.EnumObj;
using paceMCP;
using paceUARTprotocol;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using static System.Net.Mime.MediaTypeNames;
using DateTime = System.DateTime;
using System.Diagnostics.Eventing.Reader;
using Aspose.Cells;
using fastJSON;
using static telreZo.FrmSetIndex;
using Aspose.Cells.Drawing.Powerpoint;
using System.Data.SqlTypes;
using ZenriRen.ProtocalBAMIC;
using static telreZo.FrmMain;
using ZenriRen.ProtocalRS;
using Newtonsoft.Json;
using static System.Net.WebRequestMethods;
using Color = System.Drawing.Color;
using ZenriRen.ProtocalSmartBAMS;
using System.Data.SQLite;

namespace telreZo
{
    public partial class FrmMain : Form
    {
        #region 协议解析

        /// <summary>
        /// Handles one received frame. The frame is ASCII hex: characters 3-4 hold the address, 7-8
        /// the return code and 9-12 the length field. The payload starts at character 13. Every
        /// early exit, and the catch block, sets a request status so the waiting sender can stop
        /// waiting.
        /// </summary>
        private void AnalysisMonitor(Entity entity)
        {
            try
            {
                // When this check fails, the pending request is marked Fail and nothing is parsed.
                var isModleRtnRequest = CommonMethod.ChkResponseData(entity.Data);
                if (!isModleRtnRequest)
                {
                    lock (CommonMethod.RecStatusLock)
                        _serialPortFrmInfo.ReqestStatus = EnumObj.RequestResult.Fail;
                    return;
                }
                // A frame is handled only when four things hold: it is a monitor reply, its
                // command is one of the registered monitor commands, _monitorInfo exists, and this
                // form is itself waiting on a monitor request (monitoring or trying to connect,
                // with status Reqesting). Any other frame is dropped without touching the status.
                var isContinue = entity.OperationType == EnumObj.OperationType.Monitor &&
                                 _monitorCmdList.ContainsValue(entity.Cmd) && _monitorInfo != null;
                var isSelfRequest = (IsMonitoring || IsConnectTrying) &&
                                    _serialPortFrmInfo.OperationType == EnumObj.OperationType.Monitor &&
                                    _serialPortFrmInfo.ReqestStatus == EnumObj.RequestResult.Reqesting;
                isContinue = isContinue && isSelfRequest;
                if (!isContinue) return;
                // Each field is two or four hex characters. For example, "1A" at characters 3-4
                // gives address 0x1A (26).
                var addr = byte.Parse(Encoding.ASCII.GetString(entity.Data, 3, 2), NumberStyles.HexNumber);
                var rtn = byte.Parse(Encoding.ASCII.GetString(entity.Data, 7, 2), NumberStyles.HexNumber);
                var temp = ushort.Parse(Encoding.ASCII.GetString(entity.Data, 9, 4), NumberStyles.HexNumber);
                // Only the low 12 bits are the payload length. For example, a field of "E02C"
                // gives temp 0xE02C and length 0x02C = 44. Later branches treat a length of 4 or
                // less as "no pack data".
                var length = temp & 0x0FFF;
                var contentBuff = new byte[1024];
                // A non-zero return code becomes a readable message from GetMsgByRtn. The request
                // fails before any payload is parsed.
                if (rtn != 0)
                {
                    lock (CommonMethod.RecStatusLock)
                    {
                        var msg = GetMsgByRtn(rtn);
                        _serialPortFrmInfo.Msg = msg;
                        _serialPortFrmInfo.ReqestStatus = EnumObj.RequestResult.Fail;
                    }
                    return;
                }
                // The payload runs from character 13 up to, but not including, the last five
                // characters. This is why the count is Length - 18.
                var contentStr = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                // Each pair of hex characters becomes one byte. For example, "0A1B" gives {0x0A,
                // 0x1B}. With an odd count, the last character is dropped by the integer division.
                contentBuff = new byte[contentStr.Length / 2];
                for (var i = 0; i < contentStr.Length / 2; i++)//ascii转byte数组
                {
                    try
                    {
                        contentBuff[i] = byte.Parse(contentStr.Substring(2 * i, 2), NumberStyles.HexNumber);
                    }
                    catch
                    {
                        // A bad hex pair ends parsing at once. The status set here is Success, not
                        // Fail.
                        lock (CommonMethod.RecStatusLock)
                        {
                            _serialPortFrmInfo.ReqestStatus = EnumObj.RequestResult.Success;
                        }
                        return;
                    }

                }
                switch (entity.Cmd)
                {
                    // Version reply. The first 20 payload bytes are the version text. Any bytes
                    // after them go to the check below.
                    case 0xC1:
                        _addr = addr;
                        // Trailing NULs are trimmed, then all NULs and spaces are removed. An
                        // all-zero field becomes empty and leaves the stored version unchanged.
                        var version = Encoding.ASCII.GetString(contentBuff, 0, 20)?.TrimEnd('\0').Trim();
                        if (!string.IsNullOrEmpty(version)) version = version.Replace("\0", "");
                        if (!string.IsNullOrEmpty(version)) version = version.Replace(" ", "");
                        if (!string.IsNullOrEmpty(version))
                        {
                            _monitorInfo.Version = version ?? "";
                            // _hasMosTemp is decided from the text before leading zeros are
                            // stripped. So a version that starts with "0P" does not set it.
                            _hasMosTemp = _monitorInfo.Version.StartsWith("P");
                            // Both branches strip leading zeros. For example, "00U12" becomes
                            // "U12".
                            _monitorInfo.Version = _monitorInfo.Version.StartsWith("U") ? _monitorInfo.Version.TrimStart('0') : _monitorInfo.Version.TrimStart('0');
                        }

                        _monitorInfo.HasGetVersion = true;
                        // While _uhaoleng is set and communication is normal, the bytes after the
                        // first 20 are passed to OhYEIRJE. A true result clears _uhaoleng and
                        // resets _errorCount. A false result, or no extra bytes, adds one to
                        // _errorCount. If _uhaoleng is set but communication is not normal, the
                        // count stays as it is.
                        if (_uhaoleng && MonitorCommStatus == EnumObj.Communication.Normal) //还没找到对应版本信息,遍历读取
                        {
                            if (contentBuff.Length > 20)
                            {
                                var autoRead = new List<byte>();
                                for (var i = 20; i < contentBuff.Length; i++)
                                {
                                    autoRead.Add(contentBuff[i]);
                                }
                                var ver = ldjdsga.ewoipeo.OhYEIRJE(autoRead.ToArray());
                                if (ver)
                                {
                                    _errorCount = 0;
                                    _uhaoleng = false;
                                }
                                else
                                {
                                    _errorCount++;
                                }
                            }
                            else
                            {
                                _errorCount++;
                            }
                        }
                        else if (!_uhaoleng)
                        {
                            _errorCount = 0;
                        }
                        // Three or more failed checks in a row turn the status into Error instead
                        // of Success. For example, counts 1 and 2 still report Success, and count
                        // 3 reports Error.
                        lock (CommonMethod.RecStatusLock)
                            _serialPortFrmInfo.ReqestStatus = _errorCount > 2 ? EnumObj.RequestResult.Error : EnumObj.RequestResult.Success;
                        break;
                    // Barcode/SN reply. These fields are read straight from the frame text, not
                    // from contentBuff.
                    case 0xC2:
                        // Characters 10-12 form the same 12-bit length as `length`: one hex
                        // character for the high byte and two for the low. For example, "028"
                        // gives 0x28 = 40 characters, which is 20 bytes.
                        var snLen1 = Encoding.ASCII.GetString(entity.Data).Substring(10, 1);
                        var snLen2 = Encoding.ASCII.GetString(entity.Data).Substring(11, 2);
                        int snLen = (byte.Parse(snLen1, NumberStyles.HexNumber) << 8) + byte.Parse(snLen2, NumberStyles.HexNumber);
                        var barCodeBuff = new byte[20];
                        bool hasltemsn = false;
                        // The first 20 bytes are the barcode and the rest are the pack SN. For
                        // example, snLen 80 gives 40 bytes: 20 barcode bytes and _packSnLength 20.
                        // With snLen 40, the SN length is 0.
                        _packSnLength = snLen / 2 - 20;
                        var snBuff = new byte[_packSnLength];
                        // Byte i comes from the hex pair at frame position 13 + 2i. hasltemsn
                        // becomes true only when more than 20 bytes are present.
                        for (var i = 0; i < snLen / 2; i++)//ascii转byte数组
                        {
                            if (i <= 19)
                            {
                                barCodeBuff[i] = byte.Parse(Encoding.ASCII.GetString(entity.Data).Substring(i * 2 + 13, 2), NumberStyles.HexNumber);
                            }
                            else//加了SN字段
                            {
                                hasltemsn = true;
                                if (i - 20 < _packSnLength)
                                {
                                    snBuff[i - 20] = byte.Parse(Encoding.ASCII.GetString(entity.Data).Substring(i * 2 + 13, 2), NumberStyles.HexNumber);
                                }
                            }
                        }
                        // The barcode keeps only its visible characters. NULs and spaces are
                        // removed, just as for the version.
                        var barCode = Encoding.ASCII.GetString(barCodeBuff);
                        if (!string.IsNullOrEmpty(barCode)) barCode = barCode.Replace("\0", "");
                        if (!string.IsNullOrEmpty(barCode)) barCode = barCode.Replace(" ", "");
                        _monitorInfo.Barcode = barCode;
                        var packsn = "";
                        if (hasltemsn)
                        {
                            packsn = Encoding.ASCII.GetString(snBuff);
                            if (!string.IsNullOrEmpty(packsn)) packsn = packsn.Replace("\0", "");
                            if (!string.IsNullOrEmpty(packsn)) packsn = packsn.Replace(" ", "");
                        }
                        // PackSn is reset to empty when no SN bytes followed the barcode. This
                        // stops a stale SN from a longer earlier reply from surviving.
                        _monitorInfo.PackSn = packsn; 
                        // Setting HasGetBarCode is one of the three flags that 0x44 needs before
                        // it publishes a pack to the UI.
                        _monitorInfo.HasGetBarCode = true;
                        lock (CommonMethod.RecStatusLock)
                            _serialPortFrmInfo.ReqestStatus = EnumObj.RequestResult.Success;
                        break;
                    // Analog reply. PacksInfoDic is rebuilt from scratch here, so the 0x44 reply
                    // that follows adds alarm data onto this fresh set.
                    case 0x42:
                        PacksInfoDic = new Dictionary<int, PackInfo>();
                        var groupNum = 1;
                        var groupAaddr = 0;
                        // When _isFf is set, byte 1 is the pack count, raised to at least 1.
                        // Otherwise there is one pack, and byte 1 is its address. If that byte is
                        // 0, the frame address is used instead.
                        if (_isFf)//FF是主机或厂商获取数量
                        {
                            groupNum = contentBuff[1];
                            if (groupNum < 1) groupNum = 1;
                        }
                        else//老版获取从机数量
                        {
                            groupNum = 1;
                            groupAaddr = contentBuff[1];
                            if (groupAaddr < 1)
                            {
                                groupAaddr = addr;
                            }
                        }
                        // When the pack count changes, UI entries with keys above the new count
                        // (up to 16) are removed. This is done under the UI dictionary lock so the
                        // display cannot keep showing packs that are gone.
                        if (_packCount != groupNum)
                        {
                            lock (UiPacksInfoDic)
                            {
                                _packCount = groupNum;
                                for (var i = 1; i <= 16; i++)
                                {
                                    if (i > groupNum && UiPacksInfoDic.ContainsKey(i))
                                    {
                                        UiPacksInfoDic.Remove(i); //删除
                                    }
                                }
                            }
                        }
                        // The first two payload bytes are the header read above. The copy holds
                        // only the per-pack blocks.
                        var contentBuffLs = new byte[contentBuff.Length - 2];
                        Array.Copy(contentBuff, 2, contentBuffLs, 0, contentBuffLs.Length);//去掉前部
                        // The remaining bytes are split evenly across the packs. For example, 100
                        // bytes for 2 packs gives 50-byte slots.
                        var eachGroupContentLength = contentBuffLs.Length / groupNum;//每组的长度
                        var pointer = 0;
                        for (int i = 1; i <= groupNum; i++)
                        {
                            // A broadcast address (0xFF) keys packs 1..groupNum. Any other address
                            // keys the single pack by groupAaddr.
                            var index = entity.CmdAdr == 0xff ? i : groupAaddr;
                            if (!PacksInfoDic.ContainsKey(index))
                            {
                                PacksInfoDic.Add(index, new PackInfo());
                            }
                            // When the length is 4 or less, no values are read. The pack is still
                            // created and marked as received.
                            if (length > 4)
                            {
                                // A cell count above 16 fails the request with a "beyond 16S"
                                // message. This stops parsing before the fixed-size data is
                                // misread.
                                var cellNum = contentBuffLs[pointer++];
                                if (cellNum > 16)
                                {
                                    _serialPortFrmInfo.Msg = LanguagePack.GetLanguageText(79.2, "beyond 16S");
                                    _serialPortFrmInfo.ReqestStatus = EnumObj.RequestResult.Fail;
                                    return;
                                }
                                PacksInfoDic[index].AnalogPackNinfo.CellCount = cellNum;
                                for (var j = 1; j <= cellNum; j++)
                                {
                                    // Cell voltages are big-endian 16-bit values, keyed
                                    // 1..cellNum. Entries with keys above the current count are
                                    // left in the dictionary.
                                    var cellValue = (ushort)((contentBuffLs[pointer++] << 8) + contentBuffLs[pointer++]);
                                    if (!PacksInfoDic[index].AnalogPackNinfo.VoltDic.ContainsKey(j))
                                    {
                                        PacksInfoDic[index].AnalogPackNinfo.VoltDic.Add(j, 0);
                                    }
                                    PacksInfoDic[index].AnalogPackNinfo.VoltDic[j] = cellValue;
                                }
                                var tmpcNum = contentBuffLs[pointer++];
                                PacksInfoDic[index].AnalogPackNinfo.TempCount = tmpcNum;
                                for (var j = 1; j <= tmpcNum; j++)
                                {
                                    var tempValue = (ushort)((contentBuffLs[pointer++] << 8) + contentBuffLs[pointer++]);
                                    if (!PacksInfoDic[index].AnalogPackNinfo.TempDic.ContainsKey(j))
                                    {
                                        PacksInfoDic[index].AnalogPackNinfo.TempDic.Add(j, 0);
                                    }

                                    PacksInfoDic[index].AnalogPackNinfo.TempDic[j] = tempValue;
                                }
                                // Current is signed, so a raw 0xFFF6 reads as -10. Total voltage
                                // is unsigned.
                                var current = (short)((contentBuffLs[pointer++] << 8) + contentBuffLs[pointer++]);
                                PacksInfoDic[index].AnalogPackNinfo.ElectricCurrent = current;
                                var totalVolt = (ushort)((contentBuffLs[pointer++] << 8) + contentBuffLs[pointer++]);
                                PacksInfoDic[index].AnalogPackNinfo.TotalVolt = totalVolt;
                                // Capacity is sent divided by 10, so it is multiplied back. For
                                // example, raw 500 gives 5000.
                                int remainCap = (ushort)((contentBuffLs[pointer++] << 8) + contentBuffLs[pointer++]);
                                remainCap = remainCap * 10;//sdk传协议时/10
                                PacksInfoDic[index].AnalogPackNinfo.RemainingCapacity = remainCap;
                                // One byte between remaining and full capacity is skipped without
                                // being stored.
                                pointer++;//方案一期接口，可不要ch_hold另两个字段
                                int fullCap = (ushort)((contentBuffLs[pointer++] << 8) + contentBuffLs[pointer++]);
                                fullCap = fullCap * 10;//sdk传协议时/10
                                PacksInfoDic[index].AnalogPackNinfo.FullyCapacity = fullCap;
                                var cycle = (ushort)((contentBuffLs[pointer++] << 8) + contentBuffLs[pointer++]);
                                PacksInfoDic[index].AnalogPackNinfo.Cycle = (int)cycle;
                                // Design capacity is also scaled by 10. It is kept as a double so
                                // the SOH division below is done in floating point.
                                double designCap = (contentBuffLs[pointer++] << 8) + contentBuffLs[pointer++];
                                designCap = designCap * 10d;
                                PacksInfoDic[index].AnalogPackNinfo.DesignCapacity = designCap;
                                // SOC is remaining over full capacity, in percent, capped at 100
                                // and rounded. For example, 5000 / 10000 gives 50. If full
                                // capacity is 0 while remaining is above 0, the result is
                                // infinity, which is capped to 100.
                                var soc = (double)remainCap / fullCap * 100;
                                if (soc > 100)//2023-05-16 满电之后soc还在增加,SOC不能超过100%
                                {
                                    soc = 100;
                                }
                                var outsoc = (ushort)Math.Round(soc, 0);
                                PacksInfoDic[index].AnalogPackNinfo.Soc = outsoc;

                                // SOH is full over design capacity, clamped to 0..100. For
                                // example, 9000 / 10000 gives 90. During the first 10 cycles it
                                // reads 100. When design capacity is 0, SOH stays 0.
                                var soh = 0d;
                                if (designCap != 0)//2023-07-12 3号新电池设计容量为0计算soh
                                {
                                    soh = fullCap / designCap * 100;
                                    if (cycle < 10)//若前10个周期,按100%算
                                    {
                                        soh = 100;
                                    }

                                    if (soh < 0) { soh = 0; }
                                    if (soh > 100) { soh = 100; }
                                }
                                var outSoh = (ushort)Math.Round(soh, 0);
                                PacksInfoDic[index].AnalogPackNinfo.Soh = outSoh;
                            }
                            // The pointer moves to the start of the next slot when a pack's fields
                            // used less than its share. For example, if pack 1 used 40 bytes of a
                            // 50-byte slot, the pointer jumps to 50.
                            pointer = Math.Max(pointer, eachGroupContentLength * index);
                            PacksInfoDic[index].AnalogPackNinfo.HasGetAnalogPack = true;
                        }
                        lock (CommonMethod.RecStatusLock)
                            _serialPortFrmInfo.ReqestStatus = EnumObj.RequestResult.Success;

                        break;
                    // Alarm reply. It is read from contentBuff starting after the two header
                    // bytes. Packs follow one after another with no fixed slots.
                    case 0x44:
                        var startPointer = 2;//单个模组返回只有数据长度,多个一包
                        groupNum = 1;
                        groupAaddr = 0;
                        // Here the pack count is not raised to 1. A count byte of 0 means the loop
                        // handles no pack.
                        if (_isFf)//FF是主机或厂商获取数量
                        {
                            groupNum = contentBuff[1];
                        }
                        else//老版获取从机数量
                        {
                            groupAaddr = contentBuff[1];
                            if (groupAaddr < 1)
                            {
                                groupAaddr = addr;
                            }
                        }
                        // The layout is decided once for the whole payload, before any pack is
                        // read.
                        var hasPtype = HasAlarmPtype(contentBuff, startPointer, groupNum);
                        List<PackInfo> paceStatusModelList = new List<PackInfo>();//UI
                        for (byte i = 1; i <= groupNum; i++)
                        {
                            var index = (byte)0;
                            // The pack key follows the same rule as 0x42. The byte cast keeps it
                            // in 0..255.
                            index = entity.CmdAdr == 0xff ? i : (byte)groupAaddr;
                            // Packs missing from the last 0x42 reply are added here. Those packs
                            // have no analog data, so they will not pass the publish check below.
                            if (!PacksInfoDic.ContainsKey(index))
                            {
                                PacksInfoDic.Add(index, new PackInfo());
                            }

                            if (length > 4)
                            {
                                PacksInfoDic[index].AlarmPackNinfo.RtnMsg = "";
                                // Each cell and each temperature has one state byte. The same
                                // 16-cell limit as 0x42 fails the request.
                                var cellNum = contentBuff[startPointer++];
                                if (cellNum > 16)
                                {
                                    _serialPortFrmInfo.Msg = LanguagePack.GetLanguageText(79.2, "beyond 16S");
                                    _serialPortFrmInfo.ReqestStatus = EnumObj.RequestResult.Fail;
                                    return;
                                }
                                PacksInfoDic[index].AlarmPackNinfo.CellCount = cellNum;
                                for (var j = 1; j <= cellNum; j++)
                                {
                                    var cellValueAlarm = contentBuff[startPointer++];
                                    if (!PacksInfoDic[index].AlarmPackNinfo.VoltAlarmDic.ContainsKey(j))
                                    {
                                        PacksInfoDic[index].AlarmPackNinfo.VoltAlarmDic.Add(j, 0);
                                    }
                                    PacksInfoDic[index].AlarmPackNinfo.VoltAlarmDic[j] = cellValueAlarm;
                                }
                                var tmpcNum = contentBuff[startPointer++];
                                PacksInfoDic[index].AlarmPackNinfo.TempCount = tmpcNum;
                                for (var j = 1; j <= tmpcNum; j++)
                                {
                                    var tempValueAlarm = contentBuff[startPointer++];
                                    if (!PacksInfoDic[index].AlarmPackNinfo.TempAlarmDic.ContainsKey(j))
                                    {
                                        PacksInfoDic[index].AlarmPackNinfo.TempAlarmDic.Add(j, 0);
                                    }
                                    PacksInfoDic[index].AlarmPackNinfo.TempAlarmDic[j] = tempValueAlarm;
                                }
                                // Three state bytes follow for charge current, total voltage and
                                // discharge current, in that order. After them come nine status
                                // bytes.
                                byte currStateRemind = contentBuff[startPointer++];//充电电流
                                PacksInfoDic[index].AlarmPackNinfo.CharCurrState = currStateRemind;
                                byte totalVoltStateRemind = contentBuff[startPointer++]; //总压
                                PacksInfoDic[index].AlarmPackNinfo.TotalVoltState = totalVoltStateRemind;
                                byte disCurrStateRemind = contentBuff[startPointer++]; //放电电流
                                PacksInfoDic[index].AlarmPackNinfo.DischarCurrState = disCurrStateRemind;
                                var status1 = contentBuff[startPointer++];
                                var status2 = contentBuff[startPointer++];
                                var status3 = contentBuff[startPointer++];
                                var status4 = contentBuff[startPointer++];
                                var status5 = contentBuff[startPointer++];
                                var status6 = contentBuff[startPointer++];
                                var status7 = contentBuff[startPointer++];
                                var status8 = contentBuff[startPointer++];
                                var status9 = contentBuff[startPointer++];
                                // The newer layout adds a Ptype byte after the nine status bytes;
                                // it is assumed when the payload does not end exactly where the
                                // older layout would. With several packs, only the last one decides
                                // IsNewSoft.
                                if (hasPtype)
                                {
                                    IsNewSoft = true;
                                    //海外新增
                                    byte Ptype = contentBuff[startPointer++];
                                    PacksInfoDic[index].AlarmPackNinfo.Ptype = Ptype;
                                }
                                else
                                {
                                    IsNewSoft = false;
                                    PacksInfoDic[index].AlarmPackNinfo.Ptype = 0;
                                }
                                PacksInfoDic[index].AlarmPackNinfo.Status1 = status1;
                                PacksInfoDic[index].AlarmPackNinfo.Status2 = status2;
                                PacksInfoDic[index].AlarmPackNinfo.Status3 = status3;
                                PacksInfoDic[index].AlarmPackNinfo.Status4 = status4;
                                PacksInfoDic[index].AlarmPackNinfo.Status5 = status5;
                                PacksInfoDic[index].AlarmPackNinfo.Status6 = status6;
                                PacksInfoDic[index].AlarmPackNinfo.Status7 = status7;
                                PacksInfoDic[index].AlarmPackNinfo.Status8 = status8;
                                PacksInfoDic[index].AlarmPackNinfo.Status9 = status9;
                                var str1 = "";
                                // Status1 bits map to protection texts. Bit 0x40 reads as reverse
                                // connection when status3 bit 0x10 is also set, and as short
                                // circuit otherwise.
                                if ((status1 & 0x80) == 0x80)
                                {
                                    str1 = str1 + LanguagePack.GetLanguageText(158.1, "充电器高压") + ",";
                                }
                                if ((status1 & 0x40) == 0x40)
                                {
                                    if ((status3 & 0x10) == 0x10)
                                    {
                                        str1 = str1 + LanguagePack.GetLanguageText(158.2, "反接") + ",";
                                    }
                                    else
                                    {
                                        str1 = str1 + LanguagePack.GetLanguageText(158, "短路") + ",";
                                    }
                                }
                                if ((status1 & 0x20) == 0x20)
                                {
                                    str1 = str1 + LanguagePack.GetLanguageText(157, "放过流") + ",";

                                }
                                if ((status1 & 0x10) == 0x10)
                                {
                                    str1 = str1 + LanguagePack.GetLanguageText(156, "充过流") + ",";
                                }
                                if ((status1 & 0x8) == 0x8)
                                {
                                    str1 = str1 + LanguagePack.GetLanguageText(155, "总体过放") + ",";
                                }
                                if ((status1 & 0x4) == 0x4)
                                {
                                    str1 = str1 + LanguagePack.GetLanguageText(154, "总体过压") + ",";
                                }
                                if ((status1 & 0x2) == 0x2)
                                {
                                    str1 = str1 + LanguagePack.GetLanguageText(153, "单体过放") + ",";
                                }
                                if ((status1 & 0x1) == 0x1)
                                {
                                    str1 = str1 + LanguagePack.GetLanguageText(152, "单体过压") + ",";
                                }
                                // Doubled commas are collapsed and the trailing comma is removed
                                // from the joined text.
                                if (!string.IsNullOrEmpty(str1))
                                {
                                    str1 = str1.Replace(",,", ",").TrimEnd(',');
                                }
                                var str2 = "";
                                // Status2 bits 0x40 down to 0x01 add further protection texts. The
                                // top bit is not checked.
                                if ((status2 & 0x40) == 0x40)
                                {
                                    str2 = str2 + LanguagePack.GetLanguageText(173) + ",";
                                }
                                if ((status2 & 0x20) == 0x20)
                                {
                                    str2 = str2 + LanguagePack.GetLanguageText(172) + ",";
                                }
                                if ((status2 & 0x10) == 0x10)
                                {
                                    str2 = str2 + LanguagePack.GetLanguageText(171.1) + ",";
                                }
                                if ((status2 & 0x8) == 0x8)
                                {
                                    str2 = str2 + LanguagePack.GetLanguageText(171.2) + ",";
                                }
                                if ((status2 & 0x4) == 0x4)
                                {
                                    str2 = str2 + LanguagePack.GetLanguageText(171.3) + ",";
                                }
                                if ((status2 & 0x2) == 0x2)
                                {
                                    str2 = str2 + LanguagePack.GetLanguageText(171.4) + ",";
                                }
                                if ((status2 & 0x1) == 0x1)
                                {
                                    str2 = str2 + LanguagePack.GetLanguageText(171.5) + ",";
                                }
                                if (!string.IsNullOrEmpty(str2))
                                {
                                    str2 = str2.Replace(",,", ",").TrimEnd(',');
                                }
                                // The protection text joins the status1 and status2 lists with a
                                // comma. When one list is empty, the other is used alone.
                                var protectStr = str1;
                                if (string.IsNullOrEmpty(protectStr))
                                {
                                    protectStr = str2;
                                }
                                if (!string.IsNullOrEmpty(str1) && !string.IsNullOrEmpty(str2))
                                {
                                    protectStr = str1 + "," + str2;
                                }
                                PacksInfoDic[index].AlarmPackNinfo.ProtectStr = protectStr;
                                var str5 = "";
                                // Status5 bits map to fault texts. Bit 0x08 is not checked.
                                // Status3, 4, 6 and 7 are stored but not turned into text.
                                if ((status5 & 0x80) == 0x80)
                                {
                                    str5 = str5 + LanguagePack.GetLanguageText(171) + ",";
                                }
                                if ((status5 & 0x40) == 0x40)
                                {
                                    str5 = str5 + LanguagePack.GetLanguageText(170) + ",";
                                }
                                if ((status5 & 0x20) == 0x20)
                                {
                                    str5 = str5 + LanguagePack.GetLanguageText(169, "采样故障") + ",";
                                }
                                if ((status5 & 0x10) == 0x10)
                                {
                                    str5 = str5 + LanguagePack.GetLanguageText(168, "电芯故障") + ",";
                                }
                                if ((status5 & 0x4) == 0x4)
                                {
                                    str5 = str5 + LanguagePack.GetLanguageText(167, "NTC故障") + ",";
                                }
                                if ((status5 & 0x2) == 0x2)
                                {
                                    str5 = str5 + LanguagePack.GetLanguageText(166, "放电MOS故障") + ",";
                                }
                                if ((status5 & 0x1) == 0x1)
                                {
                                    str5 = str5 + LanguagePack.GetLanguageText(165, "充电MOS故障") + ",";
                                }
                                if (!string.IsNullOrEmpty(str5))
                                {
                                    str5 = str5.Replace(",,", ",").TrimEnd(',');
                                }
                                PacksInfoDic[index].AlarmPackNinfo.FaultStr = str5;
                                //状态8故障
                                var str8 = "";
                                // Status8 bits 0x20 down to 0x01 map to alarm texts. Its top two
                                // bits are not checked.
                                if ((status8 & 0x20) == 0x20)
                                {
                                    str8 = str8 + LanguagePack.GetLanguageText(164.1, "放过流") + ",";
                                }
                                if ((status8 & 0x10) == 0x10)
                                {
                                    str8 = str8 + LanguagePack.GetLanguageText(164, "充过流") + ",";
                                }
                                if ((status8 & 0x8) == 0x8)
                                {
                                    str8 = str8 + LanguagePack.GetLanguageText(162, "总压低压") + ",";
                                }
                                if ((status8 & 0x4) == 0x4)
                                {
                                    str8 = str8 + LanguagePack.GetLanguageText(161, "放过压") + ",";
                                }
                                if ((status8 & 0x2) == 0x2)
                                {
                                    str8 = str8 + LanguagePack.GetLanguageText(160, "单体低压") + ",";
                                }
                                if ((status8 & 0x1) == 0x1)
                                {
                                    str8 = str8 + LanguagePack.GetLanguageText(159, "单体过压") + ",";
                                }
                                if (!string.IsNullOrEmpty(str8))
                                {
                                    str8 = str8.Replace(",,", ",").TrimEnd(',');
                                }
                                //状态9故障
                                var str9 = "";
                                // All eight bits of status9 are checked. They are joined after the
                                // status8 texts in the same way as the protection text.
                                if ((status9 & 0x80) == 0x80)
                                {
                                    str9 = str9 + LanguagePack.GetLanguageText(164.13) + ",";
                                }
                                if ((status9 & 0x40) == 0x40)
                                {
                                    str9 = str9 + LanguagePack.GetLanguageText(164.12) + ",";
                                }
                                if ((status9 & 0x20) == 0x20)
                                {
                                    str9 = str9 + LanguagePack.GetLanguageText(164.11) + ",";
                                }
                                if ((status9 & 0x10) == 0x10)
                                {
                                    str9 = str9 + LanguagePack.GetLanguageText(164.9) + ",";
                                }
                                if ((status9 & 0x8) == 0x8)
                                {
                                    str9 = str9 + LanguagePack.GetLanguageText(164.8) + ",";
                                }
                                if ((status9 & 0x4) == 0x4)
                                {
                                    str9 = str9 + LanguagePack.GetLanguageText(164.7) + ",";
                                }
                                if ((status9 & 0x2) == 0x2)
                                {
                                    str9 = str9 + LanguagePack.GetLanguageText(164.6) + ",";
                                }
                                if ((status9 & 0x1) == 0x1)
                                {
                                    str9 = str9 + LanguagePack.GetLanguageText(164.5) + ",";
                                }
                                if (!string.IsNullOrEmpty(str9))
                                {
                                    str9 = str9.Replace(",,", ",").TrimEnd(',');
                                }
                                var alarmState = str8;
                                if (string.IsNullOrEmpty(alarmState))
                                {
                                    alarmState = str9;
                                }
                                if (!string.IsNullOrEmpty(str8) && !string.IsNullOrEmpty(str9))
                                {
                                    alarmState = str8 + "," + str9;
                                }
                                PacksInfoDic[index].AlarmPackNinfo.AlarmState = alarmState;
                            }
                            // Each pack is stamped with its index, the language, the version and
                            // barcode data from _monitorInfo, and the command time. These values
                            // are the same for every pack in the reply.
                            PacksInfoDic[index].AlarmPackNinfo.HasGetAlarmPack = true;
                            PacksInfoDic[index].PackIndex = index;
                            PacksInfoDic[index].LanguageName = LanguagePack.LanguageName;
                            PacksInfoDic[index].Version = _monitorInfo.Version;
                            PacksInfoDic[index].HasGetVersion = _monitorInfo.HasGetVersion;
                            PacksInfoDic[index].Barcode = _monitorInfo.Barcode;
                            PacksInfoDic[index].PackSn = _monitorInfo.PackSn;
                            PacksInfoDic[index].HasGetBarCode = _monitorInfo.HasGetBarCode;
                            PacksInfoDic[index].CreateTime = _serialPortFrmInfo.CmdTime;
                            //生成新对象出去
                            var packInfoCopy = new PackInfo();
                            // The UI receives copies, so later replies that change PacksInfoDic do
                            // not alter what is already shown.
                            packInfoCopy = (PackInfo)ObjectCopy.Copy(PacksInfoDic[index]);
                            packInfoCopy.AnalogPackNinfo = (AnalogInfo)ObjectCopy.Copy(PacksInfoDic[index].AnalogPackNinfo);
                            packInfoCopy.AlarmPackNinfo = (AlarmInfo)ObjectCopy.Copy(PacksInfoDic[index].AlarmPackNinfo);
                            // A pack reaches the UI only when its barcode, analog data and alarm
                            // data have all been received. This means 0xC2 and 0x42 must have come
                            // before this reply.
                            if (packInfoCopy.HasGetBarCode && packInfoCopy.AnalogPackNinfo.HasGetAnalogPack && packInfoCopy.AlarmPackNinfo.HasGetAlarmPack)//如果数据没获取完 不发出去
                            {
                                lock (UiPacksInfoDic)
                                {
                                    if (!UiPacksInfoDic.ContainsKey(index))
                                    {
                                        UiPacksInfoDic.Add(index, new PackInfo());
                                    }
                                    UiPacksInfoDic[index] = packInfoCopy;
                                }
                                paceStatusModelList.Add(packInfoCopy);
                            }
                        }
                        // RealDataFormat gets only the packs published in this reply, and only
                        // when there is at least one.
                        if (paceStatusModelList.Count > 0)
                        {
                            RealDataFormat(paceStatusModelList);
                        }
                        lock (CommonMethod.RecStatusLock)
                        {
                            // The request succeeds even with no pack data. In that case the
                            // message carries a "no data" text.
                            _serialPortFrmInfo.Msg = length > 4 ? "" : LanguagePack.GetLanguageText(651.4, "无数据");
                            _serialPortFrmInfo.ReqestStatus = EnumObj.RequestResult.Success;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as reading past a payload shorter than its counts imply,
                // becomes an Error with a "protocol mismatch" message. This happens only if the
                // monitor request is still pending. The exception is always logged.
                if (_serialPortFrmInfo.OperationType == EnumObj.OperationType.Monitor && _serialPortFrmInfo.ReqestStatus == EnumObj.RequestResult.Reqesting)
                {
                    lock (CommonMethod.RecStatusLock)
                    {
                        _serialPortFrmInfo.Msg = LanguagePack.GetLanguageText(651.5, "协议不匹配");
                        _serialPortFrmInfo.ReqestStatus = EnumObj.RequestResult.Error;
                    }
                }
                _log.WriteErrorLog(ex.Message, ex);
            }
        }

        /// <summary>
        /// Walks the alarm payload as if it used the older layout: a cell count byte and its bytes,
        /// then a temperature count byte and its bytes, then 12 state and status bytes. It returns
        /// true (Ptype present) if the walk runs past the end or does not land exactly on the
        /// buffer length. For example, with start 2 and one pack, cell count 4 gives p = 7, and 2
        /// temperatures give p = 22. A 22-byte buffer returns false, and a 23-byte buffer returns
        /// true.
        /// </summary>
        private static bool HasAlarmPtype(byte[] buff, int start, int groupNum)
        {
            var p = start;
            for (var i = 0; i < groupNum; i++)
            {
                // A count byte lying beyond the buffer means the older layout cannot fit, so the
                // newer layout is assumed.
                if (p >= buff.Length) return true;
                p += 1 + buff[p];
                if (p >= buff.Length) return true;
                p += 1 + buff[p] + 12;
            }
            // With no packs, the result is true unless the buffer ends exactly at the start
            // position.
            return p != buff.Length;
        }
        #endregion
    }
}
