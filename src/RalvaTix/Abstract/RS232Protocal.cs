/*
 * Builds and checks ASCII-hex framed messages for a serial link. GenCommand hex-encodes the
 * payload and prefixes it with the version, the address, the fixed "46" and the command. It then
 * adds a length field from InfoLength and a checksum from ChkSum, and wraps everything in 0x7E …
 * 0x0D. ChkResponseData reruns the same checksum over a received frame. The static ver is shared
 * by every instance, so changing it changes all later frames; CheckConnect looks only at
 * _SerialPort, never at IsConnect.
 */
using RalvaTix.Common.Enums;
using RalvaTix.Protocals;
using System;
using System.Net.Sockets;
using System.Text;

namespace RalvaTix.Abstract
{
    public abstract class RS232Protocal : CommunicationLink
    {
        public System.IO.Ports.SerialPort _SerialPort;

        public bool IsConnect;

        public string SerialPort = "COM1";

        public int BaudRate = 9600;

        #region 信息域组合

        public static string ver = "25";

        protected RS232Protocal()
        {
            LinkType = CommunicationLinkType.RS232;
        }

        /// <summary>
        /// Writes each byte's lowercase hex digits into two slots, so 0x4B gives 0x34,0x62; a byte
        /// below 0x10 yields one digit and leaves its second slot 0.
        /// </summary>
        public byte[] ASCIIbyte2Bytes(byte[] ASCIIbytes)
        {
            byte[] bytes = new byte[ASCIIbytes.Length * 2];
            for (int i = 0; i < ASCIIbytes.Length; i++)
            {
                string s16 = Convert.ToString(ASCIIbytes[i], 16);
                for (int j = 0; j < s16.Length; j++)
                    bytes[i * 2 + j] = System.Text.Encoding.ASCII.GetBytes(s16[j].ToString())[0];
            }
            return bytes;
        }
        #endregion

        #region 命令组合


        /// <summary>
        /// Example: adr 1, cmd 0x42 and no data give the body "250146420000" with length "0000",
        /// checksum "FDA8" and an 18-byte frame.
        /// </summary>
        public byte[] GenCommand(byte[] data, byte adr, byte cmd)
        {
            string s_leng = "0000";
            string s_info = "";
            if (data != null && data.Length != 0)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    s_info += data[i].ToString("X2");
                }
                s_leng = InfoLength(System.Text.Encoding.ASCII.GetBytes(s_info).Length);
                // InfoLength formats with X2, which drops leading zeros when the check nibble is
                // 0: length 0xF1 gives "F1", and this padding restores "00F1".
                if (s_leng.Length < 4)
                {
                    string s_ = s_leng;
                    for (int i = 0; i < 4- s_leng.Length; i++)
                    {
                        s_ = "0" + s_;
                    }
                    s_leng = s_;
                }
            }
            string s_bms_command = ver + adr.ToString("X2") + "46" + cmd.ToString("X2");
            byte[] b_bms_command = System.Text.Encoding.ASCII.GetBytes(s_bms_command + s_leng + s_info);

            byte[] s_chk_bms_command = ChkSum(b_bms_command, 0, b_bms_command.Length);
            // Six extra bytes hold the start marker, four checksum characters and the end marker;
            // the checksum covers neither marker.
            byte[] b_command = new byte[b_bms_command.Length + 6];

            b_command[0] = 0x7e;
            b_command[b_command.Length - 1] = 0x0d;

            Array.Copy(b_bms_command, 0, b_command, 1, b_bms_command.Length);
            Array.Copy(s_chk_bms_command, 0, b_command, b_command.Length - 5, 4);

            return b_command;
        }

        /// <summary>
        /// 计算返回数据长度
        /// </summary>
        /// <param name="leng"></param>
        /// <returns></returns>
        private static string InfoLength(int leng)
        {
            // The high nibble is the negated sum of the three low nibbles, mod 16. For example, a
            // 4-character payload gives 0xC004, written "C004".
            byte lchk = (byte)(~((short)((leng & 0x000F) + ((leng & 0x00F0) >> 4) + ((leng & 0x0F00) >> 8)) % 16) + 1);
            return ((ushort)(leng | (lchk << 12))).ToString("X2");
        }

        #endregion

        #region 校验码

        public static bool ChkResponseData(byte[] data)
        {
            int sum = 0;
            string chk = System.Text.Encoding.ASCII.GetString(data, data.Length - 5, 4);
            // Sums from index 1, which skips the start byte and the last five bytes (checksum and
            // end marker). It then compares parsed values, so hex letter case does not matter;
            // non-hex checksum text throws FormatException.
            for (int i = 1; i < data.Length - 5; i++)
            {
                sum = (ushort)(data[i] + sum);
            }
            string s_chk = ((ushort)(~(sum % 0x10000) + 1)).ToString("X2");
            int s_chk_int = Convert.ToInt32(s_chk, 16);
            int chk_int = Convert.ToInt32(chk, 16);
            return s_chk_int == chk_int;
        }

        /// <summary>
        /// 校验码计算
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
                sum = (ushort)(chk[i + start] + sum);
            }
            // Two's complement of the 16-bit wrapped byte sum: a sum of 0x0258 gives "FDA8".
            string s_chk = ((ushort)(~(sum % 0x10000) + 1)).ToString("X4");
            return System.Text.Encoding.ASCII.GetBytes(s_chk);
        }

        #endregion

        #region 检查连接状态
        //确认是否连接成功
        public override bool CheckConnect()
        {
            bool re = false;
            if (_SerialPort == null)
            {
                re = false;
            }
            else if (_SerialPort.IsOpen == false)
            {
                re = false;
            }
            else
            {
                re = true;
            }
            return re;
        }
        #endregion
    }
}
