/*
 * Holds one CAN frame as an identifier and its payload bytes, plus a polling flag that starts
 * false; the parameterless constructor leaves id at zero and data null for the caller to fill.
 */
namespace RalvaTix.Interface
{
    /// <summary>  
    /// CAN包  
    /// </summary>  
    public class CANPack
    {
        /// <summary>  
        /// 识别码  
        /// </summary>  
        public uint id;
        /// <summary>  
        /// 数据  
        /// </summary>  
        public byte[] data;
        public bool IsPolling = false;
        public CANPack(uint id, byte[] data)
        {
            this.id = id;
            this.data = data;
        }

        public CANPack()
        {
            
        }
    }
}
