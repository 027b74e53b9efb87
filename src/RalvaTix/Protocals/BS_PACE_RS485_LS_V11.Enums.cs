namespace RalvaTix.Protocals
{
    public partial class BS_PACE_RS485_LS_V11
    {
        /// <summary>
        /// Page positions in the list GenSystemSettingPack builds.
        /// </summary>
        private enum SystemConfigIndex
        {
            SYS_PARA3_CFG = 1,
            CONTROL_CFG = 3,
            CONTOL_TIMES = 6,
            SETTING_ETHERNET_SERVER = 8,
            SETTING_ETHERNET_CLIENT = 9,
        }

        /// <summary>
        /// Rows of the current page: the value zeroed before the charge (row 0) or discharge (row 2) calibration is sent.
        /// </summary>
        private enum CURRENT_CFG_IDX
        {
            INDEX_ZERO_CURRENT = 0,
            INDEX_DISCHARGE_CURRENT = 2,
        }

        /// <summary>
        /// Row of the limit-gear check box in the start-up current page.
        /// </summary>
        private enum CONTROL_CFG_IDX
        {
            INDEX_CURRENT_LIMIT = 1,
        }

        /// <summary>
        /// Row of the cycle count in the cycle page.
        /// </summary>
        private enum CONTOL_TIMES_IDX
        {
            INDEX_CONTROL_TIMES = 0,
        }

        /// <summary>
        /// Rows of the Ethernet server page.
        /// </summary>
        private enum EthernetServerConfigIndex
        {
            INDEX_LOCAL_IP = 0,
            INDEX_MAC = 1,
            INDEX_SUBNET_MASK = 2,
            INDEX_DEFAULT_GATEWAY = 3,
            INDEX_DNS = 4,
            LOCAL_PORT = 5,
        }

        /// <summary>
        /// Rows of the Ethernet client page.
        /// </summary>
        private enum EthernetClientConfigIndex
        {
            INDEX_REMOTE_IP = 0,
            INDEX_REMOTE_PORT = 1,
        }
    }
}
