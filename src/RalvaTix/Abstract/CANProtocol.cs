/*
 * Talks to a CAN device through CANHelper and queues the frames it receives. ConfigCAN sets the
 * channel and baud index, and then Connect opens, initialises and starts that channel. Two
 * one-shot timers re-arm themselves after each run, so each loop runs on its own with no overlap.
 * The receive loop puts frames into queCanMsg under a lock, and the analysis loop drains that
 * queue and passes each frame to AnalyseData. Both loops do nothing while
 * TaskManager.PollingControl is false. The receive loop also sets requestResult to Success, or
 * turns polling off when a request is still pending after its wait.
 */
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Common;
using RalvaTix.Common.Enums;
using RalvaTix.Model;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows;

namespace RalvaTix.Abstract
{
    public abstract class CANProtocol : CommunicationLink
    {
        /// <summary>
        /// Shared between the receive and analysis timer threads, so every Enqueue and Dequeue
        /// happens inside lock(queCanMsg).
        /// </summary>
        public Queue<CAN_OBJ> queCanMsg = new Queue<CAN_OBJ>();

        public bool IsConnect;
        private System.Threading.Timer _monitorCanRec;
        protected CANProtocol()
        {
            this.LinkType = CommunicationLinkType.CAN;
        }

        public RequestResult requestResult;
        public RequestResult manualRequest;
        public RequestResult finalyRequest;
        private System.Threading.Timer _monitorAnalysis;
        /// <summary>
        /// 启动监控
        /// </summary>
        public void AutoRecCanMsgStart()
        {
            TimerCallback timerDelegate = new TimerCallback(AutoRecCanMsgCall);
            this._monitorCanRec = new System.Threading.Timer(timerDelegate);
            // A due time of 1 ms with a period of -1 fires the callback once, and the finally
            // block in AutoRecCanMsgCall re-arms it, so calls never overlap.
            this._monitorCanRec.Change(1, -1);
        }
        private void AutoRecCanMsgCall(object o)
        {
            try
            {
                var instance = SimpleIoc.Default;
                var taskManager = instance.GetInstance<TaskManager>();
                if (!taskManager.PollingControl)
                {
                    return;
                }
                // The loop waits up to 3 seconds for one frame and leaves after the first frame it
                // gets.
                DateTime now;
                now = DateTime.Now.AddMilliseconds(3000);
                while (DateTime.Now < now)
                {
                    CAN_OBJ canMsg = new CAN_OBJ();
                    uint _count = 1;
                    if (CANHelper.Receive(1, (int)0, this.CANIndex, out canMsg, _count, 1) == ECANStatus.StatusOk && _count != 0)
                    {
                        lock (queCanMsg)
                        {
                            queCanMsg.Enqueue(canMsg);
                        }
                        if (instance.GetInstance<ConfigManager>().SysConfig.Log)
                        {
                            LogHelper.WriteLog("接收到数据:" + BitConverter.ToString(canMsg.data));
                        }
                        requestResult = RequestResult.Success;
                        break;
                    }
                }
                // If nothing arrived and the request is still marked Reqesting, PollingControl is
                // cleared, which makes both timer loops idle.
                if (requestResult == RequestResult.Reqesting)
                {
                    instance.GetInstance<TaskManager>().PollingControl = false;
                }

                return;
            }
            catch (Exception)
            {

                return;
            }
            finally
            {
                // This runs on every path, including the early return and exceptions, so the loop
                // keeps checking PollingControl and resumes once polling is turned back on.
                this._monitorCanRec.Change(1, -1);
            }
            
        }
       
