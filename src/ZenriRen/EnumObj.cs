/*
 * Groups the enums used across the program for communication state, protocol command codes,
 * request outcomes, user roles, and UI and storage options. Members without explicit numbers count
 * up from 0 in declaration order, so reordering them changes their numeric values.
 */
namespace ZenriRen
{
    public class EnumObj
    {
        public enum Communication
        {
            Init,
            Normal,
            TimeOut,
            Fail,
            Error,
            fdsgyjh,
            ProtocolErr
        }

        /// <summary>
        /// Byte-backed, so a member casts straight to the cmd byte of CommonMethod.GetData, where
        /// GetAnalog is written as the characters 42.
        /// </summary>
        public enum Command : byte
        {
            GetVersionInfo = 0xc1,
            GetBarCode = 0xc2,
            GetPackCount = 0x90,
            GetAnalog = 0x42,
            GetAlarm = 0x44,

        }
        /// <summary>
        /// 命令的索引
        /// </summary>
        public enum CmdIndex
        {
            OnlyOne,
            FirstOne,
            LastOne,
            Other
        }
        /// <summary>
        /// 请求的结果
        /// </summary>
        public enum RequestResult
        {
            Init,
            Reqesting,
            TimeOut,
            Success,
            GiveUp,
            RTN_not_0,
            Error,
            /// <summary>
            /// ChecksumFail below is an alias with this member's value 7, so the two compare equal
            /// and a switch cannot have separate cases for both.
            /// </summary>
            sdsafdsaf,
            PrototcolError,
            Fail,
            Failed,
            /// <summary>
            /// The pack's handshake answer failed the check three times; the monitor loop reads it as sdsafdsaf.
            /// </summary>
            ChecksumFail = sdsafdsaf
        }

        public enum UserType
        {
            User1,
            /// <summary>
            /// MmDal.UpdateMm matches the literal text 'User2' in its SQL, so renaming this member
            /// does not change that query.
            /// </summary>
            User2,
            None,
            User3
        }

        public enum OperationType
        {
            None,
            Monitor,
            Manual
        }

        public enum StartingActionType
        {
            None,
            LoadingStartFrm,
            CloseStartFrm,
            ActiveMainFrm
        }

        public enum DataBaseType
        {
            /// <summary>
            /// The only member, and the only one DbHelper maps to a database file.
            /// </summary>
            UpperSetting
        }

        public enum ImgType
        {
            None,
            Loading,
            Warning,
            Ok
        }

        public enum ParamsType
        {
            ParamsSetting,
            SystemParams
        }

        public enum PurposeType
        {
            Read,
            Write
        }

        public enum StoreAnalysisResult
        {
            None,
            Success,
            Faild,
            Nomore
        }

        public enum AutoSaveFileType
        {
            Excel,
            Xml
        }

        public enum SN_Type
        {
            BMS,
            PACK
        }
    }
}
