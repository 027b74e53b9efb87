/*
 * Row model for the Mm table, filled column by column in MmDal.GetMmList.
 */
namespace ZenriRen
{
    public class Mm
    {
        public int Id { get; set; }
        public string Str { get; set; }
        public string UserType { get; set; }

    }
}
