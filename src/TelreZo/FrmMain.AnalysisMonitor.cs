/*
 * Parses one monitor reply frame, given as ASCII hex text in entity.Data, and stores what it
 * carries in the form's shared state. The method drops the frame unless a monitor request is
 * pending. It decodes the header fields, stops early on a nonzero xxrtn, and converts the info
 * text into bytes. It then branches on the command: 0x00 gives the protocol code, 0xC5 the small
 * SN, 0xC1 the version and a check, 0xC2 the barcode and pack SN, 0x42 analog pack data and 0x44
 * alarm data. Each outcome is written to _serialPortFrmInfo.ReqestStatus under
 * CommonMethod.RecStatusLock. Order matters: the 0x00 protocol code picks the 0x42 and 0x44
 * layouts. A pack reaches UiPacksInfoDic only after 0xC2, 0x42 and 0x44 data have all arrived.
 */
using ldjdsga;
using ZenriRen;
using static ZenriRen.EnumObj;
using static TelreZo.Potocols;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;


namespace TelreZo
{
    public partial class FrmMain
    {
        /// <summary>
        /// 解析数据
        /// </summary>
        private void AnalysisMonitor(Entity entity)
        {
            // Every parse step below can throw, for example on a short frame, a bad hex pair or an
            // index past the info bytes. All such exceptions end in the outer catch, which reports
            // a protocol mismatch only while the request is still pending.
            try
            {
                #region 做初步判断

                // The frame must be a monitor reply whose command is one of the values in
                // _monitorCmdList, and _monitorInfo must exist, because several branches write
                // into it.
                bool flag = entity.OperationType == OperationType.Monitor && _monitorCmdList.ContainsValue(entity.Cmd) && _monitorInfo != null;
                // The form must be monitoring or trying to connect, and the current serial request
                // must be a monitor request still waiting for an answer. This keeps late or
                // unrelated frames from overwriting a result that is already settled.
                bool flag1 = (IsMonitoring || IsConnectTrying) && _serialPortFrmInfo.OperationType == OperationType.Monitor && _serialPortFrmInfo.ReqestStatus == RequestResult.Reqesting;

                // If either condition fails, the frame is ignored without touching the request
                // status, so the request keeps waiting for a matching reply.
                if (!(flag && flag1)) return;

                // Header fields are fixed-position pairs of ASCII hex digits. Characters 3 and 4
                // give xxadr, which is used later as the pack key fallback and for _addr.
                byte xxadr = byte.Parse(Encoding.ASCII.GetString(entity.Data, 3, 2), NumberStyles.HexNumber);
                // Characters 7 and 8 give xxrtn. Any value other than 0 takes the early-exit path
                // below.
                byte xxrtn = byte.Parse(Encoding.ASCII.GetString(entity.Data, 7, 2), NumberStyles.HexNumber);
                // Characters 9 to 12 are four hex digits read as one 16-bit value.
                ushort lenchksum = ushort.Parse(Encoding.ASCII.GetString(entity.Data, 9, 4), NumberStyles.HexNumber);
                // Only the low 12 bits are kept, so the top hex digit is dropped. For example,
                // "E00A" gives 0xE00A & 0xFFF = 10. Later branches use this value only to tell an
                // empty reply (4 or less) from one with data.
                int xxlength = lenchksum & 0xfff;

                byte[] xxinfo = new byte[] { };
                // A nonzero xxrtn ends the parse here. The info text is never decoded, and the
                // status is chosen by command.
                if (xxrtn != 0)
                {
                    // Msg and ReqestStatus are written together under the shared lock, so a reader
                    // never sees a new message paired with an old status.
                    lock (CommonMethod.RecStatusLock)
                    {
                        var xxmsg = GetMsgByRtn(xxrtn);
                        _serialPortFrmInfo.Msg = xxmsg;

                        // For the protocol query, the code becomes the "none" language text and
                        // the reply counts as a protocol error. The 0x42 and 0x44 layout switches
                        // then fall to their default branches.
                        if (entity.Cmd == 0x00)
                        {
                            Bms_protocolCode = LanguagePack.GetLanguageText(74, "无");
                            _serialPortFrmInfo.ReqestStatus = RequestResult.PrototcolError;
                        }
                        else if (entity.Cmd == 0xC5)
                        {
                            Bms_SmallSn = "";   //设置小SN为空，表示没有小小SN
                            _serialPortFrmInfo.ReqestStatus = RequestResult.Success;    //没有启用的命令，设置请求状态为成功
                        }
                        else
                        {
                            // Every other command with a nonzero xxrtn reports RTN_not_0, with the
                            // text that GetMsgByRtn returns for that code.
                            _serialPortFrmInfo.ReqestStatus = RequestResult.RTN_not_0;
                        }
                    }
                    // Nothing after this point runs for a nonzero xxrtn, so no pack or version
                    // data is updated.
                    return;
                }

                // The info text starts after the 13 header characters and excludes the last 5
                // characters of the frame. For example, a 53-character frame gives 35 info
                // characters. A frame shorter than 18 characters gives a negative length, the call
                // throws, and the outer catch handles it.
                string xxinfostr = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                // Each pair of hex characters becomes one byte. Integer division drops an odd
                // trailing character, so 35 characters give 17 bytes.
                xxinfo = new byte[xxinfostr.Length / 2];
                for (int i = 0; i < (xxinfostr.Length / 2); i++)
                {
                    try
                    {
                        // Each pair is parsed separately, so the first non-hex pair stops the
                        // whole parse.
                        xxinfo[i] = byte.Parse(xxinfostr.Substring(2 * i, 2), NumberStyles.HexNumber);
                    }
                    catch (Exception ex)
                    {
                        // A bad pair reports the parse exception's message as an Error and
                        // returns. No command branch runs on partly decoded info.
                        lock (CommonMethod.RecStatusLock)
                        {
                            _serialPortFrmInfo.Msg = ex.Message;
                            _serialPortFrmInfo.ReqestStatus = RequestResult.Error;
                        }
                        return;
                    }
                }

                #endregion

                // Commands not listed here are decoded but change nothing, and the request status
                // stays at Reqesting.
                switch (entity.Cmd)
                {
                    case 0x00:
                        // The protocol code is the info bytes read as ASCII, with NUL characters
                        // and spaces removed. Later 0x42 and 0x44 replies compare it with the
                        // Potocols constants.
                        string xxinfotemp = Encoding.ASCII.GetString(xxinfo).Replace("\0", "").Replace(" ", "");
                        Bms_protocolCode = xxinfotemp;
                        // Bms_protocolCode is stored even when it is not in SurportPotocols. The
                        // reply is then reported as a protocol error, but the stored code still
                        // drives the default layout branches.
                        if (SurportPotocols.Contains(xxinfotemp))
                        {
                            lock (CommonMethod.RecStatusLock)
                            {
                                _serialPortFrmInfo.ReqestStatus = RequestResult.Success;
                            }
                        }
                        else
                        {
                            lock (CommonMethod.RecStatusLock)
                            {
                                _serialPortFrmInfo.ReqestStatus = RequestResult.PrototcolError;
                            }
                        }
                        break;
                    case 0xC5:   //获取小xsn
                        string xxinfotemp4 = null;
                        // The small SN is the info read as ASCII, with trailing NULs trimmed and
                        // all spaces removed. An info with only NULs gives an empty string.
                        Bms_SmallSn = (xxinfotemp4 = Encoding.ASCII.GetString(xxinfo).TrimEnd('\0').Replace(" ", "")) == null ? string.Empty : xxinfotemp4;
                        lock (CommonMethod.RecStatusLock)
                        {
                            _serialPortFrmInfo.ReqestStatus = RequestResult.Success;
                        }
                        break;
                    case 0xC1:
                        // A successful version reply also records the header xxadr as the device
                        // address.
                        _addr = xxadr;
                        // The version is the first 20 info bytes as ASCII. Trailing NULs are
                        // trimmed, spaces are removed, and leading '0' characters are stripped, so
                        // "00V1.0" becomes "V1.0". Fewer than 20 info bytes make GetString throw,
                        // which the outer catch handles.
                        Bms_SoftVer = Encoding.ASCII.GetString(xxinfo, 0, 20).TrimEnd('\0').Replace(" ", "").TrimStart('0');
                        string xxsoftver = Bms_SoftVer;
                        _monitorInfo.Version = xxsoftver ?? "";
                        // _hasMosTemp is true only when the cleaned version text starts with "P".
                        // It is tested after the leading zeros are removed.
                        _hasMosTemp = xxsoftver.StartsWith("P");
                        // HasGetVersion and Version are copied into every pack that a later 0x44
                        // reply publishes.
                        _monitorInfo.HasGetVersion = true;
                        // The extra check runs only while _uhaoleng is set and communication is
                        // Normal. If _uhaoleng is set but communication is not Normal, _errorCount
                        // is left as it is.
                        if (_uhaoleng && CommStatus == Communication.Normal)
                        {
                            if (xxinfo.Length > 20)
                            {
                                // Every info byte after the 20 version bytes is passed to
                                // ewoipeo.OhYEIRJE.
                                var xximsgcheckdata = new List<byte>();
                                for (int i = 20; i < xxinfo.Length; i++)
                                {
                                    xximsgcheckdata.Add(xxinfo[i]);
                                }
                                if (ewoipeo.OhYEIRJE(xximsgcheckdata.ToArray()))
                                {
                                    // A passing check clears the counter and _uhaoleng, so later
                                    // version replies skip the check and keep the counter at 0.
                                    _errorCount = 0;
                                    _uhaoleng = false;
                                }
                                else
                                {
                                    _errorCount++;//检测错误
                                }
                            }
                            else
                            {
                                // A reply with only the 20 version bytes counts as a failed check.
                                _errorCount++;
                            }
                        }
                        else if (!_uhaoleng)
                        {
                            // Once the check is no longer required, any earlier failures are
                            // forgotten.
                            _errorCount = 0;
                        }
                        lock (CommonMethod.RecStatusLock)
                        {
                            // The reply reports ChecksumFail only after more than two failures in
                            // a row. Counts of 1 and 2 still report Success, and the third
                            // failure, with the count at 3, reports ChecksumFail.
                            _serialPortFrmInfo.ReqestStatus = _errorCount > 2 ? RequestResult.ChecksumFail : RequestResult.Success;
                        }
                        break;
                    case 0xC2:
                        // The length is read again from the raw frame. Character 10 is the high
                        // digit and characters 11 and 12 the low byte, which gives the same 12-bit
                        // value as xxlength.
                        string lenstr = Encoding.ASCII.GetString(entity.Data).Substring(10, 1);
                        string lenstr1 = Encoding.ASCII.GetString(entity.Data).Substring(11, 2);
                        // For example, "028" gives (0 << 8) + 0x28 = 40 characters, which is 20
                        // bytes. "038" gives 56 characters, which is 28 bytes.
                        int xxlength1 = ((byte.Parse(lenstr, NumberStyles.HexNumber) << 8) + byte.Parse(lenstr1, NumberStyles.HexNumber));
                        byte[] xxinfo1 = new byte[20];
                        bool isHasPackSn = false;
                        // Bytes after the first 20 are the pack SN, so 56 characters give 28 - 20
                        // = 8 SN bytes. A length below 40 makes this size negative, the allocation
                        // throws, and the outer catch reports a mismatch.
                        _packSnLength = xxlength1 / 2 - 20;
                        byte[] xxinfo2 = new byte[_packSnLength];
                        // The loop reads xxlength1 / 2 bytes from the frame itself rather than
                        // from xxinfo. The first 20 go to the barcode buffer and the rest to the
                        // SN buffer.
                        for (int i = 0; i < (xxlength1 / 2); i++)
                        {
                            if (i <= 19)
                            {
                                // Byte i sits at character 13 + 2i, the same start as the info
                                // text decoded above.
                                xxinfo1[i] = byte.Parse(Encoding.ASCII.GetString(entity.Data).Substring((i * 2) + 13, 2), NumberStyles.HexNumber);
                            }
                            else
                            {
                                // The flag is set only when the length covers more than 20 bytes.
                                // With exactly 20 bytes the pack SN stays empty.
                                isHasPackSn = true;
                                if ((i - 20) < _packSnLength)
                                {
                                    xxinfo2[i - 20] = byte.Parse(Encoding.ASCII.GetString(entity.Data).Substring((i * 2) + 13, 2), NumberStyles.HexNumber);
                                }
                            }
                        }
                        // The barcode text has NULs and spaces removed. For example, "AB 12\0\0"
                        // becomes "AB12".
                        string xxbarcode = Encoding.ASCII.GetString(xxinfo1);
                        xxbarcode = !string.IsNullOrEmpty(xxbarcode) ? xxbarcode.Replace("\0", "") : xxbarcode;
                        xxbarcode = !string.IsNullOrEmpty(xxbarcode) ? xxbarcode.Replace(" ", "") : xxbarcode;
                        _monitorInfo.Barcode = xxbarcode;
                        string packsn = "";
                        if (isHasPackSn)
                        {
                            packsn = Encoding.ASCII.GetString(xxinfo2);
                            packsn = !string.IsNullOrEmpty(packsn) ? packsn.Replace("\0", "") : packsn;
                            packsn = !string.IsNullOrEmpty(packsn) ? packsn.Replace(" ", "") : packsn;
                        }
                        // The pack SN is always overwritten, so a reply without SN bytes clears
                        // any earlier value.
                        _monitorInfo.PackSn = packsn;
                        // HasGetBarCode is one of the three flags a pack needs before a 0x44 reply
                        // publishes it.
                        _monitorInfo.HasGetBarCode = true;
                        lock (CommonMethod.RecStatusLock)
                        {
                            _serialPortFrmInfo.ReqestStatus = RequestResult.Success;
                        }
                        break;
                    case 0x42:
                        // The analog layout depends on the protocol code from an earlier 0x00
                        // reply. An unrecognised or "none" code uses the default branch, which
                        // works out SOC and SOH instead of reading them.
                        switch (Bms_protocolCode)
                        {
                            case Potocols.P_SQ_1:
                                // Each analog reply replaces the whole working dictionary. Alarm
                                // data stored by an earlier 0x44 is dropped, so a pack is
                                // published again only after the next 0x44 reply.
                                PacksInfoDic = new Dictionary<int, PackInfo>();
                                int xxpackNum = 1; int xxkey = 0;
                                // With IsFF, info[1] is the number of packs in the reply, raised
                                // to at least 1. Otherwise the reply holds one pack, and info[1]
                                // is its key, falling back to xxadr when it is 0.
                                if (IsFF)
                                {
                                    xxpackNum = xxinfo[1];
                                    if (xxpackNum < 1)
                                    {
                                        xxpackNum = 1;
                                    }
                                }
                                else
                                {
                                    xxpackNum = 1;
                                    xxkey = xxinfo[1];
                                    if (xxkey < 1)
                                    {
                                        xxkey = xxadr;
                                    }
                                }
                                // When the pack count changes, UI entries keyed above the new
                                // count are removed, checking keys 1 to 16. For example, going
                                // from 3 packs to 1 removes keys 2 and 3.
                                if (_packCount != xxpackNum)
                                {
                                    lock (UiPacksInfoDic)
                                    {
                                        _packCount = xxpackNum;
                                        for (int i = 1; i <= 16; i++)
                                        {
                                            if ((i > xxpackNum) && UiPacksInfoDic.ContainsKey(i))
                                            {
                                                UiPacksInfoDic.Remove(i);
                                            }
                                        }
                                    }
                                }
                                // The first two info bytes (info[0] and the count or key in
                                // info[1]) are skipped, and the pack records start at index 0 of
                                // packInfo.
                                byte[] packInfo = new byte[xxinfo.Length - 2];
                                Array.Copy(xxinfo, 2, packInfo, 0, packInfo.Length);
                                // Each pack gets an equal slot. For example, 98 bytes for 2 packs
                                // gives 49 bytes each, and any remainder is ignored.
                                int xxPackInfoLenth = packInfo.Length / xxpackNum;
                                int xxBeginIndex = 0;
                                for (int pi = 1; pi <= xxpackNum; pi++)
                                {
                                    int xxPackKeey = 0;
                                    // This branch picks the key from the command address in the
                                    // frame, not from IsFF. Address 0xFF numbers the packs 1..n,
                                    // and any other address uses xxkey.
                                    xxPackKeey = entity.CmdAdr == (byte)0xff ? pi : xxkey;
                                    if (!PacksInfoDic.ContainsKey(xxPackKeey))
                                    {
                                        PacksInfoDic.Add(xxPackKeey, new PackInfo());
                                    }
                                    // A length of 4 or less means the info holds no more than its
                                    // two leading bytes. The pack is then only marked as received,
                                    // with no values.
                                    if (xxlength > 4)
                                    {
                                        byte unitnum = packInfo[xxBeginIndex++];
                                        // More than 16 cells aborts the reply with the "beyond
                                        // 16S" message. A count of 0 is accepted here, and the
                                        // record then goes straight to the temperature count.
                                        if (unitnum > 16)
                                        {
                                            _serialPortFrmInfo.Msg = LanguagePack.GetLanguageText(79.2, "beyond 16S");
                                            _serialPortFrmInfo.ReqestStatus = RequestResult.RTN_not_0;
                                            return;
                                        }
                                        // Voltages are stored under cell numbers starting at 1.
                                        // Entries above the current count are kept only if the
                                        // dictionary already had them, but here it is new for
                                        // every reply.
                                        PacksInfoDic[xxPackKeey].AnalogPackNinfo.CellCount = unitnum;
                                        for (int i = 1; i <= unitnum; i++)
                                        {
                                            // Each cell voltage is two bytes, high byte first. For
                                            // example, 0x0C 0xE4 gives 3300.
                                            ushort unitVolt = (ushort)((packInfo[xxBeginIndex++] << 8) + packInfo[xxBeginIndex++]);
                                            if (!PacksInfoDic[xxPackKeey].AnalogPackNinfo.VoltDic.ContainsKey(i))
                                            {
                                                PacksInfoDic[xxPackKeey].AnalogPackNinfo.VoltDic.Add(i, 0);
                                            }
                                            PacksInfoDic[xxPackKeey].AnalogPackNinfo.VoltDic[i] = unitVolt;
                                        }

                                        // After the voltages come a temperature count and two
                                        // bytes for each temperature, high byte first.
                                        byte tempCnt = packInfo[xxBeginIndex++];
                                        PacksInfoDic[xxPackKeey].AnalogPackNinfo.TempCount = tempCnt;
                                        for (int i = 1; i <= tempCnt; i++)
                                        {
                                            ushort unitTemp = (ushort)((packInfo[xxBeginIndex++] << 8) + packInfo[xxBeginIndex++]);
                                            if (!PacksInfoDic[xxPackKeey].AnalogPackNinfo.TempDic.ContainsKey(i))
                                            {
                                                PacksInfoDic[xxPackKeey].AnalogPackNinfo.TempDic.Add(i, 0);
                                            }
                                            PacksInfoDic[xxPackKeey].AnalogPackNinfo.TempDic[i] = unitTemp;
                                        }

                                        // Current is cast to a signed 16-bit value, so 0xFF 0x38
                                        // gives -200 and negative readings survive.
                                        short curr = (short)((packInfo[xxBeginIndex++] << 8) + packInfo[xxBeginIndex++]); //电流
                                        PacksInfoDic[xxPackKeey].AnalogPackNinfo.ElectricCurrent = curr;

                                        ushort totalvolt = (ushort)((packInfo[xxBeginIndex++] << 8) + packInfo[xxBeginIndex++]); //总压
                                        PacksInfoDic[xxPackKeey].AnalogPackNinfo.TotalVolt = totalvolt;

                                        // Capacities are sent divided by 10 and multiplied back
                                        // here. For example, 0x01 0xF4 gives 500, stored as 5000.
                                        int rm_cap = (ushort)((packInfo[xxBeginIndex++] << 8) + packInfo[xxBeginIndex++]); //剩余容量
                                        rm_cap *= 10;
                                        PacksInfoDic[xxPackKeey].AnalogPackNinfo.RemainingCapacity = rm_cap;

                                        // One byte between remaining and full capacity is skipped
                                        // and not stored.
                                        xxBeginIndex++;
                                        int all_cap = (ushort)((packInfo[xxBeginIndex++] << 8) + packInfo[xxBeginIndex++]);  //满充容量
                                        all_cap *= 10;
                                        PacksInfoDic[xxPackKeey].AnalogPackNinfo.FullyCapacity = all_cap;

                                        ushort cycle = (ushort)((packInfo[xxBeginIndex++] << 8) + packInfo[xxBeginIndex++]);  //循坏次数
                                        PacksInfoDic[xxPackKeey].AnalogPackNinfo.Cycle = cycle;

                                        // Design capacity is kept as a double, but it is still the
                                        // two-byte value times 10.
                                        double totalcap = (packInfo[xxBeginIndex++] << 8) + packInfo[xxBeginIndex++];   //单个设计容量
                                        totalcap *= 10;
                                        PacksInfoDic[xxPackKeey].AnalogPackNinfo.DesignCapacity = totalcap;

                                        ushort soc = (ushort)packInfo[xxBeginIndex++];          //soc  百分比
                                        PacksInfoDic[xxPackKeey].AnalogPackNinfo.Soc = soc;
                                        // Eight bytes are stepped over between SOC and SOH without
                                        // being read.
                                        xxBeginIndex = xxBeginIndex + 4;    //放电截至 4
                                        xxBeginIndex = xxBeginIndex + 4;    //充电截至 4
                                        ushort soh = (ushort)packInfo[xxBeginIndex++];   //soh
                                        PacksInfoDic[xxPackKeey].AnalogPackNinfo.Soh = soh;
                                    }
                                    // The cursor moves forward to the end of this pack's slot, key
                                    // × slot length. For example, a pack 1 parse ending at 45 with
                                    // 49-byte slots moves to 49, where pack 2 starts. The loop
                                    // never moves the cursor back.
                                    while (xxBeginIndex < (xxPackInfoLenth * xxPackKeey))
                                    {
                                        xxBeginIndex++;
                                    }
                                    // This flag is set even for an empty reply. A following 0x44
                                    // reply needs it before it will publish the pack.
                                    PacksInfoDic[xxPackKeey].AnalogPackNinfo.HasGetAnalogPack = true;
                                }
                                lock (CommonMethod.RecStatusLock)
                                {
                                    _serialPortFrmInfo.ReqestStatus = RequestResult.Success;
                                }
                                break;
                            case Potocols.P_SQ_1_02:
                            case Potocols.P_SQ_1_04:
                            case Potocols.P_SQ_1_05:
                            case Potocols.P_SQ_1_07:
                            case Potocols.P_SQ_2_0:
                                // The 1.02 to 2.0 family uses the same frame but adds balance
                                // readings and, for 2.0, a four-byte total voltage.
                                PacksInfoDic = new Dictionary<int, PackInfo>();
                                int xxpackNum2 = 1; int xxkey2 = 0;
                                // Unlike P_SQ_1 and the default branch, the count and key from
                                // info[1] are not adjusted here. A count of 0 makes the slot
                                // division throw, and the outer catch handles it.
                                if (IsFF)
                                {
                                    xxpackNum2 = xxinfo[1];
                                }
                                else
                                {
                                    xxpackNum2 = 1;
                                    xxkey2 = xxinfo[1];
                                }
                                if (_packCount != xxpackNum2)
                                {
                                    lock (UiPacksInfoDic)
                                    {
                                        _packCount = xxpackNum2;
                                        for (int i = 1; i <= 16; i++)
                                        {
                                            if ((i > xxpackNum2) && UiPacksInfoDic.ContainsKey(i))
                                            {
                                                UiPacksInfoDic.Remove(i);
                                            }
                                        }
                                    }
                                }

                                byte[] packInfo2 = new byte[xxinfo.Length - 2];
                                Array.Copy(xxinfo, 2, packInfo2, 0, packInfo2.Length);
                                int xxPackInfoLenth2 = packInfo2.Length / xxpackNum2;
                                int xxBeginIndex2 = 0;
                                for (int pi = 1; pi <= xxpackNum2; pi++)
                                {
                                    int xxPackKeey2 = 0;
                                    // Here the key depends on IsFF, matching how the count was
                                    // chosen. PackKey is stored on the new entry as well.
                                    xxPackKeey2 = IsFF ? pi : xxkey2;
                                    if (!PacksInfoDic.ContainsKey(xxPackKeey2))
                                    {
                                        PacksInfoDic.Add(xxPackKeey2, new PackInfo() { PackKey = xxPackKeey2 });
                                    }
                                    if (xxlength > 4)
                                    {
                                        byte unitnum = packInfo2[xxBeginIndex2++];
                                        // Only 0 and 0xFF are rejected as cell counts in this
                                        // family, so counts above 16 up to 254 are read. The
                                        // message text is the same one used for the over-16 case.
                                        if (unitnum == 0 || unitnum == 0xff)
                                        {
                                            _serialPortFrmInfo.Msg = LanguagePack.GetLanguageText(79.2, "beyond 16S");
                                            _serialPortFrmInfo.ReqestStatus = RequestResult.RTN_not_0;
                                            return;
                                        }
                                        PacksInfoDic[xxPackKeey2].AnalogPackNinfo.CellCount = unitnum;
                                        for (int i = 1; i <= unitnum; i++)
                                        {
                                            ushort unitVolt = (ushort)((packInfo2[xxBeginIndex2++] << 8) + packInfo2[xxBeginIndex2++]);
                                            if (!PacksInfoDic[xxPackKeey2].AnalogPackNinfo.VoltDic.ContainsKey(i))
                                            {
                                                PacksInfoDic[xxPackKeey2].AnalogPackNinfo.VoltDic.Add(i, unitVolt);
                                            }
                                            PacksInfoDic[xxPackKeey2].AnalogPackNinfo.VoltDic[i] = unitVolt;
                                        }

                                        byte tempCnt = packInfo2[xxBeginIndex2++];
                                        PacksInfoDic[xxPackKeey2].AnalogPackNinfo.TempCount = tempCnt;
                                        for (int i = 1; i <= tempCnt; i++)
                                        {
                                            ushort unitTemp = (ushort)((packInfo2[xxBeginIndex2++] << 8) + packInfo2[xxBeginIndex2++]);
                                            if (!PacksInfoDic[xxPackKeey2].AnalogPackNinfo.TempDic.ContainsKey(i))
                                            {
                                                PacksInfoDic[xxPackKeey2].AnalogPackNinfo.TempDic.Add(i, unitTemp);
                                            }
                                            PacksInfoDic[xxPackKeey2].AnalogPackNinfo.TempDic[i] = unitTemp;
                                        }

                                        short curr = (short)((packInfo2[xxBeginIndex2++] << 8) + packInfo2[xxBeginIndex2++]); //电流
                                        PacksInfoDic[xxPackKeey2].AnalogPackNinfo.ElectricCurrent = curr;
                                        double totalvolt = 0;//总压
                                        // Protocol 2.0 sends total voltage as four bytes, high
                                        // byte first. The other members of this family send two
                                        // bytes.
                                        switch (Bms_protocolCode)
                                        {
                                            case Potocols.P_SQ_2_0:
                                                // For example, 0x00 0x00 0xD2 0xF0 gives 54000.
                                                totalvolt = (packInfo2[xxBeginIndex2++] << 24) + (packInfo2[xxBeginIndex2++] << 16) + (packInfo2[xxBeginIndex2++] << 8) + packInfo2[xxBeginIndex2++];
                                                break;
                                            default:
                                                totalvolt = (ushort)((packInfo2[xxBeginIndex2++] << 8) + packInfo2[xxBeginIndex2++]);
                                                break;
                                        }
                                        PacksInfoDic[xxPackKeey2].AnalogPackNinfo.TotalVolt = totalvolt;

                                        int rm_cap = (ushort)((packInfo2[xxBeginIndex2++] << 8) + packInfo2[xxBeginIndex2++]); //剩余容量
                                        rm_cap *= 10;
                                        PacksInfoDic[xxPackKeey2].AnalogPackNinfo.RemainingCapacity = rm_cap;

                                        // The same single skipped byte as in the other layouts
                                        // sits between remaining and full capacity.
                                        xxBeginIndex2++;
                                        int all_cap = (ushort)((packInfo2[xxBeginIndex2++] << 8) + packInfo2[xxBeginIndex2++]);  //满充容量
                                        all_cap *= 10;
                                        PacksInfoDic[xxPackKeey2].AnalogPackNinfo.FullyCapacity = all_cap;

                                        ushort cycle = (ushort)((packInfo2[xxBeginIndex2++] << 8) + packInfo2[xxBeginIndex2++]);  //循坏次数
                                        PacksInfoDic[xxPackKeey2].AnalogPackNinfo.Cycle = cycle;

                                        double totalcap = (packInfo2[xxBeginIndex2++] << 8) + packInfo2[xxBeginIndex2++];   //单个设计容量
                                        totalcap *= 10;
                                        PacksInfoDic[xxPackKeey2].AnalogPackNinfo.DesignCapacity = totalcap;

                                        ushort soc = (ushort)packInfo2[xxBeginIndex2++];          //soc  百分比
                                        PacksInfoDic[xxPackKeey2].AnalogPackNinfo.Soc = soc;
                                        xxBeginIndex2 = xxBeginIndex2 + 4;    //放电截至 4
                                        xxBeginIndex2 = xxBeginIndex2 + 4;    //充电截至 4
                                        ushort soh = (ushort)packInfo2[xxBeginIndex2++];   //soh
                                        PacksInfoDic[xxPackKeey2].AnalogPackNinfo.Soh = soh;
                                        // Balance voltage is an unsigned two-byte value in
                                        // hundredths, so 0x01 0x2C gives 300, stored as 3.00.
                                        PacksInfoDic[xxPackKeey2].AnalogPackNinfo.Vbat_volt = Math.Round((ushort)((packInfo2[xxBeginIndex2++] << 8) + packInfo2[xxBeginIndex2++]) * 0.01, 2);//均衡电压
                                        // Balance current is signed in hundredths, so 0xFF 0x9C
                                        // gives -100, stored as -1.00.
                                        PacksInfoDic[xxPackKeey2].AnalogPackNinfo.SecondaryCurr = Math.Round((short)((packInfo2[xxBeginIndex2++] << 8) + packInfo2[xxBeginIndex2++]) * 0.01, 2);//均衡电流
                                    }
                                    // This aligns to the slot end the same way as the P_SQ_1
                                    // branch, with the slot length worked out from packInfo2.
                                    while (xxBeginIndex2 < (xxPackInfoLenth2 * xxPackKeey2))
                                    {
                                        xxBeginIndex2++;
                                    }
                                    PacksInfoDic[xxPackKeey2].AnalogPackNinfo.HasGetAnalogPack = true;
                                }
                                lock (CommonMethod.RecStatusLock)
                                {
                                    _serialPortFrmInfo.ReqestStatus = RequestResult.Success;
                                }
                                break;
                            default:
                                // Used for every protocol code not named above, including the
                                // "none" text set after a failed 0x00 reply. The records carry no
                                // SOC, SOH or skipped bytes, so those two values are worked out
                                // from capacities.
                                PacksInfoDic = new Dictionary<int, PackInfo>();
                                int xxpackNum1 = 1; int xxkey1 = 0;
                                if (IsFF)
                                {
                                    // As in P_SQ_1, the count is raised to at least 1, and a zero
                                    // key falls back to xxadr.
                                    xxpackNum1 = xxinfo[1];
                                    if (xxpackNum1 < 1)
                                    {
                                        xxpackNum1 = 1;
                                    }
                                }
                                else
                                {
                                    xxpackNum1 = 1;
                                    xxkey1 = xxinfo[1];
                                    if (xxkey1 < 1)
                                    {
                                        xxkey1 = xxadr;
                                    }
                                }
                                if (_packCount != xxpackNum1)
                                {
                                    lock (UiPacksInfoDic)
                                    {
                                        _packCount = xxpackNum1;
                                        for (int i = 1; i <= 16; i++)
                                        {
                                            if ((i > xxpackNum1) && UiPacksInfoDic.ContainsKey(i))
                                            {
                                                UiPacksInfoDic.Remove(i);
                                            }
                                        }
                                    }
                                }
                                byte[] packInfo1 = new byte[xxinfo.Length - 2];
                                Array.Copy(xxinfo, 2, packInfo1, 0, packInfo1.Length);
                                int xxPackInfoLenth1 = packInfo1.Length / xxpackNum1;
                                int xxBeginIndex1 = 0;
                                for (int pi = 1; pi <= xxpackNum1; pi++)
                                {
                                    int xxPackKeey1 = 0;
                                    // As in P_SQ_1, the key follows the frame's command address
                                    // rather than IsFF.
                                    xxPackKeey1 = entity.CmdAdr == (byte)0xff ? pi : xxkey1;
                                    if (!PacksInfoDic.ContainsKey(xxPackKeey1))
                                    {
                                        PacksInfoDic.Add(xxPackKeey1, new PackInfo());
                                    }
                                    if (xxlength > 4)
                                    {
                                        byte unitnum = packInfo1[xxBeginIndex1++];
                                        // As in P_SQ_1, only counts above 16 are rejected.
                                        if (unitnum > 16)
                                        {
                                            _serialPortFrmInfo.Msg = LanguagePack.GetLanguageText(79.2, "beyond 16S");
                                            _serialPortFrmInfo.ReqestStatus = RequestResult.RTN_not_0;
                                            return;
                                        }
                                        PacksInfoDic[xxPackKeey1].AnalogPackNinfo.CellCount = unitnum;
                                        for (int i = 1; i <= unitnum; i++)
                                        {
                                            ushort unitVolt = (ushort)((packInfo1[xxBeginIndex1++] << 8) + packInfo1[xxBeginIndex1++]);
                                            if (!PacksInfoDic[xxPackKeey1].AnalogPackNinfo.VoltDic.ContainsKey(i))
                                            {
                                                PacksInfoDic[xxPackKeey1].AnalogPackNinfo.VoltDic.Add(i, 0);
                                            }
                                            PacksInfoDic[xxPackKeey1].AnalogPackNinfo.VoltDic[i] = unitVolt;
                                        }

                                        byte tempCnt = packInfo1[xxBeginIndex1++];
                                        PacksInfoDic[xxPackKeey1].AnalogPackNinfo.TempCount = tempCnt;
                                        for (int i = 1; i <= tempCnt; i++)
                                        {
                                            ushort unitTemp = (ushort)((packInfo1[xxBeginIndex1++] << 8) + packInfo1[xxBeginIndex1++]);
                                            if (!PacksInfoDic[xxPackKeey1].AnalogPackNinfo.TempDic.ContainsKey(i))
                                            {
                                                PacksInfoDic[xxPackKeey1].AnalogPackNinfo.TempDic.Add(i, 0);
                                            }
                                            PacksInfoDic[xxPackKeey1].AnalogPackNinfo.TempDic[i] = unitTemp;
                                        }

                                        short curr = (short)((packInfo1[xxBeginIndex1++] << 8) + packInfo1[xxBeginIndex1++]); //电流
                                        PacksInfoDic[xxPackKeey1].AnalogPackNinfo.ElectricCurrent = curr;

                                        ushort totalvolt = (ushort)((packInfo1[xxBeginIndex1++] << 8) + packInfo1[xxBeginIndex1++]); //总压
                                        PacksInfoDic[xxPackKeey1].AnalogPackNinfo.TotalVolt = totalvolt;

                                        int rm_cap = (ushort)((packInfo1[xxBeginIndex1++] << 8) + packInfo1[xxBeginIndex1++]); //剩余容量
                                        rm_cap *= 10;
                                        PacksInfoDic[xxPackKeey1].AnalogPackNinfo.RemainingCapacity = rm_cap;

                                        // Only one byte is skipped here. After design capacity the
                                        // record ends, and the slot alignment below steps over
                                        // anything that follows.
                                        xxBeginIndex1++;
                                        int all_cap = (ushort)((packInfo1[xxBeginIndex1++] << 8) + packInfo1[xxBeginIndex1++]);  //满充容量
                                        all_cap *= 10;
                                        PacksInfoDic[xxPackKeey1].AnalogPackNinfo.FullyCapacity = all_cap;

                                        ushort cycle = (ushort)((packInfo1[xxBeginIndex1++] << 8) + packInfo1[xxBeginIndex1++]);  //循坏次数
                                        PacksInfoDic[xxPackKeey1].AnalogPackNinfo.Cycle = cycle;

                                        double totalcap = (packInfo1[xxBeginIndex1++] << 8) + packInfo1[xxBeginIndex1++];   //单个设计容量
                                        totalcap *= 10;
                                        PacksInfoDic[xxPackKeey1].AnalogPackNinfo.DesignCapacity = totalcap;

                                        //soc自动算出来的
                                        double socd = ((double)rm_cap / (double)all_cap) * 100;
                                        // SOC is remaining over full capacity as a percentage,
                                        // capped at 100. For example, 5000 / 10000 gives 50, and
                                        // 5000 / 4000 gives 125, capped to 100. A positive
                                        // remaining capacity over a zero full capacity gives
                                        // infinity, which is also capped.
                                        if (socd > 100)
                                        {
                                            socd = 100;
                                        }
                                        // The percentage is rounded to a whole number before it is
                                        // stored as SOC.
                                        ushort soc = (ushort)Math.Round(socd, 0);
                                        PacksInfoDic[xxPackKeey1].AnalogPackNinfo.Soc = soc;

                                        //自动计算soh
                                        double soh1 = 0;
                                        // SOH is worked out only when a design capacity was sent.
                                        // Otherwise it stays 0.
                                        if (totalcap != 0)
                                        {
                                            // For example, 9000 full over 10000 design with 50
                                            // cycles gives 90. With fewer than 10 cycles the value
                                            // becomes 100 whatever the ratio.
                                            soh1 = ((double)all_cap / (double)totalcap) * 100;
                                            //循环低于10次，直接给100%
                                            if (cycle < 10)
                                            {
                                                soh1 = 100;
                                            }
                                            //给自动算出来的soh判断一下底限
                                            if (soh1 < 0)
                                            {
                                                soh1 = 0;
                                            }
                                            if (soh1 > 100)
                                            {
                                                soh1 = 100;
                                            }
                                        }
                                        // After clamping to 0 to 100, the value is rounded to a
                                        // whole percent.
                                        ushort soh = (ushort)Math.Round(soh1, 0);
                                        PacksInfoDic[xxPackKeey1].AnalogPackNinfo.Soh = soh;
                                    }
                                    // This aligns to the slot end the same way, using
                                    // xxPackInfoLenth1 and the chosen key.
                                    while (xxBeginIndex1 < (xxPackInfoLenth1 * xxPackKeey1))
                                    {
                                        xxBeginIndex1++;
                                    }
                                    PacksInfoDic[xxPackKeey1].AnalogPackNinfo.HasGetAnalogPack = true;
                                }
                                lock (CommonMethod.RecStatusLock)
                                {
                                    _serialPortFrmInfo.ReqestStatus = RequestResult.Success;
                                }
                                break;
                        }
                        break;
                    case 0x44:
                        // Alarm records are read with one running offset across the whole info.
                        // Index 2 is the first pack's cell count, after the two leading bytes.
                        int offset = 2;
                        int xxpackNum3 = 1; int xxkey3 = 0;
                        // As in the 1.02 family, the count or key comes from info[1] without
                        // adjustment.
                        if (IsFF)
                        {
                            xxpackNum3 = xxinfo[1];
                        }
                        else
                        {
                            xxpackNum3 = 1;
                            xxkey3 = xxinfo[1];
                        }
                        // The layout test gets a copy of offset, so the parse below still starts
                        // at 2. It is decided once for the whole reply, and every pack is read the
                        // same way.
                        bool hasPtype = HasAlarmPtype(xxinfo, offset, xxpackNum3);
                        // Collects the packs that are complete in this reply, so the caller gets
                        // only those.
                        List<PackInfo> xxuiList = new List<PackInfo>();
                        for (int i = 1; i <= xxpackNum3; i++)
                        {
                            int xxkey4 = 0;
                            if (IsFF)
                            {
                                xxkey4 = i;
                            }
                            else
                            {
                                xxkey4 = xxkey3;
                            }
                            // Alarm data is merged into the dictionary built by the latest 0x42
                            // reply. A key not seen there gets a fresh PackInfo without analog
                            // data, so it fails the publish test below.
                            if (!PacksInfoDic.ContainsKey(xxkey4))
                            {
                                PacksInfoDic.Add(xxkey4, new PackInfo());
                            }
                            if (xxlength > 4)
                            {
                                // The return message is reset for each pack before its alarm bytes
                                // are read.
                                PacksInfoDic[xxkey4].AlarmPackNinfo.RtnMsg = "";
                                byte unitnum = xxinfo[offset++];    //告警电池数
                                // A cell count of 0 or 0xFF aborts the whole reply with the shared
                                // message, including packs already merged earlier in this loop.
                                if (unitnum == 0 || unitnum == 0xff)
                                {
                                    _serialPortFrmInfo.Msg = LanguagePack.GetLanguageText(79.2, "beyond 16S");
                                    _serialPortFrmInfo.ReqestStatus = RequestResult.RTN_not_0;
                                    return;
                                }

                                PacksInfoDic[xxkey4].AlarmPackNinfo.CellCount = unitnum;
                                for (int j = 1; j <= unitnum; j++)
                                {
                                    // Alarm records use one byte per cell and per temperature,
                                    // unlike the two-byte analog values.
                                    byte unitVolt = xxinfo[offset++];    //电压告警
                                    if (PacksInfoDic[xxkey4].AlarmPackNinfo.VoltAlarmDic.ContainsKey(j))
                                    {
                                        PacksInfoDic[xxkey4].AlarmPackNinfo.VoltAlarmDic[j] = unitVolt;
                                    }
                                    else
                                    {
                                        PacksInfoDic[xxkey4].AlarmPackNinfo.VoltAlarmDic.Add(j, unitVolt);
                                    }
                                }

                                // The temperature count follows the cell alarm bytes.
                                byte tempCnt = xxinfo[offset++];  //温度数
                                PacksInfoDic[xxkey4].AlarmPackNinfo.TempCount = tempCnt;
                                for (int j = 1; j <= tempCnt; j++)
                                {
                                    byte unitTemp = xxinfo[offset++];   //温度告警
                                    if (PacksInfoDic[xxkey4].AlarmPackNinfo.TempAlarmDic.ContainsKey(j))
                                    {
                                        PacksInfoDic[xxkey4].AlarmPackNinfo.TempAlarmDic[j] = unitTemp;
                                    }
                                    else
                                    {
                                        PacksInfoDic[xxkey4].AlarmPackNinfo.TempAlarmDic.Add(j, unitTemp);
                                    }
                                }
                                //以下告警点一个字节代表七个告警点  bit 1代表告警  0代表无告警
                                byte curr = xxinfo[offset++];    //电流告警 
                                PacksInfoDic[xxkey4].AlarmPackNinfo.CharCurrState = curr;

                                byte totalVoltState = xxinfo[offset++];  //总体压保护
                                PacksInfoDic[xxkey4].AlarmPackNinfo.TotalVoltState = totalVoltState;

                                byte dischar = xxinfo[offset++];    //放电电流告警
                                PacksInfoDic[xxkey4].AlarmPackNinfo.DischarCurrState = dischar;

                                // Status bytes 1 to 5, balance 1 and 2, and the soft fault and
                                // soft protection bytes come in this fixed order. HasAlarmPtype
                                // counts the same 12 bytes.
                                byte status1 = xxinfo[offset++];    //状态1
                                byte status2 = xxinfo[offset++];    //状态2
                                byte status3 = xxinfo[offset++];    //状态3
                                byte status4 = xxinfo[offset++];    //状态4
                                byte status5 = xxinfo[offset++];    //状态5
                                byte balance1 = xxinfo[offset++];    //均衡1
                                byte balance2 = xxinfo[offset++];    //均衡2
                                byte balance3 = 0;
                                // Only protocol 2.0 has a third balance byte, which HasAlarmPtype
                                // counts as its 13th status byte. Other protocols store 0.
                                switch (Bms_protocolCode)   //均衡3
                                {
                                    case Potocols.P_SQ_2_0:
                                        balance3 = xxinfo[offset++];
                                        break;
                                    default:
                                        break;
                                }
                                byte statusA = xxinfo[offset++];    //软故障
                                byte statusB = xxinfo[offset++];    //软保护

                                byte ptpe = 0;
                                byte certificationFault = 0;

                                // Newer firmware adds bytes after the soft protection byte: first
                                // the pack type, then, for the 1.02-2.0 family only, a
                                // certification fault byte. They are assumed when the packs do not
                                // end exactly where the older layout would. Without them the pack
                                // type and certification fault stay 0.
                                if (hasPtype)
                                {
                                    IsNewSoft = true;
                                    ptpe = xxinfo[offset++];
                                    PacksInfoDic[xxkey4].AlarmPackNinfo.Ptype = ptpe;
                                    bool t1 = Bms_protocolCode == Potocols.P_SQ_1_02 || Bms_protocolCode == Potocols.P_SQ_1_04
                                        || Bms_protocolCode == Potocols.P_SQ_1_05 || Bms_protocolCode == Potocols.P_SQ_1_07
                                        || Bms_protocolCode == Potocols.P_SQ_2_0;
                                    if (t1)
                                    {
                                        certificationFault = xxinfo[offset++];
                                    }
                                }
                                else
                                {
                                    IsNewSoft = false;
                                    PacksInfoDic[xxkey4].AlarmPackNinfo.Ptype = 0;
                                }

                                // Without the newer layout, or for protocols outside the 1.02 to
                                // 2.0 family, this stays 0 and adds no fault text.
                                PacksInfoDic[xxkey4].AlarmPackNinfo.CertificationFault = certificationFault;

                                // The raw status bytes are kept alongside the decoded strings
                                // below.
                                PacksInfoDic[xxkey4].AlarmPackNinfo.Status1 = status1;
                                PacksInfoDic[xxkey4].AlarmPackNinfo.Status2 = status2;
                                PacksInfoDic[xxkey4].AlarmPackNinfo.Status3 = status3;
                                PacksInfoDic[xxkey4].AlarmPackNinfo.Status4 = status4;
                                PacksInfoDic[xxkey4].AlarmPackNinfo.Status5 = status5;
                                PacksInfoDic[xxkey4].AlarmPackNinfo.Status6_balance1 = balance1;
                                PacksInfoDic[xxkey4].AlarmPackNinfo.Status7_balance2 = balance2;
                                PacksInfoDic[xxkey4].AlarmPackNinfo.Balance3 = balance3;
                                PacksInfoDic[xxkey4].AlarmPackNinfo.Status8 = statusA;
                                PacksInfoDic[xxkey4].AlarmPackNinfo.Status9 = statusB;
                                //状态1
                                string xxprotecgst1 = string.Empty;
                                // Status 1 bits are read from high to low, each adding its
                                // language text and a comma. For example, 0x05 adds total
                                // overvoltage, then cell overvoltage.
                                if ((status1 & 0x80) == 0x80)
                                {
                                    xxprotecgst1 += (LanguagePack.GetLanguageText(158.1, "充电器高压") + ",");
                                }
                                if ((status1 & 0x40) == 0x40)
                                {
                                    // Bit 0x40 is reported as short circuit, or as reverse
                                    // connection when status 3 has bit 0x10 set.
                                    if ((status3 & 0x10) != 0x10)
                                    {
                                        xxprotecgst1 += (LanguagePack.GetLanguageText(158, "短路") + ",");
                                    }
                                    else
                                    {
                                        xxprotecgst1 += (LanguagePack.GetLanguageText(158.2, "反接") + ",");
                                    }
                                }
                                if ((status1 & 0x20) == 0x20)
                                {
                                    xxprotecgst1 += (LanguagePack.GetLanguageText(157, "放过流") + ",");
                                }
                                if ((status1 & 0x10) == 0x10)
                                {
                                    xxprotecgst1 += (LanguagePack.GetLanguageText(156, "充过流") + ",");
                                }
                                if ((status1 & 0x08) == 0x08)
                                {
                                    xxprotecgst1 += (LanguagePack.GetLanguageText(155, "总体过放") + ",");
                                }
                                if ((status1 & 0x04) == 0x04)
                                {
                                    xxprotecgst1 += (LanguagePack.GetLanguageText(154, "总体过压") + ",");
                                }
                                if ((status1 & 0x02) == 0x02)
                                {
                                    xxprotecgst1 += (LanguagePack.GetLanguageText(153, "单体过放") + ",");
                                }
                                if ((status1 & 0x01) == 0x01)
                                {
                                    xxprotecgst1 += (LanguagePack.GetLanguageText(152, "单体过压") + ",");
                                }

                                // Removes one round of doubled commas, which appear when a
                                // language text is empty, and drops the trailing comma.
                                if (!string.IsNullOrEmpty(xxprotecgst1))
                                {
                                    xxprotecgst1 = xxprotecgst1.Replace(",,", ",").TrimEnd(',');
                                }
                                //状态2
                                string xxprotecgst2 = string.Empty;
                                // Status 2 uses bits 0x40 to 0x01. Bit 0x80 adds nothing, and
                                // these texts have no default fallback.
                                if ((status2 & 0x40) == 0x40)
                                {
                                    xxprotecgst2 += (LanguagePack.GetLanguageText(173) + ",");
                                }
                                if ((status2 & 0x20) == 0x20)
                                {
                                    xxprotecgst2 += (LanguagePack.GetLanguageText(172) + ",");
                                }
                                if ((status2 & 0x10) == 0x10)
                                {
                                    xxprotecgst2 += (LanguagePack.GetLanguageText(171.1) + ",");
                                }
                                if ((status2 & 0x08) == 0x08)
                                {
                                    xxprotecgst2 += (LanguagePack.GetLanguageText(171.2) + ",");
                                }
                                if ((status2 & 0x04) == 0x04)
                                {
                                    xxprotecgst2 += (LanguagePack.GetLanguageText(171.3) + ",");
                                }
                                if ((status2 & 0x02) == 0x02)
                                {
                                    xxprotecgst2 += (LanguagePack.GetLanguageText(171.4) + ",");
                                }
                                if ((status2 & 0x01) == 0x01)
                                {
                                    xxprotecgst2 += (LanguagePack.GetLanguageText(171.5) + ",");
                                }
                                if (!string.IsNullOrEmpty(xxprotecgst2))
                                {
                                    xxprotecgst2 = xxprotecgst2.Replace(",,", ",").TrimEnd(',');
                                }
                                // The protection string joins the two parts with a comma when both
                                // are non-empty, uses whichever one exists otherwise, and is empty
                                // when both are. For example, "a" and "b" give "a,b".
                                string xxprotecgst = xxprotecgst1;
                                if (string.IsNullOrEmpty(xxprotecgst))
                                {
                                    xxprotecgst = xxprotecgst2;
                                }
                                if (!string.IsNullOrEmpty(xxprotecgst1) && (!string.IsNullOrEmpty(xxprotecgst2)))
                                {
                                    xxprotecgst = xxprotecgst1 + "," + xxprotecgst2;
                                }
                                PacksInfoDic[xxkey4].AlarmPackNinfo.ProtectStr = xxprotecgst;

                                //状态5 故障
                                string pState3 = "";
                                // Status 5 maps to fault texts. Bit 0x08 has no mapping and is
                                // ignored.
                                if ((status5 & 0x80) == 0x80)
                                {
                                    pState3 = pState3 + LanguagePack.GetLanguageText(171) + ",";
                                }
                                if ((status5 & 0x40) == 0x40)
                                {
                                    pState3 = pState3 + LanguagePack.GetLanguageText(170) + ",";
                                }
                                if ((status5 & 0x20) == 0x20)
                                {
                                    pState3 = pState3 + LanguagePack.GetLanguageText(169, "采样故障") + ",";
                                }
                                if ((status5 & 0x10) == 0x10)
                                {
                                    pState3 = pState3 + LanguagePack.GetLanguageText(168, "电芯故障") + ",";
                                }
                                if ((status5 & 0x04) == 0x04)
                                {
                                    pState3 = pState3 + LanguagePack.GetLanguageText(167, "NTC故障") + ",";
                                }
                                if ((status5 & 0x02) == 0x02)
                                {
                                    pState3 = pState3 + LanguagePack.GetLanguageText(166, "放电MOS故障") + ",";
                                }
                                if ((status5 & 0x01) == 0x01)
                                {
                                    pState3 = pState3 + LanguagePack.GetLanguageText(165, "充电MOS故障") + ",";
                                }

                                // Certification fault bits add to the same fault string. Bit 0x08
                                // and bits above 0x20 are not mapped.
                                if ((certificationFault & 0x01) == 0x01)
                                {
                                    pState3 = pState3 + LanguagePack.GetLanguageText(176, "总压故障") + ",";//总压故障
                                }
                                if ((certificationFault & 0x02) == 0x02)
                                {
                                    pState3 = pState3 + LanguagePack.GetLanguageText(176.1, "温差故障") + ",";//温差故障
                                }
                                if ((certificationFault & 0x04) == 0x04)
                                {
                                    pState3 = pState3 + LanguagePack.GetLanguageText(176.2, "检流电阻故障") + ",";//检流电阻故障
                                }
                                if ((certificationFault & 0x10) == 0x10)
                                {
                                    pState3 = pState3 + LanguagePack.GetLanguageText(176.3, "限流mos开路") + ",";//限流mos开路
                                }
                                if ((certificationFault & 0x20) == 0x20)
                                {
                                    pState3 = pState3 + LanguagePack.GetLanguageText(176.4, "限流mos短路") + ",";//限流mos短路
                                }

                                // The loop repeats until no doubled comma is left, so ",,,"
                                // becomes ",," and then ",". A single Replace pass can leave a
                                // pair behind.
                                for (; (pState3.Contains(",,")); pState3 = pState3.Replace(",,", ","))
                                {
                                }
                                pState3 = pState3.TrimEnd(',');

                                // FaultStr is always overwritten, so it becomes empty when no
                                // fault bit is set.
                                PacksInfoDic[xxkey4].AlarmPackNinfo.FaultStr = pState3;

                                //状态8
                                string xxprotecgsta = string.Empty;
                                // Soft fault uses bits 0x20 to 0x01. The two top bits are ignored.
                                if ((statusA & 0x20) == 0x20)
                                {
                                    xxprotecgsta += (LanguagePack.GetLanguageText(164.1, "放过流") + ",");
                                }
                                if ((statusA & 0x10) == 0x10)
                                {
                                    xxprotecgsta += (LanguagePack.GetLanguageText(164, "充过流") + ",");
                                }
                                if ((statusA & 0x08) == 0x08)
                                {
                                    xxprotecgsta += (LanguagePack.GetLanguageText(162, "总压低压") + ",");
                                }
                                if ((statusA & 0x04) == 0x04)
                                {
                                    xxprotecgsta += (LanguagePack.GetLanguageText(161, "放过压") + ",");
                                }
                                if ((statusA & 0x02) == 0x02)
                                {
                                    xxprotecgsta += (LanguagePack.GetLanguageText(160, "单体低压") + ",");
                                }
                                if ((statusA & 0x01) == 0x01)
                                {
                                    xxprotecgsta += (LanguagePack.GetLanguageText(159, "单体过压") + ",");
                                }

                                if (!string.IsNullOrEmpty(xxprotecgsta))
                                {
                                    xxprotecgsta = xxprotecgsta.Replace(",,", ",").TrimEnd(',');
                                }
                                //状态9
                                string xxprotecgstr9 = string.Empty;
                                // Soft protection maps all eight bits. These texts have no default
                                // fallback.
                                if ((statusB & 0x80) == 0x80)
                                {
                                    xxprotecgstr9 += (LanguagePack.GetLanguageText(164.13) + ",");
                                }
                                if ((statusB & 0x40) == 0x40)
                                {
                                    xxprotecgstr9 += (LanguagePack.GetLanguageText(164.12) + ",");
                                }
                                if ((statusB & 0x20) == 0x20)
                                {
                                    xxprotecgstr9 += (LanguagePack.GetLanguageText(164.11) + ",");
                                }
                                if ((statusB & 0x10) == 0x10)
                                {
                                    xxprotecgstr9 += (LanguagePack.GetLanguageText(164.9) + ",");
                                }
                                if ((statusB & 0x08) == 0x08)
                                {
                                    xxprotecgstr9 += (LanguagePack.GetLanguageText(164.8) + ",");
                                }
                                if ((statusB & 0x04) == 0x04)
                                {
                                    xxprotecgstr9 += (LanguagePack.GetLanguageText(164.7) + ",");
                                }
                                if ((statusB & 0x02) == 0x02)
                                {
                                    xxprotecgstr9 += (LanguagePack.GetLanguageText(164.6) + ",");
                                }
                                if ((statusB & 0x01) == 0x01)
                                {
                                    xxprotecgstr9 += (LanguagePack.GetLanguageText(164.5) + ",");
                                }
                                if (!string.IsNullOrEmpty(xxprotecgstr9))
                                {
                                    xxprotecgstr9 = xxprotecgstr9.Replace(",,", ",").TrimEnd(',');
                                }
                                // The soft fault and soft protection strings are joined the same
                                // way as the protection string, and the result is stored as
                                // AlarmState.
                                string xxprotecgst8 = xxprotecgsta;
                                if (string.IsNullOrEmpty(xxprotecgst8))
                                {
                                    xxprotecgst8 = xxprotecgstr9;
                                }
                                if (!string.IsNullOrEmpty(xxprotecgsta) && (!string.IsNullOrEmpty(xxprotecgstr9)))
                                {
                                    xxprotecgst8 = xxprotecgsta + "," + xxprotecgstr9;
                                }
                                PacksInfoDic[xxkey4].AlarmPackNinfo.AlarmState = xxprotecgst8;
                            }
                            // The fields from here on are filled even when xxlength is 4 or less,
                            // so an empty alarm reply still marks the alarm part as received.
                            PacksInfoDic[xxkey4].AlarmPackNinfo.HasGetAlarmPack = true;
                            PacksInfoDic[xxkey4].PackKey = xxkey4;
                            PacksInfoDic[xxkey4].LanguageName = LanguagePack.LanguageName;
                            // Version, barcode and pack SN come from _monitorInfo, which holds
                            // whatever the last 0xC1 and 0xC2 replies stored.
                            PacksInfoDic[xxkey4].Version = _monitorInfo.Version;
                            PacksInfoDic[xxkey4].HasGetVersion = _monitorInfo.HasGetVersion;
                            PacksInfoDic[xxkey4].Barcode = _monitorInfo.Barcode;
                            PacksInfoDic[xxkey4].PackSn = _monitorInfo.PackSn;
                            PacksInfoDic[xxkey4].HasGetBarCode = _monitorInfo.HasGetBarCode;
                            // The pack is stamped with the time of the current serial command.
                            PacksInfoDic[xxkey4].CreateTime = _serialPortFrmInfo.CmdTime;
                            PackInfo xxpack = new PackInfo();
                            // The pack and its analog and alarm parts are each passed through
                            // ObjectCopy.Copy. The results are what the UI dictionary and
                            // RealDataFormat receive, not the working entries.
                            xxpack = (PackInfo)ObjectCopy.Copy(PacksInfoDic[xxkey4]);
                            xxpack.AnalogPackNinfo = (AnalogInfo)ObjectCopy.Copy(PacksInfoDic[xxkey4].AnalogPackNinfo);
                            xxpack.AlarmPackNinfo = (AlarmInfo)ObjectCopy.Copy(PacksInfoDic[xxkey4].AlarmPackNinfo);
                            // A pack is published only when barcode, analog and alarm data have
                            // all arrived. Missing 0xC2 or 0x42 data keeps it out of the UI.
                            if (xxpack.HasGetBarCode && xxpack.AnalogPackNinfo.HasGetAnalogPack && xxpack.AlarmPackNinfo.HasGetAlarmPack)
                            {
                                lock (UiPacksInfoDic)
                                {
                                    // The entry for this key is replaced or added under the same
                                    // lock that the pack-count trimming uses.
                                    if (UiPacksInfoDic.ContainsKey(xxkey4))
                                    {
                                        UiPacksInfoDic[xxkey4] = xxpack;
                                    }
                                    else
                                    {
                                        UiPacksInfoDic.Add(xxkey4, xxpack);
                                    }
                                }
                                // Only published packs are passed on for display formatting.
                                xxuiList.Add(xxpack);
                            }
                        }
                        // RealDataFormat is skipped when no pack in this reply was complete.
                        if (xxuiList.Count > 0)
                        {
                            RealDataFormat(xxuiList);
                        }
                        lock (CommonMethod.RecStatusLock)
                        {
                            // An empty alarm reply still counts as a success, but it carries the
                            // "no data" message.
                            _serialPortFrmInfo.Msg = (xxlength <= 4) ? LanguagePack.GetLanguageText(651.4, "无数据") : "";
                            _serialPortFrmInfo.ReqestStatus = RequestResult.Success;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // The mismatch status is written only if the request is still pending, so an
                // outcome already set before the exception is kept.
                if (_serialPortFrmInfo.OperationType == OperationType.Monitor && _serialPortFrmInfo.ReqestStatus == RequestResult.Reqesting)
                {
                    lock (CommonMethod.RecStatusLock)
                    {
                        _serialPortFrmInfo.Msg = LanguagePack.GetLanguageText(651.5, "协议不匹配");
                        _serialPortFrmInfo.ReqestStatus = RequestResult.Error;
                    }
                }
                // Every caught exception is logged, whether or not the status was changed.
                _log.WriteErrorLog(ex.Message, ex);
            }
        }

        /// <summary>
        /// Whether a 0x44 reply has the newer layout: true when its packs, read in the older layout
        /// (no pack type byte), do not end exactly at the end of the info.
        /// </summary>
        private bool HasAlarmPtype(byte[] info, int offset, int packNum)
        {
            // Current, total voltage, discharge current, status 1-5, balance 1-2 (and 3 for 2.0),
            // soft fault and soft protection.
            int statusBytes = Bms_protocolCode == Potocols.P_SQ_2_0 ? 13 : 12;
            // Walks each pack's record in the older layout: a cell count and one byte per cell,
            // then a temperature count and one byte per temperature, then the status bytes.
            for (int i = 0; i < packNum; i++)
            {
                // Running out of bytes before a count byte counts as the newer layout.
                if (offset >= info.Length) return true;
                // Skips the cell count byte plus one alarm byte per cell. For example, 16 cells
                // starting at offset 2 land on 19.
                offset += 1 + info[offset];
                if (offset >= info.Length) return true;
                // Skips the temperature count, its bytes and the status bytes. For example, 4
                // temperatures at offset 19 with 12 status bytes reach 19 + 1 + 4 + 12 = 36.
                offset += 1 + info[offset] + statusBytes;
            }
            // An info of exactly 36 bytes in that example matches the older layout and returns
            // false. 37 or more bytes, or any other mismatch, returns true.
            return offset != info.Length;
        }
    }
}
