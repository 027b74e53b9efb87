/*
 * Reads and updates entries of the Mm table in Upper.db, creating a new DbHelper for each call
 * because every DbHelper call closes its connection.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;
using ZenriRen;
using ZenriRen.EnumObj;

namespace LorroRix
{
    public class MmDal
    {

        public bool UpdateMm(string newStr, string oldStr)
        {
            var db = new DbHelper(DataBaseType.UpperDataBase);

            // Only rows of UserType User2 whose str equals oldStr are changed; true means at least
            // one row was updated.
            var sql = "update [Mm] set str=@newStr where [str]=@oldStr  and [UserType]='User2' ;";
            var result = db.ExecuteNonQuery(sql,
                new SQLiteParameter("@oldStr", oldStr),
                new SQLiteParameter("@newStr", newStr));
            return result > 0;
        }

        /// <summary>
        /// 获取参数列表
        /// </summary>
        /// <returns></returns>
        public List<Mm> GetMmList()
        {
            var paramList = new List<Mm>();
            var db = new DbHelper(DataBaseType.UpperDataBase);
            // Loads every row; a non-numeric Id becomes 0, and a null Str or UserType becomes an
            // empty string.
            var sb = new StringBuilder("select  *  from [Mm] mm");
            var table = db.GetTableBySql(sb.ToString());
            if (table != null && table.Rows.Count > 0)
            {
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    var paramSetting = new Mm();
                    var row = table.Rows[i];
                    int id;
                    int.TryParse(row["Id"] + "", out id);
                    paramSetting.Id = id;

                    paramSetting.Str = row["Str"] + "";
                    paramSetting.UserType = row["UserType"] + "";
                    //添加
                    paramList.Add(paramSetting);
                }

            }
            if (table != null)
            {
                table.Dispose();
            }
            return paramList;
        }
    }
}
