using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System;
using System.Collections.ObjectModel;

namespace RalvaTix.Abstract
{
    /// <summary>
    /// Base for every board link. It declares command builders that return a SendPack for one board
    /// address, or a CANPack for the two CAN switch commands. It also declares the connect, send
    /// and parse hooks each link overrides.
    /// </summary>
    public abstract class CommunicationLink : IBMS
    {
        /// <summary>
        /// 通讯方式
        /// </summary>
        public CommunicationLinkType LinkType;
        /// <summary>
        /// 协议硬件版本
        /// </summary>
        public int ProtocolSerial;
        /// <summary>
        /// 协议软件版本
        /// </summary>
        public int ProtocolVersion;
        /// <summary>
        /// 客户版本
        /// </summary>
        public int CustomSerial;
        /// <summary>
        /// Modbus轮询
        /// </summary>
        /// <returns></returns>
        public virtual int ModbusPolling()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// CAN轮询,id默认0
        /// </summary>
        /// <returns></returns>
        public virtual int CANPolling(uint id)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 参数设置/自定义参数设置/CAN通讯配置
        /// </summary>
        public abstract void SetParamSetting();
        /// <summary>
        /// 参数/自定义参数查看/CAN通讯配置获取
        /// </summary>
        public abstract void GetParamSetting();
        /// <summary>
        /// 关闭串口
        /// </summary>
        /// <returns></returns>
        public abstract int DisConnect();
        /// <summary>
        /// 打开CAN
        /// </summary>
        /// <param name="canindex"></param>
        /// <param name="baudrate"></param>
        /// <returns></returns>
        public virtual int Connect(int canindex, int baudrate)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 打开串口
        /// </summary>
        /// <param name="serialport"></param>
        /// <param name="baudrate"></param>
        /// <returns></returns>
        public abstract int Connect(string serialport, int baudrate);
        /// <summary>
        /// The serial subclasses return true only when the port object exists and reports IsOpen.
        /// Their IsConnect field takes no part in this test.
        /// </summary>
        public abstract bool CheckConnect();
        public virtual int SendMessage(byte[] message)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 通讯信息处理
        /// </summary>
        /// <param name="rPack"></param>
        public virtual void AnalyseData(RecivePack rPack)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// CAN overload of the parse hook. A CAN_OBJ holds at most 8 data bytes, and DataLen gives
        /// how many of them carry data.
        /// </summary>
        public virtual void AnalyseData(CAN_OBJ rPack)
        {
            throw new NotImplementedException();
        }
        #region IBMS
        /// <summary>
        /// 采集模拟量数据
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public virtual SendPack GetPACKAnalog(byte adr, byte command = 1)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 采集告警信息
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public virtual SendPack GetPACKAlarms(byte adr, byte command = 1)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取电池串数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetPACKNum(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 管理系统命令集合包
        /// </summary>
        /// <param name="category"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ControlCommand(ControlCategory category, byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 充电MOS管控制
        /// </summary>
        /// <param name="mosctrl"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ChargingMOSFETControl(bool mosctrl, byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 放电MOS管控制
        /// </summary>
        /// <param name="mosctrl"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack DisChargingMOSFETControl(bool mosctrl, byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置进入硬件关机命令
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public abstract SendPack Hibernate(byte adr);
        /// <summary>
        /// CAN充电MOS管控制
        /// </summary>
        /// <param name="mosctrl"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual CANPack CANChargingMOSFETControl(bool mosctrl, byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// CAN放电MOS管控制
        /// </summary>
        /// <param name="mosctrl"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual CANPack CANDisChargingMOSFETControl(bool mosctrl, byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 生成修改参数包
        /// </summary>
        /// <returns></returns>
        public abstract ObservableCollection<SystemSettingPack> GenSystemSettingPack();
        /// <summary>
        /// 生成修改参数包
        /// </summary>
        /// <returns></returns>
        public abstract ObservableCollection<BMSSettingPack> GenSettingPack();

        public abstract ObservableCollection<BMSFormConfig1> GenFormSetting1();
        public abstract ObservableCollection<BMSFormConfig2> GenFormSetting2();

        /// <summary>
        /// 读单体参数记忆设置
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ReadSingleHibernateParameter(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读单条历史记录
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="No"></param>
        /// <returns></returns>
        public virtual SendPack ReadHistoryRecord(byte adr, int No)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ResetDefault(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置容量百分比
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetCapacityReleasePercentage(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读BMS容量
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetPACKCapacityInfo(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置pack容量
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetPACKCapacityInfo(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置单体参数记忆设置
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetSingleHibernateParameter(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 基准电压矫正
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack CalibrationReferenceVoltage(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 电流零点矫正
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack CurrentZeroCalibration(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 放电电流矫正
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack CalibrationDisChargingCurrent(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 充电电流矫正
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack CalibrationChargingCurrent(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 总电压矫正
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack CalibrationTotalVoltage(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 写全部参数及电池报警设置
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetFullParametersAndBatteryAlarm(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读全部参数及电池报警设置
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读管理系统日期时间
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetBMSDateTime(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置管理系统日期时间
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public virtual SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 清除单条历史记录
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ClearHistoryRecord(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置电池节数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetNumberOfBattery(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置均衡参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetEqualizationParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读均衡参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetEqualizationParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置定时存储的周期/间隔
        /// </summary>
        /// <param name="interval"></param>
        /// <returns></returns>
        public virtual SendPack SetTimedStorageInterval(int interval)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读定时存储的周期/间隔
        /// </summary>
        /// <returns></returns>
        public virtual SendPack GetTimedStorageInterval()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置开始时间
        /// </summary>
        /// <param name="startTime"></param>
        /// <returns></returns>
        public virtual SendPack SetTimedStorageStartTime(DateTime startTime)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读开始时间
        /// </summary>
        /// <returns></returns>
        public virtual SendPack GetTimedStorageStartTime()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置结束时间
        /// </summary>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public virtual SendPack SetTimedStorageEndTime(DateTime endTime)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读结束时间
        /// </summary>
        /// <returns></returns>
        public virtual SendPack GetTimedStorageEndTime()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置涓流充电时间
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetNumberOfCharges(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取主板软件版本相关信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetSoftwareVersionInformation(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取PACE软件版本相关信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public abstract SendPack GetPaceSoftwareVersionInformation(byte adr);
        /// <summary>
        /// 读产品信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetProductInformation(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置BMS产品信息
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public abstract SendPack SetBMSProductInformation(BMS bms);
        /// <summary>
        /// 设置PACK产品信息
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public abstract SendPack SetPACKProductInformation(BMS bms);
        /// <summary>
        /// 设置单体充电电压保护参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetSingleOverChargeParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读单体充电电压保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ReadSingleOverChargeParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置单体放电电压保护参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetSingleOverDisChargeParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读单体放电电压保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置总体充电电压保护参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetTotalOverChargeParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读总体充电电压保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ReadTotalOverChargeParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置总体放电电压保护参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetTotalOverDisChargeParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读总体放电电压保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置充电过流保护参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetChargeOverCurrentParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读充电过流保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置放电过流保护1参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetDisChargeOverCurrent1Parameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读放电过流保护1参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置电池高温保护参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetBatteryHighTemperatureParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读电池高温保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置电池低温保护参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetBatteryLowTemperatureParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读电池低温保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置MOSFET温度保护参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetMOSFETHighTemperatureParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读MOSFET温度保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置放电过流2参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetDisChargeOverCurrent2Parameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读放电过流2参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置短路保护延时参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetShortCircuitDelayParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读短路保护延时参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置环境温度参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetAmbientTemperatureParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读环境温度参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置限流值参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetCurrentLimitParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读限流值参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ReadCurrentLimitParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置逆变器协议
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetInverterProtocal(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读逆变器协议
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack ReadInverterProtocal(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 测试模式
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public virtual SendPack TestMode(ModeCode code)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 初始化采集数据
        /// </summary>
        /// <returns></returns>
        public abstract void InitMonitoringData();
        /// <summary>
        /// 读取配置文件中的协议
        /// </summary>
        /// <returns></returns>
        public virtual SendPack GetProtocolSerials(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取隔离配置状态
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetSoldershtsStatus(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 隔离配置
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetSoldershtsStatus(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取标定参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetCalibrationParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置标定参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetCalibrationParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置电池低压断开参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetLowBatteryCutOffParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取电池低压断开参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetLowBatteryCutOffParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置电池高压断开参数
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetHighBatteryCutOffParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 读取电池高压断开参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetHighBatteryCutOffParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置IP
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetIPParameter(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取IP参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetIPParameter(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置板子发送频率
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetSendIntervalOfBoard(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取板子发送频率
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetSendIntervalOfBoard(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取板子卫星数量
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetSatelliteNumOfBoard(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置里程
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetMileage(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取里程
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetMileage(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 设置云平台秘钥
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public virtual SendPack SetCloudKey(BMS bms)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取云平台秘钥
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetCloudKey(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 极小电流标定
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetCalibrateSmallCurrent(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取特殊参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetSpecialPara(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取协议版本
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetMCUInfo(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 获取主机所支持的所有协议
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public virtual SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int end)
        {
            throw new NotImplementedException();
        }
        #endregion

        /// <summary>
        /// 在线更新CAN通讯解析程序使用
        /// </summary>
        public ObservableCollection<ProtocolCode> CANProtocolCodes = new ObservableCollection<ProtocolCode>();
        /// <summary>
        /// 在线更新485通讯解析程序使用
        /// </summary>
        public ObservableCollection<ProtocolCode> RS485ProtocolCodes = new ObservableCollection<ProtocolCode>();
    }
}
