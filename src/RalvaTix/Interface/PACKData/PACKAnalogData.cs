namespace RalvaTix.Interface.PACKData
{
    /// <summary>
    /// 模拟量数据
    /// </summary>
    public class PACKAnalogData
    {
        public PACKAnalogData()
        {

        }

        /// <summary>
        /// Fields are plain public fields with no range checks; the units listed in the remarks are
        /// what callers are expected to apply.
        /// </summary>
        public int BatteryNum;
        public double[] SingleBatteryVoltages;

        public int TemperatureNum;
        /// <summary>
        /// Held as raw unsigned values; no offset or scaling is applied in this class.
        /// </summary>
        public ushort[] Temperatures;

        public double PackCurrent;
        public double PackAllVoltage;

        public double PackRemainingCapacity;//PACK剩余容量
        public double PackFullyCapacity;//PACK满充容量

        public int Cycles;//循环次数

        public double PackDesignCapacity;//设计容量
        /// <summary>
        /// SOC	0.1% 0～100
        /// </summary>
        public double SOC;
        /// <summary>
        /// SOH	%[0～100]
        /// </summary>
        public double SOH;
        /// <summary>
        /// 独立逆变电压0.1V
        /// </summary>
        public double IndependentVoltage;
        /// <summary>
        /// 独立逆变电流0.01A
        /// </summary>
        public double IndependentCurrent;

        /// <summary>
        /// PACK满充总容量(0.01A*H)(SDFull)0-300000
        /// </summary>
        public double AllFullyCapacity;
        /// <summary>
        /// PACK剩余容量(0.01A*H)(SDRemain)0-300000
        /// </summary>
        public double AllRemainingCapacity;


        /// <summary>
        /// 真实SOC	0.1% 0～100
        /// </summary>
        public double TNSOC;
        /// <summary>
        /// 	0.01Ah 0～500
        /// </summary>
        public double RealSOC;
        public double RealRemainCapacity;
        public double RealFullyCapacity;



        /// <summary>
        /// 校准SOC	0.1% 0～100
        /// </summary>
        public double CaliSOC;

        /// <summary>
        /// 0.01Ah  0～500
        /// </summary>
        //校准剩余容量
        public double CaliRemainCapacity;

        /// <summary>
        /// 0.01Ah  0～500
        /// </summary>
        //校准满充容量
        public double CaliFullyCapacity;
        /// <summary>
        /// 负载电流/A
        /// </summary>
        public double LoadCurrent;
        /// <summary>
        /// 所带接入机数量
        /// </summary>
        public int UserNumber = 3;
    }

}
