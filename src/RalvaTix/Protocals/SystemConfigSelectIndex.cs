namespace RalvaTix.Protocals
{
    /// <summary>
    /// Positions of the groups in BMS.SystemCfgs, in the order HS_PACE_232_DC_V1FFFF's
    /// GenSystemSettingPack adds them (voltage 0, current 1, BMS number 2, limit 3, intermittent
    /// charge 4, electricity 5, cycle 6, product info 7, address 8).
    /// </summary>
    public enum SystemConfigSelectIndex
    {
        CURRENT_SET = 1,
        LIMIT_SET = 3,
        SYS_CIRCLE = 6,
        ADR_SET = 8,
    }
}
