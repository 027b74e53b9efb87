/*
 * Gathers everything known about one pack: its analog and alarm readings, barcode, serial and
 * version, flags for whether each has arrived, and the time the object was created. MaxAnalogVolt
 * and MinAnalogVolt scan the analog cell voltages on each read and return the cell index with its
 * value, or null when no voltages are stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenriRen
{
    /// <summary>
    /// 所有一个电池包的所有信息 
    /// </summary>
    public class PackInfo
    {
        public DateTime CreateTime = DateTime.Now;
        public string Msg { get; set; }
        /// <summary>
        /// These are public fields, not properties, so ObjectCopy.Copy gives the copy fresh empty
        /// readings and its own CreateTime.
        /// </summary>
        public AnalogInfo AnalogPackNinfo = new AnalogInfo();
        public AlarmInfo AlarmPackNinfo = new AlarmInfo();

        public string LanguageName { get; set; }

        public int PackKey { get; set; }

        //电池包条码
        public string Barcode { get; set; }

        public string PackSn { get; set; }

        public bool HasGetBarCode { get; set; }
        // 电池包版本号
        public string Version { get; set; }

        public bool HasGetVersion { get; set; }

        public KeyValuePair<int, double>? MaxAnalogVolt
        {
            get
            {
                if (AnalogPackNinfo.VoltDic.Count < 1)
                {
                    return null;
                }
                else
                {
                    KeyValuePair<int, double> _k = new KeyValuePair<int, double>();
                    int i = 0;
                    foreach (var item in AnalogPackNinfo.VoltDic)
                    {
                        // The strict > keeps the first maximum in enumeration order, so {1:3.30,
                        // 2:3.35, 3:3.35} yields cell 2 at 3.35; i only records that the first
                        // item was taken.
                        if (i == 0 || item.Value > _k.Value)
                        {
                            _k = item;
                            i++;
                        }                       
                    }
                   return _k;
                }
            }
        }
        public KeyValuePair<int, double>? MinAnalogVolt
        {
            get
            {
                if (AnalogPackNinfo.VoltDic.Count < 1)
                {
                    return null;
                }
                else
                {
                    KeyValuePair<int, double> _k = new KeyValuePair<int, double>();
                    int i = 0;
                    foreach (var item in AnalogPackNinfo.VoltDic)
                    {
                        // The same scan with <, which for that example yields cell 1 at 3.30.
                        if (i == 0 || item.Value < _k.Value)
                        {
                            _k = item;
                            i++;
                        }
                    }
                    return _k;
                }
            }
        }
    }
}
