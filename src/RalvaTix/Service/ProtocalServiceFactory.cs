/*
 * Fills the MvvmLight SimpleIoc container with keyed factories that build CommunicationLink
 * protocol objects, so other code can fetch a link by protocol name as a plain string. Register
 * has to run before any such lookup. Nothing is built at registration time: each factory runs on
 * first resolution and fetches the BMS from SimpleIoc.Default then, so BMS only needs to be
 * registered by the time a link is first requested. Keys are the bare enum member names with no
 * enum type, which puts the 232, 485, CAN and Modbus protocols in one shared name space.
 */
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
    /// the view models resolve links through ServiceLocator by that name. One line per class, e.g.
    /// Add(_232ProtocalTypeEnum.HS_PACE_232_BP_V22, bms => new HS_PACE_232_BP_V22(bms)); classes
    /// in Protocals.CANProtocal / Protocals.ModbusProtocal are named with that prefix.
    /// </summary>
    public class ProtocalServiceFactory
    {
        /// <summary>
        /// Each line pairs one enum member with one constructor. The order of the lines has no
        /// effect, because lookups go by key. Adding a protocol means adding an enum member and a
        /// line here with that member and the class to build.
        /// </summary>
        public static void Register()
        {
            Add(_232ProtocalTypeEnum.HS_PACE_232_BP_V22, bms => new HS_PACE_232_BP_V22(bms));
            Add(_232ProtocalTypeEnum.BS_PACE_232_BK_V1, bms => new BS_PACE_232_BK_V1(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_BP_V29, bms => new HS_PACE_232_BP_V29(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_BP_V28, bms => new HS_PACE_232_BP_V28(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_BP_V25, bms => new HS_PACE_232_BP_V25(bms));
            Add(_232ProtocalTypeEnum.BS_PACE_232_JBS_V1, bms => new BS_PACE_232_JBS_V1(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_BP_V27, bms => new HS_PACE_232_BP_V27(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_BP_V26, bms => new HS_PACE_232_BP_V26(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_BP_V24, bms => new HS_PACE_232_BP_V24(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_BP_V21, bms => new HS_PACE_232_BP_V21(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_BP_V16, bms => new HS_PACE_232_BP_V16(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_BP_V16FFFF, bms => new HS_PACE_232_BP_V16FFFF(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_BP_KX_V1, bms => new HS_PACE_232_BP_KX_V1(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_BP_KX_V1FFFF, bms => new HS_PACE_232_BP_KX_V1FFFF(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_BP_PND_V1, bms => new HS_PACE_232_BP_PND_V1(bms));
            Add(_485ProtocalTypeEnum.CALNOTOR_RS485_V15, bms => new CALNOTOR_RS485_V15(bms));
            Add(_485ProtocalTypeEnum.EM_PACE_RS485_NS_V1051, bms => new EM_PACE_RS485_NS_V1051(bms));
            Add(_485ProtocalTypeEnum.EM_PACE_RS485_NS_V106, bms => new EM_PACE_RS485_NS_V106(bms));
            Add(_485ProtocalTypeEnum.CALNOTOR_RS485_YZ_V1, bms => new CALNOTOR_RS485_YZ_V1(bms));
            Add(_485ProtocalTypeEnum.BS_PACE_RS485_LS_V1, bms => new BS_PACE_RS485_LS_V1(bms));
            Add(_485ProtocalTypeEnum.BS_PACE_RS485_LS_V11, bms => new BS_PACE_RS485_LS_V11(bms));
            Add(_232ProtocalTypeEnum.PACE_RS232_TY16S, bms => new PACE_RS232_TY16S(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_RD_V1, bms => new HS_PACE_232_RD_V1(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_RENNOLIA_V1, bms => new HS_PACE_232_RENNOLIA_V1(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_RENNOLIA_V11, bms => new HS_PACE_232_RENNOLIA_V11(bms));
            Add(_232ProtocalTypeEnum.HS_PC_232_BP_YY_V11, bms => new HS_PC_232_BP_YY_V11(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_DC_V1, bms => new HS_PACE_232_DC_V1(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_XY_V11, bms => new HS_PACE_232_XY_V11(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_XY_V1, bms => new HS_PACE_232_XY_V1(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_ZT_V1, bms => new HS_PACE_232_ZT_V1(bms));
            Add(_232ProtocalTypeEnum.HS_PACE_232_OLT_V1, bms => new HS_PACE_232_OLT_V1(bms));
            Add(_485ProtocalTypeEnum.PACE_RS485_V10, bms => new PACE_RS485_V10(bms));
            Add(_485ProtocalTypeEnum.HS_PACE_RS485_BP_DORDAREL_V01, bms => new HS_PACE_RS485_BP_DORDAREL_V01(bms));
            Add(CANProtocalTypeEnum.PACE_CAN_TY, bms => new Protocals.CANProtocal.PACE_CAN_TY(bms));
            Add(ModbusProtocalTypeEnum.Modbus_BMS_V13, bms => new Protocals.ModbusProtocal.Modbus_BMS_V13(bms));
            Add(ModbusProtocalTypeEnum.ObveNex_Modbus_V1, bms => new Protocals.ModbusProtocal.ObveNex_Modbus_V1(bms));
        }

        /// <summary>
        /// The link is created on first use with the registered BMS, and the same instance is
        /// returned for its key afterwards.
        /// </summary>
        private static void Add(Enum protocal, Func<BMS, CommunicationLink> create)
        {
            // Because create returns CommunicationLink, the generic Register call infers that
            // type, so every entry is registered as CommunicationLink and told apart only by its
            // key. For example, _232ProtocalTypeEnum.HS_PACE_232_BP_V22.ToString() yields
            // "HS_PACE_232_BP_V22", and the view models pass configManager.SelectedProtocalName as
            // that key. The BMS lookup sits inside the lambda, so it happens at resolution time
            // and not when Register runs.
            SimpleIoc.Default.Register(() => create(SimpleIoc.Default.GetInstance<BMS>()), protocal.ToString());
        }
    }
}
