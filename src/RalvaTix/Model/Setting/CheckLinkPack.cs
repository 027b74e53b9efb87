/*
 * Payload sent by BMSFormConfig2 under the "CheckLink" token, carrying the row's link id and its
 * new IsEnable value.
 */
namespace RalvaTix.Model.Setting
{
    public class CheckLinkPack
    {
        private int link = -1;
        private bool check = false;

        public int Link
        {
            get { return link; }
            set { link = value; }
        }

        public bool Check
        {
            get { return check; }
            set { check = value; }
        }
        public CheckLinkPack(int link, bool check)
        {
            Link = link;
            Check = check;
        }
    }
}
