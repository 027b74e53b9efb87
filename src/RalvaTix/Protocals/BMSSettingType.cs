namespace RalvaTix.Protocals
{
    /// <summary>
    /// Positions of the groups in BMS.SystemCfgs that HS_PACE_232_ZT_V1's command handlers
    /// reach; the values are the group indexes its GenSystemSettingPack gives in its comments.
    /// </summary>
    public enum BMSSettingType
    {
        CurrentSetting = 1,
        CurrentLimit = 3,
    }
}
