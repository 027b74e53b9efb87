/*
 * Reads and updates rows of the ParamSetting table in the database that DbHelper selects for
 * DataBaseType.UpperSetting, mapping each row to a ParamSetting. Each method builds its own
 * DbHelper and SQL text. Parameter names have their single quotes doubled before being placed in
 * that text. Reading tolerates bad cells: any numeric field that fails to parse is left at 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ZenriRen;

namespace LorroRix
{
    public  class ParamSettingDal
    {
        /// <summary>
        /// Matches by ParamName and rewrites the four numeric columns. The invariant culture keeps
        /// a dot as the decimal separator in the SQL text. It returns true only when at least one
        /// row changed, so an unknown name gives false.
        /// </summary>
        public bool UpdateParam(ParamSetting ps)
        {
            DbHelper dh = new DbHelper(ZenriRen.EnumObj.DataBaseType.UpperSetting);
            string updatesql = string.Format(System.Globalization.CultureInfo.InvariantCulture, "update [ParamSetting] set Min='{1}',Max='{2}',Interval='{3}',DefaultValue='{4}' where [ParamName]='{0}';", (ps.ParamName ?? "").Replace("'", "''"),ps.Min,ps.Max,ps.Interval,ps.DefaultValue);
            int k = dh.ExecuteNonQuery(updatesql);
            return k>0;
        }
        public ParamSetting GetParamSettingByName(string paramName)
        {
            // When no row matches, this new object is returned with no field set, rather than
            // null.
            ParamSetting ups = new ParamSetting();
            DbHelper dh = new DbHelper(ZenriRen.EnumObj.DataBaseType.UpperSetting);
            string sql = string.Format("select  *  from [ParamSetting] us where us.ParamName='{0}' ;", (paramName ?? "").Replace("'", "''"));
            DataTable dt = dh.GetTableBySql(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                int id;
                int.TryParse(dr["Id"] + "", out id);
                ups.Id = id;
                int paramType;
                int.TryParse(dr["ParamType"] + "", out paramType);
                ups.ParamType = paramType;
                ups.ParamName = dr["ParamName"] + "";
                ups.CnName = dr["CnName"] + "";
               
                double min;
                double.TryParse(dr["Min"] + "", out min);
                ups.Min = min;

                double max;
                double.TryParse(dr["Max"] + "", out max);
                ups.Max = max;
                
                double interval;
                double.TryParse(dr["Interval"] + "", out interval);
                ups.Interval = interval;


                double defVal;
                double.TryParse(dr["DefaultValue"] + "", out defVal);
                ups.DefaultValue = defVal;
            }
            // The table is disposed once copied, and the returned object keeps no reference to it.
            if (dt != null)
                dt.Dispose();
            return ups;
        }
        /// <summary>
        /// A null paramType returns every row, and any other value returns only rows of that type.
        /// The result is an empty list, never null, when nothing matches or no table comes back.
        /// </summary>
        public List<ParamSetting> GetParams(int? paramType = null)
        {
            List<ParamSetting> listPs = new List<ParamSetting>();
            DbHelper dh = new DbHelper(ZenriRen.EnumObj.DataBaseType.UpperSetting);
            StringBuilder strSql = new StringBuilder("select  *  from [ParamSetting] us");
            if (paramType != null)
            {
                strSql.Append(string.Format(" where us.paramType={0} ;",paramType));
            }
            DataTable dt = dh.GetTableBySql(strSql.ToString());
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ParamSetting ups = new ParamSetting();
                    DataRow dr = dt.Rows[i];
                    int id;
                    int.TryParse(dr["Id"] + "", out id);
                    ups.Id = id;
                    int paramType2;
                    int.TryParse(dr["ParamType"] + "", out paramType2);
                    ups.ParamType = paramType2;
                    ups.ParamName = dr["ParamName"] + "";
                    ups.CnName = dr["CnName"] + "";
                    double min;
                    double.TryParse(dr["Min"] + "", out min);
                    ups.Min = min;

                    double max;
                    double.TryParse(dr["Max"] + "", out max);
                    ups.Max = max;

                    double interval;
                    double.TryParse(dr["Interval"] + "", out interval);
                    ups.Interval = interval;


                    double defVal;
                    double.TryParse(dr["DefaultValue"] + "", out defVal);
                    ups.DefaultValue = defVal;
                    listPs.Add(ups);
                }

            }
            if (dt != null)
                dt.Dispose();
            return listPs;
        }
    }
}
