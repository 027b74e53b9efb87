/*
 * Maps each HS-PC-232-BP-YY request method to its one-byte command code; the byte base type lets a
 * member be cast straight to a frame byte.
 */
namespace RalvaTix.Protocals
{
    /// <summary>
    /// Command codes (CID2) of the HS-PC-232-BP-YY frames, one per request method; the values
    /// are the bytes HS_PC_232_BP_YY_V11 sends for the same methods.
    /// </summary>
    public enum ControlCode : byte
    {
        api_BMS_PerformPACKAnalog = 0x42,
        api_BMS_GetPackAlarms = 0x44,
        /// <summary>
        /// No two members share a value, so casting a code byte back to this enum gives exactly one
        /// name.
        /// </summary>
        api_BMS_ReadPackNum = 0x90,
        api_BMS_Control = 0x99,
        api_BMS_ChargingMOSFEControl = 0x9A,
        api_BMS_DisCharingMOSFEControl = 0x9B,
        api_BMS_Sleep = 0x9C,
        api_BMS_ReadSingleHibernateParameter = 0xA0,
        api_BMS_ReadHistoryRecord = 0xA1,
        api_BMS_ResetDefault = 0xA4,
        api_BMS_SetSingleHibernateParameter = 0xA8,
        api_BMS_ReferenceVoltageCalibration = 0xA9,
        api_BMS_TotalVoltageCalibration = 0xAD,
        /// <summary>
        /// Declaration order has no effect here because every member has an explicit value, so
        /// listing 0xAD before 0xAC changes nothing.
        /// </summary>
        api_BMS_ChargingCurrentCalibration = 0xAC,
        api_BMS_CurrentZeroCalibration = 0xAA,
        api_BMS_CalibrationCalibrationDisChargingCurrent = 0xAB,
        api_BMS_SetStringNumber = 0xB4,
        api_BMS_CapacityReleasePercentage = 0xA5,
        api_BMS_SetPackCapacityInfo = 0xA7,
        api_BMS_GetPackCapacityInfo = 0xA6,
        api_BMS_SetChargTimes = 0xBD,
        api_BMS_ReadCurrentLimitparameters = 0xED,
        api_BMS_SetFullParametersAndBatteryAlarm = 0xAE,
        api_BMS_ReadFullParametersAndBatteryAlarm = 0xAF,
        api_BMS_GetBMSDateTime = 0xB1,
        api_BMS_SetBMSDateTime = 0xB2,
        api_BMS_ClearHistoryRecord = 0xB3,
        api_BMS_SetEqualizationParameters = 0xB5,
        api_BMS_GetEqualizationParameters = 0xB6,
        api_BMS_GetSoftwareVersionInformation = 0xC1,
        /// <summary>
        /// Codes belong to one protocol: 0xC2 is GetBMSProductInformation here but
        /// BIOSVersionCommand in HS_PACE_232_BP_V24, so a byte is only meaningful with its own
        /// enum.
        /// </summary>
        api_BMS_GetBMSProductInformation = 0xC2,
        api_BMS_SetBMSProductInformation = 0xC3,
        api_BMS_SetPACKProductInformation = 0xC4,
    }
}
