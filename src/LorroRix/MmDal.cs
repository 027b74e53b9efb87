/*
 * Reads and updates rows of the Mm table in the Upper.db settings database. Each method creates
 * its own DbHelper because DbHelper closes its connection after one statement.
 */
using System.Collections.Generic;
using System.Text;
using ZenriRen;
using System.Data;
using System.Data.SQLite;

namespace LorroRix
{
    public class MmDal
    {
        public bool UpdateMm(string newStr,string oldStr)
        {
            DbHelper dh = new DbHelper(EnumObj.DataBaseType.UpperSetting);
            // Both values are bound as parameters, and only rows whose UserType is 'User2' change.
            // Null arguments become empty strings, so UpdateMm("b", null) updates only rows whose
            // str is ''.
            string sql = "update [Mm] set str=@newStr where [str]=@oldStr  and [UserType]='User2' ;";
            int a = dh.ExecuteNonQuery(sql,
                new SQLiteParameter("@newStr", newStr ?? ""),
                new SQLiteParameter("@oldStr", oldStr ?? ""));
            // Gives true when at least one row changed; no matching row (0) and a caught error
            // (-1) both give false.
            return a > 0;
        }

        public List<Mm> GetMmList()
        {
            List<Mm> resultList = new List<Mm>();
            DbHelper dh = new DbHelper(EnumObj.DataBaseType.UpperSetting);
            StringBuilder sql = new StringBuilder("select  *  from [Mm] mm");
            DataTable dt = dh.GetTableBySql(sql.ToString());
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Mm model = new Mm();
                    DataRow dr = dt.Rows[i];

                    int mid;
                    // A non-numeric or DBNull Id leaves mid at 0, and appending "" turns a DBNull
                    // Str or UserType into an empty string.
                    int.TryParse(dr["Id"] + "", out mid);
                    model.Id = mid;
                    model.Str = dr["Str"] + "";
                    model.UserType = dr["UserType"] + "";
                    resultList.Add(model);
                }
            }    
            if (dt != null)
            {
                dt.Dispose();
            }
            return resultList;
        }
       
    }
}
