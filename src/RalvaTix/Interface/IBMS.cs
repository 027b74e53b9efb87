using RalvaTix.Abstract;
using RalvaTix.Common.Enums;
using RalvaTix.Interface.PACKData;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System;

namespace RalvaTix.Interface
{
    /// <summary>
    /// 电池管理系统接口
    /// </summary>
    interface IBMS
    {
        #region 充电管理
        /// <summary>
        /// 充电管理-命令包
        /// </summary>
        /// <returns></returns>
        SendPack GetPACKAnalog(byte adr, byte command);
        /// <summary>
        /// 采集告警信息
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        SendPack GetPACKAlarms(byte adr, byte command);
        /// <summary>
        /// 获取电池串数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack GetPACKNum(byte adr);
        /// <summary>
        /// 管理系统命令集合包
        /// </summary>
        /// <param name="category"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack ControlCommand(ControlCategory category, byte adr);
        /// <summary>
        /// 充电MOS管控制
        /// </summary>
        /// <param name="MOSCtrl"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr);
        /// <summary>
        /// 放电MOS管控制
        /// </summary>
        /// <param name="MOSCtrl"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr);
        /// <summary>
        /// 设置进入硬件关机命令
        /// </summary>
        /// <returns></returns>
        SendPack Hibernate(byte adr);
        #endregion
        #region 常规参数
        /// <summary>
        /// 读单体参数记忆设置
        /// </summary>
        /// <returns></returns>
        SendPack ReadSingleHibernateParameter(byte adr);
        /// <summary>
        /// 读单条历史记录
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="No"></param>
        /// <returns></returns>
        SendPack ReadHistoryRecord(byte adr, int No);
        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack ResetDefault(byte adr);
        /// <summary>
        /// 设置容量百分比
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        SendPack SetCapacityReleasePercentage(BMS bms);
        /// <summary>
        /// 读Pack容量
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack GetPACKCapacityInfo(byte adr);
        /// <summary>
        /// 设置pack容量
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        SendPack SetPACKCapacityInfo(BMS bms);
        /// <summary>
        /// 设置单体参数记忆设置
        /// </summary>
        /// <returns></returns>
        SendPack SetSingleHibernateParameter(BMS bms);
        /// <summary>
        /// 基准电压矫正
        /// </summary>
        /// <returns></returns>
        SendPack CalibrationReferenceVoltage(BMS bms);
        /// <summary>
        /// 电流零点矫正
        /// </summary>
        /// <returns></returns>
        SendPack CurrentZeroCalibration(BMS bms);
        /// <summary>
        /// 放电电流矫正
        /// </summary>
        /// <returns></returns>
        SendPack CalibrationDisChargingCurrent(BMS bms);
        /// <summary>
        /// 充电电流矫正
        /// </summary>
        /// <returns></returns>
        SendPack CalibrationChargingCurrent(BMS bms);
        /// <summary>
        /// 总电压矫正
        /// </summary>
        /// <returns></returns>
        SendPack CalibrationTotalVoltage(BMS bms);
        /// <summary>
        /// 写全部参数及电池报警设置
        /// </summary>
        /// <returns></returns>
        SendPack SetFullParametersAndBatteryAlarm(BMS bms);
        /// <summary>
        /// 读全部参数及电池报警设置
        /// </summary>
        /// <returns></returns>
        SendPack ReadFullParametersAndBatteryAlarm(byte adr);
        /// <summary>
        /// 读管理系统日期时间
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack GetBMSDateTime(byte adr);
        /// <summary>
        /// 设置管理系统日期时间
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        SendPack SetBMSDateTime(byte adr, DateTime dateTime);
        /// <summary>
        /// 清除单条历史记录
        /// </summary>
        /// <returns></returns>
        SendPack ClearHistoryRecord(byte adr);
        /// <summary>
        /// 设置电池节数
        /// </summary>
        /// <returns></returns>
        SendPack SetNumberOfBattery(BMS bms);
        /// <summary>
        /// 设置均衡参数
        /// </summary>
        /// <returns></returns>
        SendPack SetEqualizationParameters(BMS bms);
        /// <summary>
        /// 读均衡参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack GetEqualizationParameters(byte adr);
        /// <summary>
        /// 设置定时存储的周期/间隔
        /// </summary>
        /// <param name="interval"></param>
        /// <returns></returns>
        SendPack SetTimedStorageInterval(int interval);
        /// <summary>
        /// 读定时存储的周期/间隔
        /// </summary>
        /// <returns></returns>
        SendPack GetTimedStorageInterval();
        /// <summary>
        /// 设置开始时间
        /// </summary>
        /// <param name="startTime"></param>
        /// <returns></returns>
        SendPack SetTimedStorageStartTime(DateTime startTime);
        /// <summary>
        /// 读开始时间
        /// </summary>
        /// <returns></returns>
        SendPack GetTimedStorageStartTime();
        /// <summary>
        /// 设置结束时间
        /// </summary>
        /// <param name="endTime"></param>
        /// <returns></returns>
        SendPack SetTimedStorageEndTime(DateTime endTime);
        /// <summary>
        /// 读结束时间
        /// </summary>
        /// <returns></returns>
        SendPack GetTimedStorageEndTime();
        /// <summary>
        /// 设置涓流充电时间
        /// </summary>
        /// <returns></returns>
        SendPack SetNumberOfCharges(BMS bms);
        /// <summary>
        /// 读取主板软件版本相关信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack GetSoftwareVersionInformation(byte adr);
        /// <summary>
        /// 读产品信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack GetProductInformation(byte adr);
        /// <summary>
        /// 设置BMS产品信息
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        SendPack SetBMSProductInformation(BMS bms);
        /// <summary>
        /// 设置PACK产品信息
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        SendPack SetPACKProductInformation(BMS bms);
        #endregion
        #region 保护参数
        /// <summary>
        /// 设置单体充电电压保护参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        SendPack SetSingleOverChargeParameters(BMS bms);
        /// <summary>
        /// 读单体充电电压保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack ReadSingleOverChargeParameters(byte adr);
        /// <summary>
        /// 设置单体放电电压保护参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        SendPack SetSingleOverDisChargeParameters(BMS bms);
        /// <summary>
        /// 读单体放电电压保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack ReadSingleOverDisChargeParameters(byte adr);
        /// <summary>
        /// 设置总体充电电压保护参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        SendPack SetTotalOverChargeParameters(BMS bms);
        /// <summary>
        /// 读总体充电电压保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack ReadTotalOverChargeParameters(byte adr);
        /// <summary>
        /// 设置总体放电电压保护参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        SendPack SetTotalOverDisChargeParameters(BMS bms);
        /// <summary>
        /// 读总体放电电压保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack ReadTotalOverDisChargeParameters(byte adr);
        /// <summary>
        /// 设置充电过流保护参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        SendPack SetChargeOverCurrentParameters(BMS bms);
        /// <summary>
        /// 读充电过流保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack ReadChargeOverCurrentParameters(byte adr);
        /// <summary>
        /// 设置放电过流保护1参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        SendPack SetDisChargeOverCurrent1Parameters(BMS bms);
        /// <summary>
        /// 读放电过流保护1参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack ReadDisChargeOverCurrent1Parameters(byte adr);
        /// <summary>
        /// 设置电池高温保护参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        SendPack SetBatteryHighTemperatureParameters(BMS bms);
        /// <summary>
        /// 读电池高温保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack ReadBatteryHighTemperatureParameters(byte adr);
        /// <summary>
        /// 设置电池低温保护参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        SendPack SetBatteryLowTemperatureParameters(BMS bms);
        /// <summary>
        /// 读电池低温保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack ReadBatteryLowTemperatureParameters(byte adr);
        /// <summary>
        /// 设置MOSFET温度保护参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        SendPack SetMOSFETHighTemperatureParameters(BMS bms);
        /// <summary>
        /// 读MOSFET温度保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack ReadMOSFETHighTemperatureParameters(byte adr);
        /// <summary>
        /// 设置放电过流2参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        SendPack SetDisChargeOverCurrent2Parameters(BMS bms);
        /// <summary>
        /// 读放电过流2参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack ReadDisChargeOverCurrent2Parameters(byte adr);
        /// <summary>
        /// 设置短路保护延时参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        SendPack SetShortCircuitDelayParameters(BMS bms);
        /// <summary>
        /// 读短路保护延时参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack ReadShortCircuitDelayParameters(byte adr);
        /// <summary>
        /// 设置环境温度参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        SendPack SetAmbientTemperatureParameters(BMS bms);
        /// <summary>
        /// 读环境温度参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack ReadAmbientTemperatureParameters(byte adr);
        /// <summary>
        /// 设置限流值参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        SendPack SetCurrentLimitParameters(BMS bms);
        /// <summary>
        /// 读限流值参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack ReadCurrentLimitParameters(byte adr);
        #endregion
        #region 自定义参数
        /// <summary>
        /// 设置逆变器协议
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        SendPack SetInverterProtocal(BMS bms);
        /// <summary>
        /// 读逆变器协议
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack ReadInverterProtocal(byte adr);
        /// <summary>
        /// 测试模式
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        SendPack TestMode(ModeCode code);
        /// <summary>
        /// 读取配置文件中的协议
        /// </summary>
        /// <returns></returns>
        SendPack GetProtocolSerials(byte adr);
        /// <summary>
        /// 获取特殊参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        SendPack GetSpecialPara(byte adr);
        #endregion
        #region 在线更新
        /// <summary>
        /// 获取主机支持的所有协议
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int end);
        #endregion
        /// <summary>
        /// 解析数据手册
        /// </summary>
        /// <param name="rPack"></param>
        void AnalyseData(RecivePack rPack);
        /// <summary>
        /// 内容初始化(在切换协议、切换单BMS、切换Pack时使用)
        /// </summary>
        void InitMonitoringData();
    }
}
