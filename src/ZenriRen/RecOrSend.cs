/*
 * Records one sent or received frame for display: address, command byte, raw bytes and direction,
 * with hex and ASCII views of the bytes.
 */
using System;
using System.Text;

namespace ZenriRen
{
    /// <summary>
    /// 收发帧信息
    /// </summary>
    public class RecOrSend
    {
        public byte PackIndex { get; set; }

        /// <summary>
        /// Stamped with local time when the object is built, not when the frame is sent or
        /// received.
        /// </summary>
        public string TimeStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        public byte Adr { get; set; }

        public byte Cid2 { get; set; }

        public byte[] AllSendBytes { get; set; }

        public string DataHexStr
        {
            get
            {
                string msg = "";
                if (AllSendBytes != null)
                {
                    foreach (var item in AllSendBytes)
                    {
                        // Each byte becomes two uppercase hex digits and a space, so {0x7E, 0x30}
                        // gives "7E 30 " with a trailing space.
                        msg += item.ToString("X2") + " ";
                    }                   
                }
                return msg;
            }
        }
        
        public string DataAsciiStr
        {
            get
            {
                // Bytes above 0x7F decode as '?', and a null AllSendBytes throws here instead of
                // giving an empty string.
                return System.Text.Encoding.ASCII.GetString(AllSendBytes);

            }
        }

        /// <summary>
        /// 发送或者侦听
        /// </summary>
        public string Direction { get; set; }

        public EnumObj.OperationType OperationType { get; set; }

        public EnumObj.PurposeType PurposeType { get; set; }
    }
}
