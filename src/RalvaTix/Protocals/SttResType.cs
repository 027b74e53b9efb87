namespace RalvaTix.Protocals
{
    /// <summary>
    /// Resource keys of the read/write progress text; the member name is the key.
    /// </summary>
    public enum SttResType
    {
        Writing,
        Reading,
    }
}
