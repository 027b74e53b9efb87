/*
 * Reads and writes parameter definitions in the ParamSetting table of Upper.db. Each method builds
 * its own DbHelper and runs one statement. Readers map rows by column name into ParamSetting
 * objects and parse the numeric columns with TryParse, so missing or non-numeric values become 0.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;
using ZenriRen;
using ZenriRen.EnumObj;

namespace LorroRix
{
    public class ParamSettingDal
    {
        /// <summary>
        /// 修改参数
        /// </summary>
        /// <param name="ps"></param>
        /// <returns></returns>
        public bool UpdateParam(ParamSetting ps)
        {
            var db = new DbHelper(DataBaseType.UpperDataBase);

            // Rows are matched by ParamName only, so Min, Max, Interval and DefaultValue change on
            // every row sharing that name; true means at least one row changed.
            var sql = "update [ParamSetting] set Min=@Min,Max=@Max,Interval=@Interval,DefaultValue=@DefaultValue where [ParamName]=@ParamName;";
            var result = db.ExecuteNonQuery(sql,
                new SQLiteParameter("@ParamName", ps.ParamName),
                new SQLiteParameter("@Min", ps.Min),
                new SQLiteParameter("@Max", ps.Max),
                new SQLiteParameter("@Interval", ps.Interval),
                new SQLiteParameter("@DefaultValue", ps.DefaultValue));
            return result > 0;
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public ParamSetting GetParamSettingByName(string paramName)
        {
            // Never returns null: with no matching row, the caller gets a ParamSetting with
            // default field values.
            var paramSetting = new ParamSetting();
            var db = new DbHelper(DataBaseType.UpperDataBase);
            string sql = "select  *  from [ParamSetting] us where us.ParamName=@ParamName ;";
            var table = db.GetTableBySql(sql, new SQLiteParameter("@ParamName", paramName));
            if (table != null && table.Rows.Count > 0)
            {
                // Only the first matching row is used.
                var row = table.Rows[0];
                int id;
                int.TryParse(row["Id"]+"", out id);
                paramSetting.Id = id;
                int type;
                int.TryParse(row["ParamType"] + "", out type);
                paramSetting.ParamType = type;
                paramSetting.ParamName = row["ParamName"] + "";
                paramSetting.CnName = row["CnName"] + "";
                double min;
                // A Min that is null or not a number, such as "abc", parses to 0.
                double.TryParse(row["Min"] + "", out min);
                paramSetting.Min = min;
                double max;
                double.TryParse(row["Max"] + "", out max);
                paramSetting.Max = max;
                double interval;
                double.TryParse(row["Interval"] + "", out interval);
                paramSetting.Interval = interval;
                double defaulValue;
                double.TryParse(row["DefaultValue"] + "", out defaulValue);
                paramSetting.DefaultValue = defaulValue;
            }
            if (table != null)
            {
                table.Dispose();
            }
            return paramSetting;
        }

        /// <summary>
        /// 获取参数列表
        /// </summary>
        /// <param name="paramType"></param>
        /// <returns></returns>
        public List<ParamSetting> GetParams(int? paramType = null)
        {
            var paramList = new List<ParamSetting>();
            var db = new DbHelper(DataBaseType.UpperDataBase);
            var sb = new StringBuilder("select  *  from [ParamSetting] us");
            // Without paramType every row is returned; with it, the integer is written into the
            // query, so 3 gives where us.paramType=3.
            if (paramType != null)
            {
                sb.Append(string.Format(" where us.paramType={0} ;", paramType));
            }
            var table = db.GetTableBySql(sb.ToString());
            if (table != null && table.Rows.Count > 0)
            {
                // Each row is mapped the same way as in GetParamSettingByName and added in query
                // order.
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    var paramSetting = new ParamSetting();
                    var row = table.Rows[i];
                    int id;
                    int.TryParse(row["Id"] + "", out id);
                    paramSetting.Id = id;
                    int type;
                    int.TryParse(row["ParamType"] + "", out type);
                    paramSetting.ParamType = type;
                    paramSetting.ParamName = row["ParamName"] + "";
                    paramSetting.CnName = row["CnName"] + "";
                    double min;
                    double.TryParse(row["Min"] + "", out min);
                    paramSetting.Min = min;
                    double max;
                    double.TryParse(row["Max"] + "", out max);
                    paramSetting.Max = max;
                    double interval;
                    double.TryParse(row["Interval"] + "", out interval);
                    paramSetting.Interval = interval;
                    double defaulValue;
                    double.TryParse(row["DefaultValue"] + "", out defaulValue);
                    paramSetting.DefaultValue = defaulValue;
                    //添加
                    paramList.Add(paramSetting);
                }

            }
            // The table is disposed after mapping; the returned objects hold their own parsed
            // values.
            if (table != null)
            {
                table.Dispose();
            }
            return paramList;
        }
    }
}
