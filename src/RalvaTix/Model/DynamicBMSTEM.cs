/*
 * Holds two counts, set by the constructor, as public mutable fields with no change notification.
 */
using GalaSoft.MvvmLight;
using RalvaTix.Model.Setting;

namespace RalvaTix.Model
{
    public class DynamicBMSTEM
    {
        public int BMSNUM;
        public int TEMNUM;

        public DynamicBMSTEM(int bMSNUM, int tEMNUM)
        {
            BMSNUM = bMSNUM;
            TEMNUM = tEMNUM;
        }

    }
}