        /// <summary>
        /// Packs the fields from bit 26 (prior), bit 24 (r), bit 16 (pf), bit 8 and bit 0. The
        /// response ID swaps the two low bytes. For example, prior=6, r=0, pf=0xEF, ps_In=0x10,
        /// sa_Out=0x20 gives 0x18EF1020, and responseId is 0x18EF2010. Inputs are not masked, so
        /// each must fit its slot.
        /// </summary>
        public static uint GetId(uint prior, uint r, uint pf, uint ps_In, uint sa_Out, ref uint responseId)
        {
            responseId = (prior << 26) + (r << 24) + (pf << 16) + (sa_Out << 8) + ps_In;
            return (prior << 26) + (r << 24) + (pf << 16) + (ps_In << 8) + sa_Out;
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        public void SendData(uint id, byte[] buffer)
        {
            // Frames are always sent as extended data frames with a length of 8, whatever the
            // buffer length is.
            CAN_OBJ _CAN_OBJ = new CAN_OBJ();
            _CAN_OBJ.SendType = 0;
            _CAN_OBJ.Reserved = new byte[3];
            _CAN_OBJ.ID = id;
            _CAN_OBJ.ExternFlag = 1;
            _CAN_OBJ.RemoteFlag = 0;
            _CAN_OBJ.DataLen = 8;
            _CAN_OBJ.data = buffer;
            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
            {
                LogHelper.WriteLog("发送CAN数据:(ID" +id.ToString()  +")"+ BitConverter.ToString(_CAN_OBJ.data));
            }
            uint _uSendLen = (uint)_CAN_OBJ.DataLen;
            CANHelper.Transmit(1u, 0u, this.CANIndex, ref _CAN_OBJ, (ushort)_uSendLen);
        }
        public int Addr;

        /// <summary>
        /// 报文分析
        /// </summary>
        public void MonitorAnalysisTimerStart()
        {
            TimerCallback timerDelegate = new TimerCallback(MonitorAanalysisTimerCall);
            this._monitorAnalysis = new System.Threading.Timer(timerDelegate);
            this._monitorAnalysis.Change(1, -1);
        }
        
        private void MonitorAanalysisTimerCall(object obj)
        {
            try
            {
                var instance = SimpleIoc.Default;
                var taskManager = instance.GetInstance<TaskManager>();
                if (!taskManager.PollingControl)
                {
                    return;
                }
                if (queCanMsg.Count > 0)
                {
                    List<CAN_OBJ> list = new List<CAN_OBJ>();
                    // The count is taken once, so frames that arrive during the drain wait for the
                    // next tick. The frames are analysed outside the lock so the receiver is not
                    // blocked.
                    var count = queCanMsg.Count;
                    lock (queCanMsg)
                    {
                        for (int i = 1; i <= count; i++)
                        {
                            CAN_OBJ dflHead = queCanMsg.Dequeue();
                            list.Add(dflHead);
                        }
                    }
                    foreach (CAN_OBJ canOBJ in list)
                    {
                        AnalyseData(canOBJ);
                    }
                }

                return;
            }
            catch
            {

                return;
            }
            finally
            {
                this._monitorAnalysis.Change(1, -1);
            }

        }
        public ECAN can = new ECAN();
        public uint CANIndex;
        InitConfig initConfig;
        /// <summary>
        /// 配置CAN口参数
        /// </summary>
        /// <param name="_CANIndex">CAN口索引</param>
        /// <param name="baudRateIndex">CAN口波特率索引号</param>
        public void ConfigCAN(int _CANIndex, int baudRateIndex)
        {
            // Connect reads CANIndex and the config held by can, so this must be called before
            // Connect.
            this.CANIndex = (uint)_CANIndex;
            this.can.Can_BaudrateIndex = baudRateIndex;
        }

        /// <summary>
        /// 十六进制转换ASCII字符
        /// </summary>
        /// <param name="ASCIIbytes">ASCII字符</param>
        /// <returns></returns>
        public byte[] ASCIIbyte2Bytes(byte[] ASCIIbytes)
        {
            // Writes each byte as two lowercase hex ASCII characters, so the output is twice as
            // long. For example, {0x1F, 0xA0} becomes the bytes of "1fa0".
            byte[] bytesSrc = new byte[ASCIIbytes.Length * 2];
            for (int i = 0; i < ASCIIbytes.Length; i++)
            {
                string hex = Convert.ToString(ASCIIbytes[i], 16).PadLeft(2, '0');
                for (int j = 0; j < hex.Length; j++)
                {
                    bytesSrc[i * 2 + j] = Encoding.ASCII.GetBytes(hex[j].ToString())[0];
                }
            }
            return bytesSrc;
        }
        public override bool CheckConnect()
        {
            return IsConnect;
        }
        /// <summary>
        /// Returns -1 if the device does not open, and -2 if init fails, after closing the device.
        /// It returns 0 and sets IsConnect only when StartCAN succeeds, and otherwise stays at -1.
        /// </summary>
        public int Connect()
        {
            int result = -1;

            initConfig = can.GetInitConfig();
            if (can.Open() != ECANStatus.StatusOk)
            {
                result = -1;
                return result;
            }
            if (CANHelper.InitCAN(1, 0, CANIndex, ref initConfig) != ECANStatus.StatusOk)
            {
                CANHelper.CloseDevice(1, 0);
                result = -2;
                return result;
            }
            if (CANHelper.StartCAN(1, 0, CANIndex) == ECANStatus.StatusOk)
            {
                result = 0;
                IsConnect = true;
            }


            return result;
        }
        public enum RequestResult { None = 0, Reqesting = 1, TimeOut = 2, Error = 3, Success = 4 }
    }
}
