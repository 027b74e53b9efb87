namespace RalvaTix.Protocals
{
    /// <summary>
    /// Protocol serial of PACE_RS232_TY16S: the PACE RS-232 frame, serial 1 as in the
    /// HS_PACE_232_BP classes that share it.
    /// </summary>
    public enum ProtocolSerialEnum
    {
        _232 = 1,
    }

    /// <summary>
    /// Protocol version of PACE_RS232_TY16S, 16 as PACE_CAN_TY of the same series writes it.
    /// </summary>
    public enum ProtocolVersionEnum
    {
        _16 = 16,
    }

    /// <summary>
    /// Customer serial of the TY series, 0 as PACE_CAN_TY writes it.
    /// </summary>
    public enum CustomSerialEnum
    {
        TySeries = 0,
    }
}
