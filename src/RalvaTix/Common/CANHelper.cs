/*
 * Exposes the native CAN adapter functions as static methods; each returns the library's
 * ECANStatus, and the device type, device index and channel index arguments pick the adapter and
 * channel for every call.
 */
using RalvaTix.Common.Enums;
using System.Runtime.InteropServices;

namespace RalvaTix.Common
{
    /// <summary>
    /// P/Invoke wrapper of the CAN adapter's native library (ECanVci). The adapter and its library
    /// are absent on machines without the device; a call then throws DllNotFoundException.
    /// </summary>
    public static class CANHelper
    {
        private const string DllName = "ECanVci.dll";

        [DllImport(DllName, EntryPoint = "OpenDevice")]
        public static extern ECANStatus OpenDevice(uint DeviceType, uint DeviceInd, uint Reserved);

        [DllImport(DllName, EntryPoint = "CloseDevice")]
        public static extern ECANStatus CloseDevice(uint DeviceType, uint DeviceInd);

        [DllImport(DllName, EntryPoint = "InitCAN")]
        public static extern ECANStatus InitCAN(uint DeviceType, uint DeviceInd, uint CANInd, ref InitConfig InitConfig);

        [DllImport(DllName, EntryPoint = "StartCAN")]
        public static extern ECANStatus StartCAN(uint DeviceType, uint DeviceInd, uint CANInd);

        /// <summary>
        /// This is private so callers use the ushort overload below; DllImport binds it to the
        /// native Transmit entry point.
        /// </summary>
        [DllImport(DllName, EntryPoint = "Transmit")]
        private static extern ECANStatus Transmit(uint DeviceType, uint DeviceInd, uint CANInd, ref CAN_OBJ Send, uint Len);

        public static ECANStatus Transmit(uint DeviceType, uint DeviceInd, uint CANInd, ref CAN_OBJ Send, ushort Len)
        {
            // The cast to uint is required: with a ushort argument, overload resolution would
            // choose this method again and recurse without end.
            return Transmit(DeviceType, DeviceInd, CANInd, ref Send, (uint)Len);
        }

        [DllImport(DllName, EntryPoint = "Receive")]
        public static extern ECANStatus Receive(uint DeviceType, uint DeviceInd, uint CANInd, out CAN_OBJ Receive, uint length, int WaitTime);
    }
}
