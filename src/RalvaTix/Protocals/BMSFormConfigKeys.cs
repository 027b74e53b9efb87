namespace RalvaTix.Protocals
{
    /// <summary>
    /// Positions in BMS.FormCfg1, in the order GenFormSetting1 adds the rows.
    /// </summary>
    public enum BMSFormConfig1Keys
    {
        SingleOverCharge = 0,
        SingleOverDisCharge = 1,
        TotalOverCharge = 2,
        TotalOverDisCharge = 3,
    }

    /// <summary>
    /// Positions in BMS.FormCfg2, in the order GenFormSetting2 adds the rows: charge high and
    /// low temperature, discharge high and low temperature, MOS, ambient high and low.
    /// </summary>
    public enum BMSFormConfig2Keys
    {
        BatteryHighTemperature = 0,
        BatteryLowTemperature = 1,
        MOSFETHighTemperature = 2,
        MOSFETLowTemperature = 3,
        MosTemperature = 4,
        AmbientHighTemperature = 5,
        AmbientLowTemperature = 6,
    }
}
