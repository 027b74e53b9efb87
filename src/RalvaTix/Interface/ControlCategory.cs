namespace RalvaTix.Interface
{
    /// <summary>
    /// 控制类别枚举
    /// </summary>
    public enum ControlCategory
    {
        /// <summary>
        /// 关闭系统锁
        /// </summary>
        SystemLockDisable = 4,
        /// <summary>
        /// 打开系统锁
        /// </summary>
        SystemLockEable = 5,
        /// <summary>
        /// 告警灯打开
        /// </summary>
        LEDAlarmEnable = 6,
        /// <summary>
        /// 告警灯关闭
        /// </summary>
        LEDAlarmDisable = 7,
        /// <summary>
        /// 选定高限挡位
        /// </summary>
        SelectHighLimitGears = 8,
        /// <summary>
        /// 选定低限挡位
        /// </summary>
        SelectLowLimitGears = 9,
        /// <summary>
        /// 设定开断模式
        /// </summary>
        LimitEnable = 10,
        /// <summary>
        /// 取消开断模式
        /// </summary>
        LimitDisable = 11,
        /// <summary>
        /// 蜂鸣器报警打开
        /// </summary>
        BeepAlarmEnable = 12,
        /// <summary>
        /// 蜂鸣器报警关闭
        /// </summary>
        BeepAlarmDisable = 13,
        /// <summary>
        /// PACE协议
        /// </summary>
        CAN_Protocal_PACE = 14,
        /// <summary>
        /// PYLON协议
        /// </summary>
        CAN_Protocal_PYLON = 15,
        /// <summary>
        /// GROWATT协议
        /// </summary>
        CAN_Protocal_GROWATT = 16,
        /// <summary>
        /// HOZNIE协议
        /// </summary>
        CAN_Protocal_HOZNIE = 17,
        /// <summary>
        /// SOFAR协议
        /// </summary>
        CAN_Protocal_SOFAR = 18,
        /// <summary>
        /// 通讯锁_打开
        /// </summary>
        CommLock_Enable = 19,
        /// <summary>
        /// 通讯锁_关闭
        /// </summary>
        CommLock_Disable = 20,
        /// <summary>
        /// 隔离配置_配置
        /// </summary>
        Soldershts2_Enable = 21,
        /// <summary>
        /// 隔离配置_不配置
        /// </summary>
        Soldershts2_Disable = 22,
        // The switch panel's commands (SwitchControlViewModel). Where an English member above means
        // the same, the value is the same; the others have no given value and take the next ones.
        开启灯光告警 = LEDAlarmEnable,
        关闭灯光告警 = LEDAlarmDisable,
        开启蜂鸣告警 = BeepAlarmEnable,
        关闭蜂鸣告警 = BeepAlarmDisable,
        开启限功率 = LimitEnable,
        关闭限功率 = LimitDisable,
        开启SOLDERSHTS2加热 = Soldershts2_Enable,
        关闭SOLDERSHTS2加热 = Soldershts2_Disable,
        开启SOLDERSHTS1加热 = 23,
        关闭SOLDERSHTS1加热 = 24,
        开启预热 = 25,
        关闭预热 = 26,
        开启压差均衡 = 27,
        关闭压差均衡 = 28,
        开启气溶胶灭火 = 29,
        复位气溶胶 = 30,
        // The limit-gear check box of each protocol (SystemCfgs[3].Configs[1]);
        // ticked sends 8, cleared sends 9, as HS_PACE_232_DC_V1 writes the same toggle with literals.
        OpenCurrentLimit = 8, CloseCurrentLimit = 9, // BS_PACE_232_BK_V1, BS_PACE_RS485_LS_V1
        OPEN_CURRENT_LIMITING = 8, CLOSE_CURRENT_LIMITING = 9, // BS_PACE_RS485_LS_V11
        LimitGearOn = 8, LimitGearOff = 9, // CALNOTOR_RS485_V15
        限容AntiDisableOn = 8, 限容AntiDisableOff = 9, // CALNOTOR_RS485_YZ_V1
        Command_8 = 8, Command_9 = 9, // EM_PACE_RS485_NS_V1051
        ENABLE_LIMIT_CURRENT = 8, DISABLE_LIMIT_CURRENT = 9, // EM_PACE_RS485_NS_V106 (sends DISABLE when checked)
        LimitOn = 8, LimitOff = 9, // HS_PACE_232_BP_KX_V1
        第八档限流打开 = 8, 第九档限流关闭 = 9, // HS_PACE_232_BP_KX_V1FFFF
        EnableLimitCurrent = 8, DisableLimitCurrent = 9, // HS_PACE_232_BP_PND_V1
        开启动态保护 = 8, 关闭动态保护 = 9, // HS_PACE_232_BP_PND_V1FFFF
        OpenForcing = 8, CloseForcing = 9, // HS_PACE_232_BP_V16
        LIMITING_CURRENT_ON = 8, LIMITING_CURRENT_OFF = 9, // HS_PACE_232_BP_V16FFFF
        KEY_LIMIT_D_O_O = 8, KEY_LIMIT_D_C = 9, // HS_PACE_232_BP_V21
        ChargeLimitEnable = 8, ChargeLimitDisable = 9, // HS_PACE_232_BP_V22
        ChargLimitRelease = 8, ChargLimit = 9, // HS_PACE_232_BP_V24
        ENABLE_CURRENT_LIMIT = 8, DISABLE_CURRENT_LIMIT = 9, // HS_PACE_232_BP_V25
        Limit_Enable = 8, Limit_Disable = 9, // HS_PACE_232_BP_V26
        ControlTheSuspensionOfChargingAndDischarging = 8, RemoveTheSuspensionOfChargingAndDischarging = 9, // HS_PACE_232_BP_V27
        QPCTL = 8, QPCTR = 9, // HS_PACE_232_BP_V28
        EnableCurrentLimit = 8, DisableCurrentLimit = 9, // HS_PACE_232_BP_V29
        Sleep = 8, WakeUp = 9, // BS_PACE_232_JBS_V1
        // The limit-gear toggle (SystemCfgs[3].Configs[1]) under the names each
        // RS232/RS485 protocol uses; ticked sends 8 and cleared 9, as HS_PACE_232_DC_V1 writes
        // (ControlCategory)(ticked ? 8 : 9). H_Close and OpenCurLimit (the Modbus pages) follow the same
        // pair.
        Unlock = 8,
        Lock = 9,
        LIMIT_ON = 8,
        LIMIT_OFF = 9,
        OpenLimitingCommand = 8,
        CloseLimitingCommand = 9,
        OpenFunction = 8,
        CloseFunction = 9,
        FUNC1ON = 8,
        FUNC1OFF = 9,
        StartupLimitingCurrent = 8,
        StopLimitingCurrent = 9,
        LimitChargingCurrent = 8,
        LimitCancel = 9,
        EnableCurrentLimiting = 8,
        DisableCurrentLimiting = 9,
        StartLamp = 8,
        EndLamp = 9,
        ControlBack = 8,
        ControlCharge = 9,
        启机 = 8,
        关机 = 9,
        限流开启 = 8,
        限流关闭 = 9,
        OpenCurLimit = 8,
        H_Close = 9,
    }
}
