namespace RalvaTix.Protocals
{
    /// <summary>
    /// Names of the string resources the system setting page of HS_PACE_RS485_BP_DORDAREL_V01
    /// looks up (used through nameof, so a key spelled wrong fails the build).
    /// </summary>
    public enum ResourceStringKeys
    {
        SysConfig_Voltage,
        SysConfig_BaseVoltage,
        SysConfig_TotalVoltage,
        SysConfig_Current,
        SysConfig_ChargeCurrent,
        SysConfig_ZeroCurrent,
        SysConfig_DisChargeCurrent,
        SysConfig_BMS_NUM_Setting,
        SysConfig_Battery_NUM_Setting,
        SysConfig_StartUpCurrentSetting,
        SysConfig_StartUpCurrent,
        SysConfig_LimitGear,
        SysConfig_IntermitentChargeSetting,
        SysConfig_IntermitentChargeLimit,
        SysConfig_Electricity,
        SysConfig_RemainingCapacity,
        SysConfig_FullyCapacity,
        SysConfig_DesignCapacity,
        SysConfig_Circle,
        SysConfig_CircleTimes,
        SysConfig_ProductInfo,
        SysConfig_BMS_ProductInfo,
        SysConfig_PACE_ProductInfo,
        IPPara,
        CommOrUpdate,
        IPAddr,
        Port,
        SendIntervalOfBoard,
        SatelliteNumOfBoard,
        Mileage,
    }
}
