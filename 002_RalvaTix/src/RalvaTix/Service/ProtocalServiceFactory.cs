using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Protocals;
using System;

namespace RalvaTix.Service
{
    /// <summary>
    /// Registers every protocol class as a CommunicationLink keyed by its member name in
    /// _232ProtocalTypeEnum, _485ProtocalTypeEnum, CANProtocalTypeEnum or ModbusProtocalTypeEnum;
    /// the view models resolve links through ServiceLocator by that name. One line per class.
    /// </summary>
    public class ProtocalServiceFactory
    {
        public static void Register()
        {
            // RS232
            // RS485
            // CAN
            // Modbus
        }

        /// <summary>
        /// The link is created on first use with the registered BMS, and the same instance is
        /// returned for its key afterwards.
        /// </summary>
        private static void Add(Enum protocal, Func<BMS, CommunicationLink> create)
        {
            SimpleIoc.Default.Register(() => create(SimpleIoc.Default.GetInstance<BMS>()), protocal.ToString());
        }
    }
}
