/*
 * Builds and checks ASCII-hex framed messages for an RS485 link. GenCommand joins the version, the
 * hex address, "46", the hex command, an InfoLength field and the hex payload. It appends a ChkSum
 * checksum and brackets the result with 0x7E and 0x0D. InfoLength formats with X4, so the length
 * field is always four characters. The static ver is shared by all instances, and CheckConnect
 * reports only whether _SerialPort exists and is open.
 */
using System;
using System.Text;

namespace RalvaTix.Abstract
{
    public abstract class RS485Protocal:CommunicationLink
    {
        public System.IO.Ports.SerialPort _SerialPort;

        public bool IsConnect;

        public string SerialPort = "COM1";

        public int BaudRate = 9600;

        #region 信息域组合

        public static string ver = "25";

        protected RS485Protocal()
        {
            LinkType = CommunicationLinkType.RS485;
        }

        /// <summary>
        /// Each input byte becomes its lowercase hex digits: 0x4B gives 0x34,0x62, while 0x05 gives
        /// 0x35 and leaves the next slot 0.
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
        /// Example: adr 1, cmd 0x42 and no data give the body "250146420000", checksum "FDA8" and
        /// an 18-byte frame.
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
                // The length is counted in hex characters, twice the byte count. Three data bytes
                // give 6, check nibble 0xA and the field "A006".
                s_leng = InfoLength(System.Text.Encoding.ASCII.GetBytes(s_info).Length);
            }
            string s_bms_command = ver + adr.ToString("X2") + "46" + cmd.ToString("X2");
            byte[] b_bms_command = System.Text.Encoding.ASCII.GetBytes(s_bms_command + s_leng + s_info);

            byte[] s_chk_bms_command = ChkSum(b_bms_command, 0, b_bms_command.Length);
            // Adds room for 0x7E, four ASCII checksum bytes and 0x0D; the checksum is taken over
            // the body only.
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
            byte lchk = (byte)(~((short)((leng & 0x000F) + ((leng & 0x00F0) >> 4) + ((leng & 0x0F00) >> 8)) % 16) + 1);
            return ((ushort)(leng | (lchk << 12))).ToString("X4");
        }

        #endregion

        #region 校验码

        public static bool ChkResponseData(byte[] data)
        {
            int sum = 0;
            string chk = System.Text.Encoding.ASCII.GetString(data, data.Length - 5, 4);
            // Skips index 0 and the trailing five bytes, then compares numbers parsed from hex, so
            // letter case is ignored. An array shorter than five bytes makes GetString throw.
            for (int i = 1; i < data.Length - 5; i++)
            {
                sum = (ushort)(data[i] + sum);
            }
            string s_chk = ((ushort)(~(sum % 0x10000) + 1)).ToString("X2");
            int s_chk_int = Convert.ToInt32(s_chk, 16);
            int chk_int= Convert.ToInt32(chk, 16);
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
            // Negates the 16-bit wrapped sum: a byte sum of 0x0258 yields "FDA8".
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
