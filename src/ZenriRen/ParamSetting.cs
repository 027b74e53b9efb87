/*
 * Plain holder for one parameter row: names, Min and Max bounds, Interval, DefaultValue and an
 * integer ParamType. Nothing here checks the values against each other.
 */
using ZenriRen;

namespace ZenriRen
{
   public class ParamSetting
    {
       public int Id { get; set; }
       public string ParamName { get; set; }

       public string CnName { get; set; }
       public double Min { get; set; }
       public double Max { get; set; }

       public double Interval { get; set; }

       public double DefaultValue { get; set; }

       public int ParamType { get; set; }
    }
}
