/*
 * Frames Modbus-link messages in the same ASCII-hex form as the serial classes. GenCommand
 * hex-encodes the payload, prefixes ver, the address, "46" and the command, and inserts a
 * four-character InfoLength field. It appends a four-character ChkSum and wraps the result in 0x7E
 * and 0x0D. ChkResponseData recomputes that checksum for a received frame. ver is static, so every
 * instance shares it.
 */
using System;
using System.Text;

namespace RalvaTix.Abstract
{
    public abstract class _ModbusProtocal:CommunicationLink
    {
        public System.IO.Ports.SerialPort _SerialPort;

        public bool IsConnect;

        public string SerialPort = "COM1";

        public int BaudRate = 9600;

        #region 信息域组合

        public static string ver = "25";

        protected _ModbusProtocal()
        {
            LinkType = CommunicationLinkType.Modbus;
        }

        /// <summary>
        /// Puts each byte's lowercase hex digits at positions 2i and 2i+1; for example 0xA0 gives
        /// 0x61,0x30, and bytes below 0x10 fill only the first slot.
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
        /// Example: data {0x01} gives info "01" of length 2 and check nibble 0xE, so the length
        /// field is "E002".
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
            }
            string s_bms_command = ver + adr.ToString("X2") + "46" + cmd.ToString("X2");
            byte[] b_bms_command = System.Text.Encoding.ASCII.GetBytes(s_bms_command + s_leng + s_info);

            byte[] s_chk_bms_command = ChkSum(b_bms_command, 0, b_bms_command.Length);
            // Six extra bytes: the start marker, four checksum characters and the end marker.
            byte[] b_command = new byte[b_bms_command.Length + 6];

            b_command[0] = 0x7e;
            b_command[b_command.Length - 1] = 0x0d;

            Array.Copy(b_bms_command, 0, b_command, 1, b_bms_command.Length);
            Array.Copy(s_chk_bms_command, 0, b_command, b_command.Length - 5, 4);
            return b_command;
        }

        /// <summary>
        /// Sums bytes from index 1 up to the four checksum characters before the end byte. Unlike
        /// the other serial classes, it compares the computed hex text with the received text
        /// directly, so letter case matters.
        /// </summary>
        public static bool ChkResponseData(byte[] data)
        {
            int sum = 0;
            string chk = System.Text.Encoding.ASCII.GetString(data, data.Length - 5, 4);
            for (int i = 1; i < data.Length - 5; i++)
            {
                sum = (ushort)(data[i] + sum);
            }
            string s_chk = ((ushort)(~(sum % 0x10000) + 1)).ToString("X2");
            return s_chk == chk;
        }

        /// <summary>
        /// 计算返回数据长度
        /// </summary>
        /// <param name="leng"></param>
        /// <returns></returns>
        private static string InfoLength(int leng)
        {
            // Worked: leng 6 gives nibble sum 6, negation mod 16 gives 0xA, and the result is
            // "A006".
            byte lchk = (byte)(~((short)((leng & 0x000F) + ((leng & 0x00F0) >> 4) + ((leng & 0x0F00) >> 8)) % 16) + 1);
            return ((ushort)(leng | (lchk << 12))).ToString("X4");
        }

        #endregion

        #region 校验码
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
            // Two's complement of the wrapped 16-bit sum, e.g. 0x0258 becomes "FDA8".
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
