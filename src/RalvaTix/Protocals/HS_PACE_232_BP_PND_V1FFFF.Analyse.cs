/*
 * Decodes each reply frame from the battery management unit, switching on its command byte and
 * writing the decoded values into the shared BMSInstance state that the screens bind to. Most
 * branches mark the reply as handled on the TaskManager singleton by zeroing communication and
 * setting Analysed. Monitoring parse failures instead set IsRun to Fail and increment errIndex.
 * Live monitoring relies on order: a 0x42 analog reply builds the cell and temperature lists, and
 * a later 0x44 alarm reply attaches alarms to them. Settings replies form a numbered read/write
 * sequence reported through ReadStatu, and cell, temperature and record collections are rebuilt or
 * appended through the dispatcher.
 */
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using RalvaTix.Common;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_PND_V1FFFF : Abstract.RS232Protocal
    {
        /// <summary>
        /// The switch key is _rpack.cmd, and Bytes is the payload. Every branch does nothing when
        /// Bytes is null, except 0xa1, which then ends record reading. Among the other fields, num
        /// is treated as an error reply in acknowledgements whenever it is nonzero. The bytes of
        /// PACKCOMMAND select variants in 0x42, 0x44 and 0x61.
        /// </summary>
        public override void AnalyseData(Interface.RecivePack _rpack)
        {
            byte cmd = _rpack.cmd;
            // Codes without their own case fall to default, which treats the reply as a bare
            // acknowledgement and only shows success or error.
            switch (cmd)
            {
                //查询地址
                case 0x90:
                    #region
                    // Only Bytes[0] is read here and handed to InitPACKS. No CurrentAdr or
                    // monitoring state is touched by this reply.
                    if (_rpack.Bytes != null)
                    {
                        //电池数量地址，初始化PACK列表
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);

                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        // These two assignments sit inside each branch rather than after the
                        // switch. Paths that fail, such as a rejected 0x42, a failed 0x44 or an
                        // error reply in default, therefore leave communication and Analysed
                        // unchanged.
                        manager.communication = 0;
                        manager.Analysed = true;
                    }
                    break;
                #endregion

                //模拟量
                case 0x42:
                    {
                        #region
                        // A null payload skips the whole analog branch silently: no error is
                        // counted and the handled flags are not set.
                        if (_rpack.Bytes != null)
                        {
                            // The second argument is true only when the first PACKCOMMAND byte is
                            // 0xFF. PACKAnalog turns the payload into a packs array, of which only
                            // packs[0] is used below.
                            var analog = new PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xff, _rpack.adr,
                                _rpack.InfoLen);
                            // packindex is fixed at 0, so only the first pack parsed from a reply
                            // reaches MonitoringData, whatever number of packs PACKAnalog
                            // produces.
                            var packindex = 0;
                            // Each link of the chain is tested in turn. When any of them is
                            // missing, the else branch at the end logs a length error and counts
                            // one failure in errIndex.
                            if (analog != null && analog.packs != null && analog.packs.Length > packindex &&
                                analog.packs[packindex] != null)
                            {
                                //电池地址，作为后续交互命令的地址
                                BMSInstance.CurrentAdr = _rpack.adr;
                                #region 数据检测

                                // The sum of all cell voltages must lie within 80% to 120% of
                                // PackAllVoltage. For example, against a total of 52,000 the
                                // window is 41,600 to 62,400, so a cell sum of 51,800 passes and a
                                // sum of 40,000 is rejected. The cell readings and the pack total
                                // must share one unit for this check to mean anything.
                                double all = 0;
                                foreach (var item in analog.packs[packindex].SingleBatteryVoltages)
                                    all += item;

                                //探测单体电压之和且与PACk电压的20%也存在误差，则直接舍弃
                                if (all > analog.packs[packindex].PackAllVoltage * 1.2 ||
                                    all < analog.packs[packindex].PackAllVoltage * 0.8)
                                {
                                    // A rejected reply returns from AnalyseData at once. No
                                    // display value is written and the handled flags stay unset,
                                    // yet CurrentAdr has already taken this reply's address just
                                    // above.
                                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                        LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                    BMSInstance.IsRun = RunStatusEnum.Fail;
                                    SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                                    return;
                                }

                                #endregion 数据检测

                                //组装用于界面上最上面的显示数据
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage =
                                    analog.packs[packindex].PackAllVoltage / 1000d;
                                // Scaling for the top display: AllVoltage divides the raw total by
                                // 1000 and SelectCurrent divides by 100. Raw 52,000 therefore
                                // shows 52, and raw -1,250 shows -12.5. SOH, SOC, cycles and both
                                // capacities are copied without scaling.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent =
                                    analog.packs[packindex].PackCurrent / 100d;
                                // MonitoringData is indexed by SelectPack - 1, so SelectPack is
                                // 1-based: pack 1 fills slot 0, and a SelectPack of 0 would index
                                // out of range.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH =
                                    (double) analog.packs[packindex].SOH;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC =
                                    (double) analog.packs[packindex].SOC;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles =
                                    analog.packs[packindex].Cycles;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity =
                                    analog.packs[packindex].PackRemainingCapacity;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity =
                                    analog.packs[packindex].PackFullyCapacity;

                                //如果电池数量大于0，组装电池数据到界面上显示
                                if (analog.packs[packindex].BatteryNum > 0)
                                {
                                    // CheckBeginInvokeOnUI runs the lambda at once when already on
                                    // the UI thread and otherwise queues it. When it is queued,
                                    // the lambda reads analog and SelectPack at the moment it
                                    // executes, and the max/min values below are written before
                                    // the rebuilt list appears.
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        //进行再一次赋值，如果此处的警报值原本已经被赋值了，则不重建新的集合
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries
                                                .Count > 0)
                                        {
                                            //创建报警集合
                                            var alarms = new System.Collections.ObjectModel.ObservableCollection<PACKData.AlarmEnum
                                            >();
                                            //创建均衡状态集合
                                            var balanceds =
                                                new System.Collections.ObjectModel.ObservableCollection<bool
                                                >();
                                            // Alarm and balance flags are copied out of the old
                                            // list by position before Clear. This lets the state
                                            // set by the last 0x44 reply survive the rebuild: old
                                            // cell i hands its alarm and balance to new cell i.
                                            foreach (var it in BMSInstance.MonitoringData[
                                                BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                alarms.Add(it.Alarm);
                                                balanceds.Add(it.IsBalanced);
                                            }

                                            //清除单体电芯列表
                                            BMSInstance.MonitoringData[
                                                BMSInstance.SelectPack - 1].SingleBatteries.Clear();

                                            //根据检测到的单体电芯数量添加电芯实体到单体电芯列表
                                            for (var i = 0; i < analog.packs[packindex].BatteryNum; i++)
                                            {
                                                // Cells beyond the old count get alarm 0 and
                                                // balanced false. With 16 old cells and 18 new ones,
                                                // cells 17 and 18 start clean. Cell numbers are
                                                // 1-based (i + 1), and BatteryNum must not exceed
                                                // the length of SingleBatteryVoltages.
                                                BMSInstance.MonitoringData[
                                                        BMSInstance.SelectPack - 1].SingleBatteries
                                                    .Add(new Model.Monitoring.SingleBatteryVoltage(
                                                        i + 1, analog.packs[packindex].SingleBatteryVoltages[i],
                                                        (PACKData.AlarmEnum) (i >= alarms.Count ? 0 : alarms[i]),
                                                        i < balanceds.Count && balanceds[i]));
                                            }
                                        }
                                        else
                                        {
                                            //清除单体电芯列表
                                            BMSInstance.MonitoringData[
                                                BMSInstance.SelectPack - 1].SingleBatteries.Clear();

                                            //根据检测到的单体电芯数量添加电芯实体到单体电芯列表
                                            for (var i = 0; i < analog.packs[packindex].BatteryNum; i++)
                                            {
                                                // An empty list, as on the first reply for a pack,
                                                // is filled using the two-argument constructor.
                                                // Alarm and balance are then left at whatever that
                                                // constructor defaults to.
                                                BMSInstance.MonitoringData[
                                                        BMSInstance.SelectPack - 1].SingleBatteries
                                                    .Add(new Model.Monitoring.SingleBatteryVoltage(
                                                        i + 1, analog.packs[packindex].SingleBatteryVoltages[i]));
                                            }
                                        }
                                    });

                                    //组装界面上的差值的最大、最小、压差数值
                                    BMSInstance.MonitoringData[
                                            BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage =
                                        analog.packs[packindex].SingleBatteryVoltages.Max();
                                    // Max and Min scan the parsed array directly, not the rebuilt
                                    // list, so they are correct even while the UI rebuild is still
                                    // queued. For cells [3300, 3310, 3290, 3310], the max is 3310
                                    // and the min is 3290.
                                    BMSInstance.MonitoringData[
                                            BMSInstance.SelectPack - 1].MinSingleBatteryVoltage =
                                        analog.packs[packindex].SingleBatteryVoltages.Min();
                                    // Array.IndexOf returns the first position holding the stored
                                    // value, and 1 is added to make it a 1-based cell number. In
                                    // [3300, 3310, 3290, 3310], the max 3310 maps to cell 2, not
                                    // cell 4, and the min 3290 maps to cell 3.
                                    BMSInstance.MonitoringData[
                                            BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(
                                        analog.packs[packindex].SingleBatteryVoltages,
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1]
                                            .MaxSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[
                                            BMSInstance.SelectPack - 1].MinSingleIndex =
                                        Array.IndexOf(analog.packs[packindex].SingleBatteryVoltages,
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1]
                                                    .MinSingleBatteryVoltage) +
                                            1;
                                    // VoltageDifference is the stored max minus the stored min, so
                                    // the example above gives 3310 - 3290 = 20, in the same raw
                                    // unit as the cell voltages.
                                    BMSInstance.MonitoringData[
                                            BMSInstance.SelectPack - 1].VoltageDifference =
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1]
                                            .MaxSingleBatteryVoltage -
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1]
                                            .MinSingleBatteryVoltage;
                                }

                                //如果温度大于0，组装温度到界面上显示
                                if (analog.packs[packindex].TemperatureNum > 0)
                                {
                                    // The temperature list is rebuilt through the dispatcher in
                                    // the same way as the cells, so the same rules apply: it is
                                    // deferred when off the UI thread, and alarms are preserved by
                                    // position.
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        // Existing temperature alarms are copied out by position
                                        // before Clear. A slot that exists only in the new list
                                        // gets alarm 0 through the bounds test below.
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures
                                                .Count > 0)
                                        {
                                            //创建告警集合
                                            var alarms =
                                                new System.Collections.ObjectModel.ObservableCollection<PACKData.AlarmEnum
                                                >();
                                            foreach (var it in BMSInstance.MonitoringData[
                                                BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                alarms.Add(it.Alarm);
                                            }

                                            //清除温度列表
                                            BMSInstance.MonitoringData[
                                                BMSInstance.SelectPack - 1].Temperatures.Clear();

                                            // Slots are labelled by position. All but the last two
                                            // are numbered probes, the second-to-last uses the
                                            // MOSTemperatureHeader text and the last uses the
                                            // ENVTemperatureHeader text. With TemperatureNum 6,
                                            // entries 1 to 4 are numbered, 5 is MOS and 6 is ENV.
                                            // With TemperatureNum 2, the entries are MOS then ENV.
                                            // With TemperatureNum 1, the single entry takes the
                                            // ENV label.
                                            for (int i = 0; i < analog.packs[packindex].TemperatureNum; i++)
                                            {
                                                if (i < analog.packs[packindex].TemperatureNum - 2)
                                                {
                                                    // Each raw reading has 2730 subtracted, is
                                                    // multiplied by 0.1 and is rounded to one decimal.
                                                    // Raw 2980 gives 25.0 and raw 2700 gives -3.0. The
                                                    // label is the TemperatureHeader resource text
                                                    // followed by the 1-based probe number.
                                                    BMSInstance.MonitoringData[
                                                            BMSInstance.SelectPack - 1].Temperatures
                                                        .Add(new Model.Monitoring.TemperatureInfo(
                                                            ResourceManager.Current.GetStringResourceByKey(
                                                                "TemperatureHeader") + (i + 1).ToString(),
                                                            Math.Round(
                                                                (analog.packs[packindex].Temperatures[i] -
                                                                 2730) * 0.1, 1),
                                                            (PACKData.AlarmEnum) (i >= alarms.Count ? 0 : alarms[i])));
                                                }
                                                else if (i == analog.packs[packindex].TemperatureNum - 2)
                                                {
                                                    // This slot uses the same conversion and alarm
                                                    // carry-over as the numbered probes. It differs only
                                                    // in taking the fixed MOSTemperatureHeader text
                                                    // without a number.
                                                    BMSInstance.MonitoringData[
                                                            BMSInstance.SelectPack - 1].Temperatures
                                                        .Add(new Model.Monitoring.TemperatureInfo(
                                                            ResourceManager.Current.GetStringResourceByKey(
                                                                "MOSTemperatureHeader"),
                                                            Math.Round(
                                                                (analog.packs[packindex].Temperatures[i] -
                                                                 2730) * 0.1, 1),
                                                            (PACKData.AlarmEnum) (i >= alarms.Count ? 0 : alarms[i])));
                                                }
                                                else if (i == analog.packs[packindex].TemperatureNum - 1)
                                                {
                                                    BMSInstance.MonitoringData[
                                                            BMSInstance.SelectPack - 1].Temperatures
                                                        .Add(new Model.Monitoring.TemperatureInfo(
                                                            ResourceManager.Current.GetStringResourceByKey(
                                                                "ENVTemperatureHeader"),
                                                            Math.Round(
                                                                (analog.packs[packindex].Temperatures[i] -
                                                                 2730) * 0.1, 1),
                                                            (PACKData.AlarmEnum) (i >=
                                                                                  alarms.Count
                                                                ? 0
                                                                : alarms[i])));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            //清除温度列表
                                            BMSInstance.MonitoringData[
                                                BMSInstance.SelectPack - 1].Temperatures.Clear();

                                            // A fresh list is built with the same labelling and
                                            // conversion but the constructor without an alarm
                                            // argument, so no alarm state exists until a 0x44
                                            // reply sets it.
                                            for (int i = 0; i < analog.packs[packindex].TemperatureNum; i++)
                                            {
                                                if (i < analog.packs[packindex].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[
                                                            BMSInstance.SelectPack - 1].Temperatures
                                                        .Add(new Model.Monitoring.TemperatureInfo(
                                                            ResourceManager.Current.GetStringResourceByKey(
                                                                "TemperatureHeader") +
                                                            (i + 1).ToString(),
                                                            Math.Round(
                                                                (analog.packs[packindex].Temperatures[i] -
                                                                 2730) * 0.1, 1)));
                                                }
                                                else if (i == analog.packs[packindex].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[
                                                            BMSInstance.SelectPack - 1].Temperatures
                                                        .Add(new Model.Monitoring.TemperatureInfo(
                                                            ResourceManager.Current.GetStringResourceByKey(
                                                                "MOSTemperatureHeader"),
                                                            Math.Round(
                                                                (analog.packs[packindex].Temperatures[i] -
                                                                 2730) * 0.1, 1)));
                                                }
                                                else if (i == analog.packs[packindex].TemperatureNum - 1)
                                                {
                                                    BMSInstance.MonitoringData[
                                                            BMSInstance.SelectPack - 1].Temperatures
                                                        .Add(new Model.Monitoring.TemperatureInfo(
                                                            ResourceManager.Current.GetStringResourceByKey(
                                                                "ENVTemperatureHeader"),
                                                            Math.Round(
                                                                (analog.packs[packindex].Temperatures[i] -
                                                                 2730) * 0.1, 1)));
                                                }
                                            }
                                        }
                                    });
                                }

                                //组装这个数据用于查看详细中的公共赋值
                                BMSInstance.CurrentMonitoringData =
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];

                                //启动秒表
                                var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                                // These flags are reached only when the voltage check passed. They
                                // are set as soon as the UI rebuilds have been handed to the
                                // dispatcher, which may be before those rebuilds have run.
                                manager.communication = 0;
                                manager.Analysed = true;
                            }
                            else
                            {
                                //日志
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                                // This branch covers a null analog, an empty packs array or a null
                                // first pack. Unlike the voltage rejection it ends with break
                                // rather than return, which has the same effect here.
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                            }
                        }
                        break;
                    }
                    #endregion

                //告警状态
                case 0x44:
                    {
                        #region

                        // The 0x44 alarm reply updates alarm, balance and status flags for the
                        // selected pack. When parallel monitoring is on, it also records one row
                        // of pack data.
                        if (_rpack.Bytes != null)
                        {
                            // Everything in this case runs inside the try. Any exception while
                            // decoding or applying alarms is logged when logging is on, sets IsRun
                            // to Fail and increments errIndex, and the handled flags stay unset.
                            try
                            {
                                //根据收到的PACK信息组装初始化一个PACKAlarm列表
                                var pAlarms = new PACKAlarms(_rpack.Bytes, false, _rpack.adr, _rpack.InfoLen);

                                //PACK 0下标 ，PAKC 1下标，分别表示Master PACK和第一个从PACK，因为一个电池下面只需要1个00PACK的信息
                                var packindex = 0;
                                // packs[0] is read without a length test. An empty packs array
                                // therefore throws into the catch below instead of taking this
                                // branch, and both outcomes count one error.
                                if (pAlarms == null || pAlarms.packs[packindex] == null)
                                {
                                    //日志
                                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                        LogHelper.WriteLog("解析44命令失败,丢弃");
                                    BMSInstance.IsRun = RunStatusEnum.Fail;
                                    SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                    break;
                                }

                                //电池地址，作为后续交互命令的地址
                                BMSInstance.CurrentAdr = _rpack.adr;
                                //告警电压参考总电压值，
                                //说明：10mV电压告警，要称以100,
                                //20mV电压告警，要称以50，
                                //30mV电压告警，要乘以33,
                                //40mV电压告警，要称以25，
                                //因此此值组装成一个静态属性，提供给后续使用
                                BMSInstance.VAlarm = pAlarms.packs[packindex].PACKAllVoltage;

                                //采集均衡差值得到单体电芯的均衡状态
                                var balancedStatus = BalancedStatus2Array(new[]
                                {
                                    pAlarms.packs[packindex].EqualisationStates1,
                                    pAlarms.packs[packindex].EqualisationStates2
                                });

                                //单体电芯报警状态组装及设置
                                if (pAlarms.packs[packindex].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries
                                                    .Count == pAlarms.packs[packindex].SingleBatteryAlarms.Length)
                                    {
                                        // Alarms and balance flags are applied only when the cell
                                        // list holds exactly as many entries as the alarm array. A
                                        // 0x44 reply that arrives before the 0x42 rebuild has
                                        // landed, or that carries a different cell count, leaves
                                        // the cells untouched. The array from BalancedStatus2Array
                                        // must be at least that long.
                                        for (var i = 0; i < pAlarms.packs[packindex].SingleBatteryAlarms.Length; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i]
                                                .Alarm = pAlarms.packs[packindex].SingleBatteryAlarms[i];
                                            // Flags written here persist across later 0x42
                                            // rebuilds, because the rebuild copies each Alarm and
                                            // IsBalanced forward by position.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i]
                                                .IsBalanced = balancedStatus[i];
                                        }
                                    }

                                //温度报警状态组装及设置
                                if (pAlarms.packs[packindex].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures
                                                    .Count == pAlarms.packs[packindex].TemperatureAlarms.Length)
                                    {
                                        // Temperature alarms follow the same count-equality rule,
                                        // and alarm i maps to slot i. The last two alarm entries
                                        // therefore land on the MOS and ENV slots.
                                        for (var i = 0; i < pAlarms.packs[packindex].TemperatureAlarms.Length; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i]
                                                .Alarm = pAlarms.packs[packindex].TemperatureAlarms[i];
                                        }
                                    }

                                //PACK参数值也组装到界面上显示
                                BMSInstance.PackStates.FullyCharge =
                                    (pAlarms.packs[packindex].ProtectStates2 & 0x80) == 0x80;
                                // Flag bits: bit 0x80 of ProtectStates2 sets FullyCharge. In
                                // InstructionsStates, 0x02 drives the charge MOS state, 0x04 the
                                // discharge MOS state, 0x80 Heater, 0x20 ACin and 0x01 Limit. For
                                // example, InstructionsStates 0x86 turns on charge MOS, discharge
                                // MOS and Heater, and clears ACin and Limit.
                                BMSInstance.PackStates.UpdateChargeMOSState(
                                    (pAlarms.packs[packindex].InstructionsStates & 0x02) == 0x02);
                                BMSInstance.PackStates.UpdateDisChargeMOSState(
                                    (pAlarms.packs[packindex].InstructionsStates & 0x04) == 0x04);
                                BMSInstance.PackStates.Heater =
                                    (pAlarms.packs[packindex].InstructionsStates & 0x80) == 0x80;
                                BMSInstance.PackStates.ACin = (pAlarms.packs[packindex].InstructionsStates & 0x20) == 0x20;
                                BMSInstance.PackStates.Limit = (pAlarms.packs[packindex].InstructionsStates & 0x01) == 0x01;
                                // In ControlStates, 0x40 sets StaticBalance and 0x01 the beep
                                // alarm enable. Bits 0x20 and 0x10 are inverted, so a set bit
                                // disables the LED alarm or the limit. ControlStates 0x61 gives
                                // StaticBalance on, beep on, LED alarm disabled and limit enabled.
                                BMSInstance.PackStates.StaticBalance =
                                    (pAlarms.packs[packindex].ControlStates & 0x40) ==
                                    0x40;
                                // The charge and discharge current flags come from the sign of
                                // SelectCurrent stored by the last 0x42 reply, not from this
                                // payload. A current of exactly 0 clears both flags.
                                BMSInstance.PackStates.NomalChargeCurrent =
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
                                BMSInstance.PackStates.NomalDisChargeCurrent =
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;
                                BMSInstance.PackStates.UpdateLEDAlarmEnable(
                                    !((pAlarms.packs[packindex].ControlStates & 0x20) == 0x20));
                                BMSInstance.PackStates.UpdateLimitEnable(
                                    !((pAlarms.packs[packindex].ControlStates & 0x10) ==
                                      0x10));
                                BMSInstance.PackStates.UpdateBeepAlarmEnable(
                                    (pAlarms.packs[packindex].ControlStates & 0x01) == 0x01);

                                //提供专用的静态变量存放三种故障、告警、保护的字符串用于界面上显示
                                BMSInstance.
                                    MalfunctionState[BMSInstance.SelectPack - 1] =
                                    GetFaultStr(pAlarms.packs[packindex].ErrStates);
                                // The three status texts are cached per pack at index SelectPack -
                                // 1 and then copied into the Current properties for the selected
                                // pack. The same GetFaultStr, GetProtectStr and GetAlarmStr
                                // helpers decode the status bytes of 0xa1 records.
                                BMSInstance.
                                    ProtectionState[BMSInstance.SelectPack - 1] =
                                    GetProtectStr(pAlarms.packs[packindex].ProtectStates1,
                                        pAlarms.packs[packindex].ProtectStates2,
                                        pAlarms.packs[packindex].InstructionsStates);
                                BMSInstance.
                                    WarnningState[BMSInstance.SelectPack - 1] =
                                    GetAlarmStr(pAlarms.packs[packindex].AlarmStates1,
                                        pAlarms.packs[packindex].AlarmStates2);
                                //从上面的静态变量中获取当前选择的PACK的此三种告警信息通过静态属性来支持界面上的绑定
                                BMSInstance.CurrentMalfunctionState =
                                    BMSInstance.MalfunctionState[
                                        BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentProtectionState =
                                    BMSInstance.ProtectionState[
                                        BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentWarnningState =
                                    BMSInstance.WarnningState[BMSInstance.SelectPack - 1];

                                //如果启用了并联状态
                                if (BMSInstance.ParallerMonitoringEnable)
                                {
                                    // A row is recorded when polling and the selected pack differs
                                    // from pack (the last recorded one), when not polling at all,
                                    // or when polling with a single pack. Example: polling packs 1
                                    // and 2 records 1, then 2, then 1 again. A second consecutive
                                    // reply for pack 1 is skipped while another pack exists.
                                    if ((BMSInstance.IsPolling &&
                                         BMSInstance.SelectPack != pack) ||
                                        (!BMSInstance.IsPolling) ||
                                        (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling))
                                    {
                                        // The first PACKCOMMAND byte must equal the selected pack
                                        // number. Updating pack right after is what makes the
                                        // repeat test above skip the next consecutive reply for
                                        // this pack.
                                        if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                        {
                                            //确保同一个PACK不会被重复写入数据库等操作
                                            pack = BMSInstance.SelectPack;
                                            var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                                            // GenColumn is broadcast only while GenedColumn is
                                            // false, so the column setup follows the first
                                            // recorded row and later rows reuse it. The Messenger
                                            // send completes before the flag flips.
                                            if (!manager.GenedColumn)
                                            {
                                                Messenger.Default.Send(new object(), "GenColumn");
                                                manager.GenedColumn = true;
                                            }

                                            //组装单个包的监控数据用于界面的单个PACK数据的展示
                                            var data = new SinglePackData();

                                            data.Current =
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                            // Index is one more than the number of rows already in
                                            // SinglePackDatas, so the first row is 1.
                                            data.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                            data.TotalVoltage =
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                            data.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                            // DateTime.Now.ToString() formats with the current
                                            // culture, so the stored text varies with system
                                            // settings.
                                            data.DataTime = DateTime.Now.ToString();
                                            data.PackNo = BMSInstance.SelectPack;
                                            data.FullCapacity =
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1]
                                                    .FullCapacity;
                                            data.RemainingCapacity =
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1]
                                                    .RemainingCapacity;
                                            // The message texts are read from the per-pack caches
                                            // filled a few lines above, so they belong to this
                                            // same reply.
                                            data.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                            data.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                            data.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];

                                            //组装最大单体电压与最小单体电压用于界面显示
                                            data.SingleMaxVoltage =
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1]
                                                    .MaxSingleBatteryVoltage;
                                            data.SingleMinVoltage =
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1]
                                                    .MinSingleBatteryVoltage;

                                            //组装单个电芯的数据用于界面显示
                                            foreach (var single in BMSInstance.MonitoringData[
                                                BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                // Voltages and temperatures are copied from the
                                                // displayed lists, not from the payload. They hold
                                                // whatever the latest 0x42 rebuild has placed there
                                                // by this point.
                                                data.SingleBMSVoltages.Add(single.Voltage);
                                            }

                                            //组装温度的数据集合用于界面显示
                                            foreach (var temp in BMSInstance.MonitoringData[
                                                BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                data.Temperatures.Add(temp.Temperature);
                                            }

                                            if (BMSInstance.Write2DBEnable)
                                            {
                                                // The database table is created with the first
                                                // recorded row. It is named from the current time
                                                // formatted yyyyMMddHHmmss and sized by that row's
                                                // cell and temperature counts. Later rows are
                                                // inserted into the same table without the counts
                                                // being compared again.
                                                if (!manager.CreatedTable)
                                                {
                                                    manager.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                    manager.CreateTable(
                                                        data.SingleBMSVoltages.Count(),
                                                        data.Temperatures.Count());
                                                    manager.CreatedTable = true;
                                                }

                                                // InsertData runs on the thread handling this reply,
                                                // before the row reaches the on-screen grid.
                                                manager.InsertData(data);
                                            }

                                            //添加到普通数据表格中数据
                                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                            {
                                                // The grid append and the ScrollLast message run in
                                                // that order on the UI thread, so the scroll request
                                                // follows the newly added row.
                                                BMSInstance.SinglePackDatas.Add(data);
                                                Messenger.Default.Send(new object(), "ScrollLast");
                                            });
                                        }
                                    }
                                }

                                //启动秒表
                                var manager1 = SimpleIoc.Default.GetInstance<TaskManager>();
                                // The handled flags are set whether or not a row was recorded.
                                // Only an exception or a missing first pack skips them.
                                manager1.communication = 0;
                                manager1.Analysed = true;
                            }
                            catch (Exception ex)
                            {
                                //日志
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                            }
                        }
                        break;
                        #endregion
                    }

                //软件版本
                case 0xc1:
                    // The reply is accepted only when the payload is exactly 20 bytes. Any other
                    // length is ignored without touching the handled flags or CurrentAdr.
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        // Zero bytes and spaces are stripped anywhere in the text, not only
                        // trimmed at the ends, so "AB 12" padded with zeros becomes "AB12".
                        var str = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20).Replace("\0", "").Replace(" ", "");
                        BMSInstance.SoftWareVersion = str;

                        //电池地址，作为后续交互命令的地址
                        BMSInstance.CurrentAdr = _rpack.adr;
                    }

                    break;

                //厂家信息
                case 0xc2:
                    // Exactly 40 payload bytes are required. The loop length comes from InfoLen /
                    // 2 rather than Bytes.Length: with InfoLen 80 it walks 40 bytes, putting
                    // indexes 0 to 19 into BMS and 20 to 39 into PACK.
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                    {
                        //电池地址，作为后续交互命令的地址
                        BMSInstance.CurrentAdr = _rpack.adr;

                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        //公司、PACK分别占用20个字节
                        var len = _rpack.InfoLen / 2;
                        var array = new byte[20];
                        var hasPack = false;
                        // cnt is the length of the PACK part. Inside the loop i is below len, so i
                        // - 20 < cnt always holds and every index past 19 is taken.
                        var cnt = len - 20;
                        var array_PACK = new byte[cnt];
                        var BMS = string.Empty;
                        var PACK = string.Empty;
                        for (var i = 0; i < len; i++)
                        {
                            //BMS
                            if (i <= 19)
                            {
                                // Each step decodes the whole payload as ASCII and takes character
                                // i. Since ASCII maps one byte to one character, character
                                // positions match byte positions.
                                var str =
                                    Encoding.ASCII.GetString(_rpack.Bytes)
                                        .Substring(i, 1);
                                BMS += str;
                            }
                            else
                            {
                                hasPack = true;
                                //pack
                                if (i - 20 < cnt)
                                {
                                    var str =
                                        Encoding.ASCII.GetString(_rpack.Bytes)
                                            .Substring(i, 1);
                                    PACK += str;
                                }
                            }
                        }

                        BMS = BMS.Replace("\0", "").Replace(" ", "");
                        // PACKInfo is replaced only when the loop reached index 20. With InfoLen
                        // 40 (len 20), PACKInfo keeps its old value while BMSInfo is still
                        // updated.
                        if (hasPack)
                        {
                            PACK = PACK.Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACKInfo = PACK;
                        }

                        BMSInstance.BMSInfo = BMS;
                    }

                    break;

                //数据回读
                case 0xa1:
                    // One stored board record arrives per reply, and an empty payload signals that
                    // no records remain.
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        // An empty payload ends record reading: IsReadBoardRecords is cleared and
                        // TaskManager is told to resume polling. The same steps follow a null
                        // payload or a parse exception.
                        if (_rpack.Bytes.Length == 0)
                        {
                            var manager1 =
                                (TaskManager) SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            manager1.ContinuePolling(true);
                            return;
                        }

                        try
                        {
                            var Bytes = _rpack.Bytes;
                            var packData = new SinglePackData();
                            packData.PackNo = BMSInstance.SelectPack;
                            var tmp = 0;
                            var time = string.Empty;
                            // The record is big-endian. It starts with six date-time bytes, the
                            // year offset by 2000 and nothing zero-padded. Then come a cell count
                            // N with N two-byte voltages, and a temperature count M with M
                            // two-byte temperatures. Current, total voltage, remaining capacity
                            // and full capacity follow as words, then six status bytes. With N 16
                            // and M 4, the record is 6+1+32+1+8+8+6 = 62 bytes.
                            time += System.Convert.ToString(Bytes[tmp++] + 2000);
                            time += "-";
                            time += System.Convert.ToString(Bytes[tmp++]);
                            time += "-";
                            time += System.Convert.ToString(Bytes[tmp++]);
                            time += " ";
                            time += System.Convert.ToString(Bytes[tmp++]);
                            time += ":";
                            time += System.Convert.ToString(Bytes[tmp++]);
                            time += ":";
                            time += System.Convert.ToString(Bytes[tmp++]);
                            packData.DataTime = time;

                            // Index counts rows already in BoardData, so the first record of a
                            // readback is numbered 1 when the grid starts empty.
                            packData.Index = BMSInstance.BoardData.Count() + 1;
                            var varSingleNum = Bytes[tmp++];

                            for (var i = 0; i < varSingleNum; i++)
                            {
                                // Each pair is combined high byte first, because C# evaluates the
                                // left tmp++ before the right one. Bytes 0x0C, 0xE4 give 0x0CE4 =
                                // 3300. A count byte limits N to 255.
                                packData.SingleBMSVoltages.Add(
                                    System.Convert.ToUInt16((Bytes[tmp++] << 8) + Bytes[tmp++]));
                            }

                            var varTemperatureNum = Bytes[tmp++];

                            for (var i = 0; i < varTemperatureNum; i++)
                            {
                                var var = System.Convert.ToUInt16((Bytes[tmp++] << 8) + Bytes[tmp++]);
                                var varConvertTemperature = System.Convert.ToDouble(var);
                                // Unlike the live 0x42 path, temperatures here subtract 2730 and
                                // divide by 10 without rounding, so raw 2985 gives 25.5.
                                varConvertTemperature = (varConvertTemperature - 2730) / 10;
                                packData.Temperatures.Add(varConvertTemperature);
                            }

                            // The current word is cast to short, which makes it signed: 0xFF, 0x38
                            // gives -200, stored as -2.0. Total voltage divides by 1000, and both
                            // capacities multiply by 10.
                            packData.Current =
                                (short) ((Bytes[tmp++] << 8) + Bytes[tmp++]) / 100.0;
                            packData.TotalVoltage =
                                System.Convert.ToUInt16((Bytes[tmp++] << 8) + Bytes[tmp++]) / 1000.0;
                            packData.RemainingCapacity =
                                System.Convert.ToUInt16((Bytes[tmp++] << 8) + Bytes[tmp++]) * 10;
                            packData.FullCapacity = System.Convert.ToUInt16((Bytes[tmp++] << 8) + Bytes[tmp++]) *
                                                  10;
                            // SOC is recomputed from the capacities rather than read from the
                            // record: remaining 8000 over full 10000 gives 80. The result is
                            // clamped to 0 to 100. A full capacity of 0 with remaining above 0
                            // gives infinity, which the upper clamp turns into 100.
                            var soc = Math.Round((double) packData.RemainingCapacity / (double) packData.FullCapacity * 100,
                                0);
                            if (soc > 100)
                            {
                                soc = 100;
                            }

                            if (soc < 0)
                            {
                                soc = 0;
                            }

                            packData.SOC = soc;

                            // The six status bytes do not follow the order the helpers take them.
                            // Bytes 1, 2 and 6 go to GetProtectStr, byte 3 goes to GetFaultStr,
                            // and bytes 4 and 5 go to GetAlarmStr.
                            var alarm1 = Bytes[tmp++];
                            var alarm2 = Bytes[tmp++];
                            var Malfunction = Bytes[tmp++];
                            var warn1 =
                                Bytes[tmp++];
                            var warn2 = Bytes[tmp++];
                            var alarm3 = Bytes[tmp++];
                            // Max and Min throw when a record has zero cells, and that lands in
                            // the catch, which ends record reading. The difference is max minus
                            // min, so 3310 and 3290 give 20.
                            packData.SingleMaxVoltage = packData.SingleBMSVoltages.Max();
                            packData.SingleMinVoltage = packData.SingleBMSVoltages.Min();
                            packData.SingleVoltageDiff = packData.SingleMaxVoltage - packData.SingleMinVoltage;

                            packData.ErrMsg = GetFaultStr(Malfunction);
                            packData.ProtectMsg = GetProtectStr(alarm1, alarm2, alarm3);
                            packData.WarnningMsg = GetAlarmStr(warn1, warn2);
                            // GenBoardColumn carries this record's cell and temperature counts. It
                            // is sent only while isGenedSaveRecordsCloumn is false.
                            if (!BMSInstance.isGenedSaveRecordsCloumn)
                            {
                                Messenger.Default.Send(
                                    new DynamicBMSTEM(packData.SingleBMSVoltages.Count(),
                                        packData.Temperatures.Count()),
                                    "GenBoardColumn");
                            }

                            // The Add to BoardData and the ScrollLast1 message run in that order
                            // on the UI thread. Index was computed from the count before this
                            // queued Add.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                BMSInstance.BoardData.Add(packData);
                                Messenger.Default.Send(new object(), "ScrollLast1");
                            });
                        }
                        catch (Exception)
                        {
                            // Any parse error, including a record shorter than its own counts
                            // imply, ends the readback the same way as an empty payload: reading
                            // stops and polling resumes.
                            var manager1 =
                                (TaskManager) SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            manager1.ContinuePolling(true);
                        }
                    }
                    else
                    {
                        // A null payload also ends the readback and resumes polling, but without
                        // setting the handled flags.
                        var manager1 =
                            (TaskManager) SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        manager1.ContinuePolling(true);
                        break;
                    }

                    break;

                //时间
                case 0xb1:
                    // Six bytes are read: the year offset by 2000, then month, day, hour, minute
                    // and second. Each of the last five is zero-padded to two digits by D2, so 5
                    // becomes 05, unlike the unpadded time in 0xa1 records.
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        var data = _rpack.Bytes;
                        var time = string.Empty;
                        time += System.Convert.ToString(data[0] + 2000);
                        time += "-";
                        time += System.Convert.ToString(data[1].ToString("D2"));
                        time += "-";
                        time += System.Convert.ToString(data[2].ToString("D2"));
                        time += " ";
                        time += System.Convert.ToString(data[3].ToString("D2"));
                        time += ":";
                        time += System.Convert.ToString(data[4].ToString("D2"));
                        time += ":";
                        time += System.Convert.ToString(data[5].ToString("D2"));
                        BMSInstance.BMSTime = time;
                        // ShowSuccess is raised for one second on a pool thread, so the one-second
                        // sleep does not hold up this receive path.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }

                    break;

                // This is the write acknowledgement for step 1 of the 15-step settings sequence. A
                // nonzero num marks the reply as an error.
                case 0xd0:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            // The error banner runs on a pool thread: it hides ShowExecuting,
                            // shows ShowErr for two seconds, then hides it. ReadStatu below still
                            // advances even when the reply reported an error.
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        // Step numbers pair each write code with its read code: d0/d1 1, d2/d3 2,
                        // d6/d7 3, d4/d5 4, d8/d9 5, da/db 6, e2/e3 7, ae/af 8, dc/dd 9, de/df 10,
                        // e4/e5 11, b5/b6 12, a8/a0 13, e0/e1 14. The final pair e6/e7 clears
                        // ReadStatu instead.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                    }

                    break;
                // This read reply fills FormCfg1[0] from nine bytes: an enable byte, then warning,
                // protection and recovery thresholds as big-endian words, then a delay byte.
                case 0xd1:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
                        var data = _rpack.Bytes;
                        var tmp = 0;
                        //总电压
                        BMSInstance.FormCfg1[0].IsEnable = data[tmp++] == 0x00 ? false : true;
                        // Each threshold word is divided by 1000 and rounded to two decimals, then
                        // passed as text. Bytes 0x0E, 0x10 give 3600, which displays as 3.6.
                        var warn = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round(warn / 1000.0, 2).ToString());
                        var protect = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg1[0].SetProtectValue(Math.Round(protect / 1000.0, 2).ToString());
                        var recover = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round(recover / 1000.0, 2).ToString());
                        // The delay byte is multiplied by 100, so 20 shows as 2000.
                        var delay = data[tmp++];
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((delay * 100).ToString());
                    }

                    break;

                case 0xd2:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                    }

                    break;
                // This uses the same nine-byte layout and scaling as 0xd1, written into
                // FormCfg1[1] for step 2.
                case 0xd3:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/15)";
                        var data = _rpack.Bytes;
                        var tmp = 0;
                        //放电电压
                        BMSInstance.FormCfg1[1].IsEnable = data[tmp++] == 0x00 ? false : true;
                        var warn = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round(warn / 1000.0, 2).ToString());
                        var protect = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg1[1].SetProtectValue(Math.Round(protect / 1000.0, 2).ToString());
                        var recover = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round(recover / 1000.0, 2).ToString());
                        var delay = data[tmp++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((delay * 100).ToString());
                    }

                    break;

                case 0xd4:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                    }

                    break;
                // This uses the same nine-byte layout and scaling as 0xd1, written into
                // FormCfg1[2]. It is step 4, although it fills the slot before the one that step 3
                // fills.
                case 0xd5:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/15)";
                        var data = _rpack.Bytes;
                        var tmp = 0;
                        //充电电压
                        BMSInstance.FormCfg1[2].IsEnable = data[tmp++] == 0x00 ? false : true;
                        var warn = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round(warn / 1000.0, 2).ToString());
                        var protect = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg1[2].SetProtectValue(Math.Round(protect / 1000.0, 2).ToString());
                        var recover = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round(recover / 1000.0, 2).ToString());
                        var delay = data[tmp++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((delay * 100).ToString());
                    }

                    break;

                case 0xd6:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                    }

                    break;
                // Step 3 fills FormCfg1[3] with the same nine-byte layout. The enable byte, three
                // words divided by 1000 and the delay times 100 all follow 0xd1.
                case 0xd7:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/15)";
                        var data = _rpack.Bytes;
                        var tmp = 0;
                        BMSInstance.FormCfg1[3].IsEnable = data[tmp++] == 0x00 ? false : true;
                        var warn = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round(warn / 1000.0, 2).ToString());
                        var protect = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg1[3].SetProtectValue(Math.Round(protect / 1000.0, 2).ToString());
                        var recover = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round(recover / 1000.0, 2).ToString());
                        var delay = data[tmp++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((delay * 100).ToString());
                    }

                    break;

                //行为04
                case 0xd8:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
                    }

                    break;
                // Seven bytes fill BmsCfgs[0]. The enable byte comes first, then two words stored
                // unscaled in Configs[0] and Configs[1], then a delay byte multiplied by 100 into
                // Configs[2].
                case 0xd9:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/15)";
                        var data = _rpack.Bytes;
                        var tmp = 0;
                        //总电压
                        BMSInstance.BmsCfgs[0].IsEnable = data[tmp++] == 0x00 ? false : true;
                        var pressDiff = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.BmsCfgs[0].Configs[0]
                            .SetValue(pressDiff);
                        var warnPressDiff = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.BmsCfgs[0].Configs[1]
                            .SetValue(warnPressDiff);
                        var delay = data[tmp++];
                        BMSInstance.BmsCfgs[0].Configs[2]
                            .SetValue(delay * 100);
                    }

                    break;

                case 0xda:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                    }

                    break;
                // The two words for BmsCfgs[2] are read as signed shorts and stored as absolute
                // values, so 0xFF, 0x38 (-200) becomes 200. The delay byte is multiplied by 100,
                // as in 0xd9.
                case 0xdb:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/15)";
                        var data = _rpack.Bytes;
                        var tmp = 0;
                        //总电压
                        BMSInstance.BmsCfgs[2].IsEnable = data[tmp++] == 0x00 ? false : true;
                        var warn = (short) ((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.BmsCfgs[2].Configs[0]
                            .SetValue(Math.Abs(warn));
                        var protect = (short) ((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.BmsCfgs[2].Configs[1]
                            .SetValue(Math.Abs(protect));
                        var delay = data[tmp++];
                        BMSInstance.BmsCfgs[2].Configs[2]
                            .SetValue(delay * 100);
                    }

                    break;

                case 0xdc:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
                    }

                    break;
                // Thirteen bytes are read. One enable byte is shared by FormCfg2[0] and
                // FormCfg2[2], followed by two groups of warning, protection and recovery words:
                // the first group for slot 0, the second for slot 2.
                case 0xdd:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/15)";
                        var data = _rpack.Bytes;
                        var tmp = 0;
                        //状态码：
                        //1：0x00，两个一起设置：
                        //2：0x01,只设置充电温度
                        //3：0x02，只设置放电温度
                        //放电温度,设置状态码时，01只能设置充电，02只能设置放电，00放电充电同时设置
                        BMSInstance.FormCfg2[0].IsEnable = (data[tmp++] != 0x00);
                        //warn
                        var warn = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        // The conversion divides by 10, rounds to two decimals and subtracts 273.
                        // Raw 2980 gives 298 and displays as 25, and raw 2630 gives -10.
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(warn / 10.0, 2) - 273).ToString());
                        //protect
                        var protect = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(protect / 10.0, 2) - 273).ToString());
                        //recover
                        var recover = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(recover / 10.0, 2) - 273)
                            .ToString());

                        //充电温度,设置状态码时，01只能设置充电，02只能设置放电，00放电充电同时设置
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        //warn
                        var warn1 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[2]
                            .SetWarnningValue((Math.Round(warn1 / 10.0, 2) - 273).ToString());
                        //protect
                        var protect1 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[2]
                            .SetProtectValue((Math.Round(protect1 / 10.0, 2) - 273).ToString());
                        //recover
                        var recover1 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[2]
                            .SetProtectionRecoveryValue((Math.Round(recover1 / 10.0, 2) - 273).ToString());
                    }

                    break;

                case 0xde:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                    }

                    break;
                // This uses the same thirteen-byte layout and conversion as 0xdd, filling
                // FormCfg2[1] and then FormCfg2[3], which share one enable byte.
                case 0xdf:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/15)";
                        var data = _rpack.Bytes;
                        var tmp = 0;
                        //状态码：
                        //1：0x00，两个一起设置：
                        //2：0x01,只设置充电温度
                        //3：0x02，只设置放电温度
                        //放电温度,设置状态码时，01只能设置充电，02只能设置放电，00放电充电同时设置
                        BMSInstance.FormCfg2[1].IsEnable = (data[tmp++] != 0x00);
                        //warn
                        var warn = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(warn / 10.0, 2) - 273).ToString());
                        //protect
                        var protect = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(protect / 10.0, 2) - 273).ToString());
                        //recover
                        var recover = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(recover / 10.0, 2) - 273)
                            .ToString());

                        //充电温度,设置状态码时，01只能设置充电，02只能设置放电，00放电充电同时设置
                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        //warn
                        var warn1 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[3]
                            .SetWarnningValue((Math.Round(warn1 / 10.0, 2) - 273).ToString());
                        //protect
                        var protect1 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[3]
                            .SetProtectValue((Math.Round(protect1 / 10.0, 2) - 273).ToString());
                        //recover
                        var recover1 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[3]
                            .SetProtectionRecoveryValue((Math.Round(recover1 / 10.0, 2) - 273).ToString());
                    }

                    break;

                //操作06
                case 0xe2:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                    }

                    break;
                // Three bytes are read with no enable byte. A signed word is stored as its
                // absolute value in BmsCfgs[2].Configs[3], then a byte multiplied by 25 goes into
                // Configs[4], so 4 becomes 100.
                case 0xe3:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/15)";
                        var data = _rpack.Bytes;
                        var tmp = 0;
                        //总电压
                        var h_1 = (short) ((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.BmsCfgs[2].Configs[3]
                            .SetValue(Math.Abs(h_1));
                        var h_2 = data[tmp++];
                        BMSInstance.BmsCfgs[2].Configs[4]
                            .SetValue(h_2 * 25);
                    }

                    break;
                //操作07
                case 0xe4:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                    }

                    break;
                // Only the first byte is read. It is multiplied by 25 into BmsCfgs[2].Configs[5],
                // so 8 becomes 200, and tmp is not advanced because nothing follows.
                case 0xe5:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/15)";
                        var data = _rpack.Bytes;
                        var tmp = 0;
                        //总电压
                        var h_1 = data[tmp];
                        BMSInstance.BmsCfgs[2].Configs[5]
                            .SetValue(h_1 * 25);
                    }

                    break;
                //操作08
                case 0xa8:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
                    }

                    break;
                // This read reply is step 13, paired with write code 0xa8. Of its two words, the
                // first is divided by 1000 into BmsCfgs[3].Configs[2] (3500 gives 3.5), and the
                // second is stored unscaled in Configs[3].
                case 0xa0:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/15)";
                        var data = _rpack.Bytes;
                        var tmp = 0;
                        var h_1 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.BmsCfgs[3].Configs[2]
                            .SetValue(h_1 / 1000.0);
                        var h_2 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.BmsCfgs[3].Configs[3]
                            .SetValue(h_2);
                    }

                    break;

                //操作09
                case 0xb5:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";
                    }

                    break;
                // This has the same shape as 0xa0 for step 12, filling BmsCfgs[3].Configs[0] with
                // the word divided by 1000 and Configs[1] with the raw word.
                case 0xb6:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/15)";
                        var data = _rpack.Bytes;
                        var tmp = 0;
                        var h_1 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.BmsCfgs[3].Configs[0]
                            .SetValue(h_1 / 1000.0);
                        var h_2 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.BmsCfgs[3].Configs[1]
                            .SetValue(h_2);
                    }

                    break;

                //操作05
                case 0xae:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                    }

                    break;
                // Five bytes fill BmsCfgs[1]: a word divided by 1000, a raw word, then a raw byte.
                // Unlike the other delay bytes, this last byte is not multiplied by 100.
                case 0xaf:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/15)";
                        var data = _rpack.Bytes;
                        var tmp = 0;
                        var h_1 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.BmsCfgs[1].Configs[0]
                            .SetValue(h_1 / 1000.0);
                        var h_2 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.BmsCfgs[1].Configs[1]
                            .SetValue(h_2);
                        var h_3 = data[tmp++];
                        BMSInstance.BmsCfgs[1].Configs[2]
                            .SetValue(h_3);
                    }

                    break;
                case 0xe0:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                    }

                    break;
                // Seven bytes fill FormCfg2[4]: the enable byte, then warning, protection and
                // recovery words with the same divide-by-10, minus-273 conversion as 0xdd.
                case 0xe1:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/15)";
                        var data = _rpack.Bytes;
                        var tmp = 0;
                        BMSInstance.FormCfg2[4].IsEnable = (data[tmp++] != 0x00);
                        //warn
                        var warn = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(warn / 10.0, 2) - 273).ToString());
                        //protect
                        var protect = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(protect / 10.0, 2) - 273).ToString());
                        //recover
                        var recover = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(recover / 10.0, 2) - 273)
                            .ToString());
                    }

                    break;
                // In this final write acknowledgement, ShowExecuting is cleared on every reply,
                // not only on error, and ReadStatu is emptied to end the progress text.
                case 0xe6:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;
                        BMSInstance.ShowExecuting = false;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = string.Empty;
                    }

                    break;
                // The final read reply has thirteen bytes like 0xdd. One enable byte is shared by
                // FormCfg2[6] and FormCfg2[5], then slot 6's three thresholds come before slot
                // 5's.
                case 0xe7:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;
                        BMSInstance.ShowExecuting = false;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        BMSInstance.ReadStatu = string.Empty;


                        //均衡06
                        var data = _rpack.Bytes;
                        var tmp = 0;
                        BMSInstance.FormCfg2[6].IsEnable = (data[tmp++] != 0x00);
                        //warn
                        var warn = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(warn / 10.0, 2) - 273).ToString());
                        //protect
                        var protect = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(protect / 10.0, 2) - 273).ToString());
                        //recover
                        var recover = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(recover / 10.0, 2) - 273)
                            .ToString());

                        //均衡05
                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        //warn
                        var warn1 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(warn1 / 10.0, 2) - 273).ToString());
                        //protect
                        var protect1 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(protect1 / 10.0, 2) - 273).ToString());
                        //recover
                        var recover1 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(recover1 / 10.0, 2) - 273)
                            .ToString());
                    }

                    break;

                // Three big-endian words are each multiplied by 10 and assigned to the SetValue
                // property of SystemCfgs[5] entries 0 to 2, so 150 becomes 1500. ShowSuccess then
                // flashes for one second.
                case 0xa6:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        var data = _rpack.Bytes;
                        var tmp = 0;
                        var h_1 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.SystemCfgs[5].Configs[0]
                            .SetValue = h_1 * 10;
                        var h_2 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.SystemCfgs[5].Configs[1]
                            .SetValue = h_2 * 10;
                        var h_3 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.SystemCfgs[5].Configs[2]
                            .SetValue = h_3 * 10;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }

                    break;

                //92
                case 0x92:
                    // The single byte is stored unscaled in SystemCfgs[8].Configs[0]. Case 0x94
                    // does the same for Configs[1].
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        var data = _rpack.Bytes;
                        var tmp = 0;
                        BMSInstance.SystemCfgs[8].Configs[0]
                            .SetValue = data[tmp];
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }

                    break;
                //94
                case 0x94:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        var data = _rpack.Bytes;
                        var tmp = 0;
                        BMSInstance.SystemCfgs[8].Configs[1]
                            .SetValue = data[tmp];
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }

                    break;
                // One big-endian word is stored unscaled in SystemCfgs[3].Configs[0], followed by
                // the one-second success flash.
                case 0xed:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        var data = _rpack.Bytes;
                        var tmp = 0;
                        var h_1 = System.Convert.ToUInt16((data[tmp++] << 8) + data[tmp++]);
                        BMSInstance.SystemCfgs[3].Configs[0]
                            .SetValue = h_1;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }

                    break;
                // Only a three-byte payload is decoded, as CAN code, RS485 code and mode. Any
                // other length sets all three settings to -1.
                case 0xeb:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        var data = _rpack.Bytes;
                        var tmp = 0;
                        if (data.Length == 3)
                        {
                            //通信协议
                            var canCode = data[tmp++];
                            var _485Code = data[tmp++];
                            BMSInstance.ProtocolSetting.Mode = data[tmp++];
                            //进行协议匹配
                            for (var i = 0; i < CANProtocolCodes.Count(); i++)
                            {
                                // Codes are matched against CANProtocolCodes by Code without a
                                // break, so if two entries share a code the last index wins. When
                                // nothing matches, CanProtocol keeps its previous value.
                                if (CANProtocolCodes[i].Code == canCode)
                                {
                                    BMSInstance.ProtocolSetting.CanProtocol = i;
                                }
                            }

                            for (var i = 0; i < RS485ProtocolCodes.Count(); i++)
                            {
                                // The RS485 code is matched against RS485ProtocolCodes by the same
                                // last-match rule. These fixed code tables differ from the lists
                                // filled by 0x60 and matched in 0x62.
                                if (RS485ProtocolCodes[i].Code == _485Code)
                                {
                                    BMSInstance.ProtocolSetting.RS485Protocol = i;
                                }
                            }
                        }
                        else
                        {
                            //未知协议
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -1;
                        }
                    }

                    break;
                // The payload holds a CAN count with that many serial bytes, then an RS485 count
                // with that many serial bytes. With 2 CAN and 3 RS485 protocols the payload is
                // 1+2+1+3 = 7 bytes. Items are appended to the existing lists.
                case 0x60:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        var data = _rpack.Bytes;
                        var tmp = 0;
                        //CAN协议个数
                        var CAN_Num = data[tmp++];
                        BMSInstance.CANProtocolNumber = CAN_Num;
                        for (var i = 0; i < CAN_Num; i++)
                        {
                            // Each ProtocolItem is built from one serial byte. The 0x61 reply
                            // later names it by matching ProtocolSerial.
                            BMSInstance.CANProtocolList
                                .Add(new ProtocolItem(data[tmp++]));
                        }

                        var _485_Num = data[tmp++];
                        BMSInstance.RS485ProtocolNumber = _485_Num;

                        for (var i = 0; i < _485_Num; i++)
                        {
                            BMSInstance.RS485ProtocolList
                                .Add(new ProtocolItem(data[tmp++]));
                        }
                    }

                    break;
                // This reply names the protocols whose serials are listed in PACKCOMMAND. The
                // second PACKCOMMAND byte picks the list (0 for CAN, 1 for RS485), the third must
                // equal the payload's first byte, and the serials are taken from the fourth byte
                // onward.
                case 0x61:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        var data = _rpack.Bytes;
                        var tmp = 0;
                        //数据的值暂时不用
                        var str = string.Empty;
                        var serial_Num = data[tmp++];
                        var protolType = _rpack.PACKCOMMAND[0];
                        var serials = _rpack.PACKCOMMAND.Skip(3).ToArray();
                        if (_rpack.PACKCOMMAND[1] == 0x00 && serial_Num == _rpack.PACKCOMMAND[2])
                        {
                            //CAN协议名称
                            for (var i = 0; i < serial_Num; i++)
                            {
                                //根据协议编号找出列表中的协议实例的index
                                var protol = BMSInstance.CANProtocolList.First((n) => { return n.ProtocolSerial == serials[i]; });
                                // First requires each requested serial to be present in the list
                                // built from 0x60. protolIndex then locates that same entry for
                                // the name assignment.
                                var protolIndex = BMSInstance.CANProtocolList.IndexOf(protol);
                                // The search resumes at tmp, which starts at 1 and moves to the
                                // end of each name, so names are consumed in order. Example:
                                // payload 2, 5, 'C','A','N', 0, 7, 'X','Y' with serials 5 and 7.
                                // Serial 5 is at 1 and the next zero at 5, giving name bytes 2 to
                                // 4. Serial 7 is then found at 6; no zero follows, so its name
                                // runs to the end (bytes 7 to 8).
                                var firstIndex = Array.IndexOf(data, serials[i], tmp);
                                //找不到协议编号，设为未知
                                if (firstIndex == -1)
                                {
                                    // A serial not found in the remaining bytes gets a null name,
                                    // and tmp stays where it was for the next serial.
                                    BMSInstance.CANProtocolList[protolIndex].ProtocolName = null;
                                }
                                else
                                {
                                    tmp = firstIndex;
                                    // A zero byte ends a name. A name therefore cannot contain a
                                    // zero byte, and the zero itself is excluded from the slice
                                    // below.
                                    var secondIndex = Array.IndexOf(data, (byte) 0x00, tmp + 1);
                                    //如果找不到第二个为协议编号的下标，表示这是最后一个协议了，则长度取整个数据的长度
                                    if (secondIndex == -1)
                                    {
                                        secondIndex = data.Length;
                                    }

                                    tmp = secondIndex;
                                    var bytes = data.Skip(firstIndex + 1).Take(secondIndex - firstIndex - 1)
                                        .ToArray();
                                    //判断是否为英文
                                    if (BitConverter.ToString(bytes).Replace("-", "").StartsWith("E"))
                                    {
                                        // The test looks at the high hex digit of the first byte.
                                        // Names starting with a byte from 0xE0 to 0xEF decode as
                                        // UTF-8, and anything else decodes as GB2312, including an
                                        // empty name, which yields an empty string.
                                        str = Encoding.UTF8.GetString(bytes);
                                    }
                                    else
                                    {
                                        str = Encoding.GetEncoding("GB2312").GetString(bytes);
                                    }
                                    

                                    //CAN列表
                                    BMSInstance.CANProtocolList[protolIndex].ProtocolName =
                                        str;
                                }
                            }
                        }
                        else if (_rpack.PACKCOMMAND[1] == 0x01 && serial_Num == _rpack.PACKCOMMAND[2])
                        {
                            //RS485协议名称
                            for (var i = 0; i < serial_Num; i++)
                            {
                                //根据协议编号找出列表中的协议实例的index
                                var protol = BMSInstance.RS485ProtocolList.First((n) =>
                                {
                                    return n.ProtocolSerial == serials[i];
                                });
                                // RS485 names follow the same search, slicing, encoding choice and
                                // null-on-missing rule as the CAN branch above.
                                var protolIndex = BMSInstance.RS485ProtocolList.IndexOf(protol);
                                var firstIndex = Array.IndexOf(data, serials[i], tmp);
                                if (firstIndex == -1)
                                {
                                    BMSInstance.RS485ProtocolList[protolIndex].ProtocolName = null;
                                }
                                else
                                {
                                    tmp = firstIndex;
                                    var secondIndex = Array.IndexOf(data,
                                        (byte) 0x00,
                                        tmp + 1);
                                    //如果找不到第二个为协议编号的下标，表示这是最后一个协议了，则长度取整个数据的长度
                                    if (secondIndex == -1)
                                    {
                                        secondIndex = data.Length;
                                    }

                                    tmp = secondIndex;
                                    var bytes = data.Skip(firstIndex + 1).Take(secondIndex - firstIndex - 1)
                                        .ToArray();
                                    //判断是否为英文
                                    if (BitConverter.ToString(bytes).Replace("-", "").StartsWith("E"))
                                    {
                                        str = Encoding.UTF8.GetString(bytes);
                                    }
                                    else
                                    {
                                        str = Encoding.GetEncoding("GB2312").GetString(bytes);
                                    }
                                    //RS485列表
                                    BMSInstance.RS485ProtocolList[protolIndex].ProtocolName = str;
                                }
                            }
                        }
                    }

                    break;
                // Exactly two bytes are read, the CAN serial then the RS485 serial, and matched by
                // ProtocolSerial against the lists from 0x60. The first match wins, and an
                // unmatched serial leaves the previous index.
                case 0x62:
                    if (_rpack.Bytes != null)
                    {
                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;

                        var data = _rpack.Bytes;
                        var tmp = 0;
                        //通信协议
                        if (data.Length == 2)
                        {
                            var canCode = data[tmp++];
                            //CAN LIST
                            for (var i = 0; i < BMSInstance.CANProtocolList.Count(); i++)
                            {
                                if (BMSInstance.CANProtocolList[i].ProtocolSerial == canCode)
                                {
                                    BMSInstance.ProtocolSetting.CanProtocol = i;
                                    break;
                                }
                            }

                            // Mode is set to -2 whether or not the length fits. The two protocol
                            // indexes become -1 only when the payload is not two bytes.
                            var _485Code = data[tmp++];
                            //RS485_LIST
                            for (var j = 0; j < BMSInstance.RS485ProtocolList.Count(); j++)
                            {
                                if (BMSInstance.RS485ProtocolList[j].ProtocolSerial == _485Code)
                                {
                                    BMSInstance.ProtocolSetting.RS485Protocol = j;
                                    break;
                                }
                            }

                            //自定义
                            BMSInstance.ProtocolSetting.Mode = -2;
                        }
                        else
                        {
                            //未知
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -2;
                        }
                    }

                    break;
                default:
                    // Any other command is treated as a plain acknowledgement. A nonzero num shows
                    // ShowErr for two seconds and returns before the handled flags are set.
                    // Otherwise the flags are set and ShowSuccess flashes for one second.
                    if (_rpack.Bytes != null)
                    {
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                            return;
                        }

                        //启动秒表
                        var manager = SimpleIoc.Default.GetInstance<TaskManager>();
                        manager.communication = 0;
                        manager.Analysed = true;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }

                    break;
            }
        }
    }
}
