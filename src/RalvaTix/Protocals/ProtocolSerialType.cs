namespace RalvaTix.Protocals
{
    /// <summary>
    /// Protocol serial (hardware) numbers HS_PACE_232_RENNOLIA_V1 reports; the RENNOLIA
    /// hardware is serial 2, as HS_PACE_232_RENNOLIA_V11 writes it.
    /// </summary>
    public enum ProtocolSerialType : byte
    {
        Hardware = 2,
    }

    /// <summary>
    /// Protocol software versions, written as hex digits of the version (0x10 is V1.0).
    /// </summary>
    public enum SoftwareVersionType : byte
    {
        PACE_232 = 0x10,
    }

    /// <summary>
    /// Customer serials; 0 is the standard PACE build.
    /// </summary>
    public enum CustomSerialType : byte
    {
        PACE = 0,
    }
}
