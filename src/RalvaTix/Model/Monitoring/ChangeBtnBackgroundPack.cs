/*
 * Pairs an old and a new byte value in one object; the constructor sets both public fields once.
 */
namespace RalvaTix.Model.Monitoring
{
    public class ChangeBtnBackgroundPack
    {
        public byte oldvalue;
        public byte newvalue;

        public ChangeBtnBackgroundPack(byte oldvalue, byte newvalue)
        {
            this.oldvalue = oldvalue;
            this.newvalue = newvalue;
        }
    }
}
