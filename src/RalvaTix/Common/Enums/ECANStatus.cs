/*
 * Status flags: 0 means error, and bit 0 set means success.
 */
using System;
using System.Runtime.CompilerServices;

namespace RalvaTix.Common.Enums
{
    [Flags]
    public enum ECANStatus : uint
    {
        StatusErr = 0,
        StatusOk = 0x1,
    }
}
