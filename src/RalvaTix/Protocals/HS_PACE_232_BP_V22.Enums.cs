namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V22
    {
        /// <summary>
        /// Page positions in the list GenSystemSettingPack builds.
        /// </summary>
        private enum SystemSettingCategory
        {
            CalibrationCurrent = 1,
            CurrentLimit = 3,
        }
    }
}
