/*
 * Builds and checks ASCII-hex command frames. A frame is a 0x7E start byte, then version, address,
 * CID1 and command as hex characters, a four-digit length word, the payload as hex characters, a
 * four-digit checksum and a 0x0D end byte. GetData assembles the frame, using InfoLength for the
 * length word and ChkSum over everything between the start byte and the checksum. ChkResponseData
 * applies the same checksum rule to a received frame.
 */
using System;
using System.Text;

namespace ZenriRen
{
    public static class CommonMethod
    {
        public static bool ChkResponseData(byte[] data)
        {
            int sum = 0;

            // The four checksum characters sit just before the end byte, and the loop sums bytes 1
            // to Length-6, skipping the start byte, the checksum and the end byte; input shorter
            // than 5 bytes throws.
            string chk = Encoding.ASCII.GetString(data, data.Length - 5, 4);

            for (int i = 1; i < data.Length - 5; i++)
            {
                sum = (ushort)data[i] + sum;
            }

            // This is the two's complement of the sum mod 65536, so a sum of 0x02CA gives FD36.
            // The comparison is case-sensitive, so lowercase hex digits fail.
            string hexStr = ((ushort)(~(sum % 65536) + 1)).ToString("X2").PadLeft(4, '0');

            return hexStr == chk;
        }
        /// <summary>
        /// 得到发送命令
        /// 命令帧格式：起始位,版本号,设备地址,功能码,cmd_info长度(大端模式),  cmd_info, CHKSUM, 结束位
        /// </summary>
        /// <param name="data"></param>
        /// <param name="adr"></param>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public static byte[] GetData(byte[] data, byte adr, byte cmd)
        {
            string headStr = "0000";//长度
            string hexStr = "";

            if (data != null && data.Length > 0)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    hexStr += data[i].ToString("X2");
                }

                byte[] lengthCode = Encoding.ASCII.GetBytes(hexStr);

                // The length counts hex characters, two per payload byte, so a one-byte payload
                // {0x01} gives 2 and the length word E002.
                headStr = InfoLength(lengthCode.Length);//长度 4个Bytes
            }

            string verStr = ver;//版本 2个Bytes
            string cidStr = verStr + adr.ToString("X2") + CID1 + cmd.ToString("X2");//cid CID1地址码emmModuleAdr 1个Bytes
            // For that payload with adr 0x02 and cmd 0x42, this string is "00024642E00201"; its
            // ASCII bytes sum to 0x02CA, giving checksum FD36 and a 20-byte frame.
            byte[] cidBytes = Encoding.ASCII.GetBytes(cidStr + headStr + hexStr);

            byte[] chkString = ChkSum(cidBytes, 0, cidBytes.Length);

            byte[] resultBytes = new byte[cidBytes.Length + 6];

            resultBytes[0] = SOI;
            resultBytes[resultBytes.Length - 1] = EOI;

            Array.Copy(cidBytes, 0, resultBytes, 1, cidBytes.Length);
            Array.Copy(chkString, 0, resultBytes, (resultBytes.Length - 5), 4);

            return resultBytes;
        }
		
		/// <summary>
		/// Mutable and shared, so changing it alters the version characters in every frame built
		/// afterwards.
		/// </summary>
		public static string ver = "00";
        /// <summary>
        /// 信息区域中(INFO)为所有数据之和, 长度固定2个BYTE
        ///INFO1 + INFO2 + ... + INFOn = SUM
        ///CHKSUM 校验和 = (~(SUM % 65536) + 1)
        /// </summary>
        /// <param name="chk"></param>
        /// <param name="start"></param>
        /// <param name="leng"></param>
        /// <returns></returns>
        public static byte[] ChkSum(byte[] chk, int start, int leng)
        {
            int sum = 0;

            for (int i = 0; i < leng; i++)
            {
                sum = (ushort)chk[i + start] + sum;
            }
            // Four hex digits, as ChkResponseData expects; GetData copies exactly four.
            string chkStr = ((ushort)(~(sum % 65536) + 1)).ToString("X4");

            return Encoding.ASCII.GetBytes(chkStr);
        }

		public static bool IsNeedSK = false;

        static string InfoLength(int leng)
        {
            // 逐位进行累加求和，然后对余数取反，最后再加1，就是长度的校验码。

            short num = (short)((leng & 0x000F) + ((leng & 0x00F0) >> 4) + ((leng & 0x0F00) >> 8));
            // After the shift, only chk's low nibble survives the ushort cast, so the top hex
            // digit is (16 - nibble sum % 16) % 16; lengths up to 0xFFF fit below it. For example,
            // length 2 gives E002.
            byte chk = (byte)(~(num % 16) + 1);

            return ((ushort)(leng | chk << 12)).ToString("X4");

        }

        public static object RunningLogLock = new object();
        public static object DatabaseLock = new object();

        public static object RecStatusLock = new object();

        /// <summary>
        /// 起始位
        /// </summary>
        const byte SOI = 0x7E;
        /// <summary>
        /// 结束位
        /// </summary>
        const byte EOI = 0x0D;
        /// <summary>
        /// 控制标识码功能码
        /// </summary>
        const string CID1 = "46";
    }
}
