/*
 * Stores tabular measurement rows and serial-number records in one SQLite file under the
 * application's Config\Data folder. The constructor opens the connection and creates the
 * serial-number table when it is missing. SaveData later creates the named data table from the
 * first row's keys and inserts the rows, and GetDatas and HasData read that table back.
 * GetTableNameList and DeleteTableName drop data tables, and IsSnExist and AddSn maintain the
 * serial-number log. All database work takes the shared CommonMethod.DatabaseLock, and every
 * public method closes and disposes the connection when it returns, so an instance serves one
 * public call and a new instance is needed for the next.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Data.SQLite;
using System.IO;

using ZenriRen.EnumObj;
using ZenriRen;

namespace LorroRix
{
    public class AllaZo
    {
        #region 变量

        /// <summary>
        /// Database file path built from the application base directory; CreateBase creates the
        /// folder and the file when they are missing.
        /// </summary>
        readonly string _dataBasePath = AppDomain.CurrentDomain.BaseDirectory + "Config\\Data\\BMS.db";
        /// <summary>
        /// Name of the data table this instance reads and writes; when it is empty, CreateTable
        /// skips the data table and GetDatas and HasData return at once.
        /// </summary>
        readonly string _realTableName = "";
        /// <summary>
        /// Serial-number log table, kept apart from the data tables and excluded from
        /// GetTableNameList.
        /// </summary>
        const string bmsSnRecordTbName = "BMS_SN_Record";
        /// <summary>
        /// Opened in CreateBase and closed again by every public method.
        /// </summary>
        SQLiteConnection m_dbConnection;

        /// <summary>
        /// Rows handed to SaveData; each dictionary maps a numeric column key to its text value,
        /// and the keys of the first row define the table's columns.
        /// </summary>
        List<Dictionary<double, string>> _rows = new List<Dictionary<double, string>>();

        #endregion

        #region 构造


        public AllaZo(string realTableName)
        {
            _realTableName = realTableName;
            // CreateBase runs CreateTable while _rows is still empty, so only the serial-number
            // table can be created here; the data table waits until SaveData supplies rows.
            CreateBase();
        }

        #endregion

        #region  公共方法

        /// <summary>
        /// 保存数据到数据库
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        public int SaveData(List<Dictionary<double, string>> rows)
        {
            try
            {
                // Stored before CreateTable and FillTable run because both read the rows from this
                // field.
                _rows = rows;
                //创建表表
                CreateTable();

                var result = FillTable();
                return result;
            }
            catch
            {
                // -1 marks an exception outside FillTable; FillTable reports its own errors as 0.
                return -1;
            }
            finally
            {
                CloseDatabase();
            }
        }

        /// <summary>
        /// 创建表
        /// </summary>
        void CreateTable()
        {
            var sqlStr = "";
            // The data table is created only when a name is set, the table is missing and at least
            // one row is present, so an existing table keeps its original columns even if later
            // rows carry other keys.
            if (!string.IsNullOrEmpty(_realTableName) && !IsTableExist(_realTableName) && _rows.Count > 0)
            {
                sqlStr = string.Format("create table  [{0}]  (", _realTableName);
                // Id is an INTEGER PRIMARY KEY, so SQLite fills it automatically; GetDatas orders
                // its pages by it.
                sqlStr += "[Id]  INTEGER PRIMARY KEY UNIQUE NOT NULL,";
                var dic = _rows[0];
                foreach (var k in dic.Keys)
                {
                    // Column names come from the key text with dots replaced by underscores: key
                    // 601 gives [Column601] and key 12.5 gives [Column12_5].
                    var col = "[Column" + k + "]";
                    if (col.Contains("."))
                    {
                        col = col.Replace(".", "_");
                    }
                    sqlStr += col + string.Format("  {0},", "STRING");
                }
                // Drops the comma after the last column before closing the column list.
                sqlStr = sqlStr.TrimEnd(',') + ");";
            }
            // The SN table is created with a single seed row; later queries read and write its
            // SNtype column.
            if (!IsTableExist(bmsSnRecordTbName))
            {
                sqlStr += "create table  [" + bmsSnRecordTbName + "]  ([SN] varchar(100) not null,[SoftVer] varchar(1000) not null,[Time] datetime not null,[SNtype] varchar(100));";
                // The seed row has no SNtype, so IsSnExist, which compares SNtype, never matches
                // it.
                sqlStr += string.Format("insert into [" + bmsSnRecordTbName + "](SN,SoftVer,Time) values('test','test','{0}');", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            // Both statements can be batched into one command string; any error while running the
            // batch is swallowed, so callers cannot tell whether the tables were created.
            if (!string.IsNullOrEmpty(sqlStr))
            {
                try
                {
                    lock (ZenriRen.CommonMethod.DatabaseLock)
                    {
                        var com = new SQLiteCommand(sqlStr, m_dbConnection);
                        com.ExecuteNonQuery();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 判断表是否存在
        /// </summary>
        bool IsTableExist(string tbName)
        {
            lock (ZenriRen.CommonMethod.DatabaseLock)
            {
                // Counts the sqlite_master entries of type table with the given name, which is
                // bound as a parameter.
                var sqlStr = "select count(1) from sqlite_master where [type]='table' and [name]=@name;";
                var com = new SQLiteCommand(sqlStr, m_dbConnection);
                com.Parameters.AddWithValue("@name", tbName);
                // Appending "" turns a null scalar into an empty string, which fails TryParse and
                // yields false.
                var result = com.ExecuteScalar() + "";
                int number;
                return int.TryParse(result, out number) && number > 0;
            }
        }

        /// <summary>
        /// 创建数据库
        /// </summary>
        void CreateBase()
        {
            lock (ZenriRen.CommonMethod.DatabaseLock)
            {
                // Creates the Config\Data folder and an empty database file when they are missing,
                // then opens a connection to that file.
                var path = Path.GetDirectoryName(_dataBasePath);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                if (!File.Exists(_dataBasePath))
                {
                    SQLiteConnection.CreateFile(_dataBasePath);
                }
                m_dbConnection = new SQLiteConnection(string.Format("Data Source={0};Version=3;", _dataBasePath));
                m_dbConnection.Open();

                //提高数据库操作安全性和效率
                using (var com = m_dbConnection.CreateCommand())
                {
                    // journal_mode=Off turns off the rollback journal, and synchronous=full makes
                    // SQLite wait for each write to reach the disk.
                    com.CommandText = "PRAGMA journal_mode=Off;PRAGMA synchronous = full;";
                    com.ExecuteNonQuery();
                }
            }
            //创建表
            CreateTable();
        }

        /// <summary>
        /// 填充数据
        /// </summary>
        /// <returns></returns>
        int FillTable()
        {
            try
            {
                // Builds the column list once from the first row's keys, using the same naming as
                // CreateTable so that the names match the created columns.
                var valuesColStr = "(";
                // An empty row list throws here, and the catch returns 0.
                var dic = _rows[0];
                foreach (var k in dic.Keys)
                {
                    var col = "[Column" + k + "]";
                    if (col.Contains("."))
                    {
                        col = col.Replace(".", "_");
                    }
                    valuesColStr += col + ",";
                }
                valuesColStr = valuesColStr.TrimEnd(',') + ")";

                lock (ZenriRen.CommonMethod.DatabaseLock)
                {
                    var number = 0;
                    // Each row is inserted by its own command with no enclosing transaction, so
                    // rows inserted before a failure stay in the table while the method returns 0.
                    foreach (var row in _rows)
                    {
                        var insertStr = "insert into  [" + _realTableName + "]";
                        var valueStr = "";
                        var i = 0;
                        var com = new SQLiteCommand(m_dbConnection);
                        // Values are bound by position as @p0, @p1 and so on, so every row must
                        // list its values in the same order and count as the first row's keys; a
                        // row with a different count makes its insert fail.
                        foreach (var j in row.Values)
                        {
                            var paramName = "@p" + i;
                            valueStr += paramName + ",";
                            if (i == 2 || i == 3)
                            {
                                com.Parameters.AddWithValue(paramName, j + "'");
                            }
                            else
                            {
                                // Null values become empty strings, and single quotes are removed
                                // before binding.
                                com.Parameters.AddWithValue(paramName, (j??"").Replace("'", ""));
                            }
                            i++;
                        }
                        valueStr = " values  (" + valueStr.TrimEnd(',') + ");";
                        insertStr += valuesColStr + valueStr;
                        com.CommandText = insertStr;
                        // Sums the affected-row counts, so a fully successful call returns the
                        // number of rows inserted.
                        number += com.ExecuteNonQuery();
                    }
                    return number;
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 关闭数据库
        /// </summary>
        void CloseDatabase()
        {
            lock (ZenriRen.CommonMethod.DatabaseLock)
            {
                // After Dispose the state is no longer Open, so repeated calls do nothing.
                if (m_dbConnection != null && m_dbConnection.State == ConnectionState.Open)
                {
                    m_dbConnection.Close();
                    m_dbConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// 获取表名
        /// </summary>
        /// <returns></returns>
        public List<string> GetTableNameList()
        {
            var allList = new List<string>();
            var needDeleteList = new List<string>();
            try
            {
                lock (ZenriRen.CommonMethod.DatabaseLock)
                {
                    //获取表名
                    var sqlStr = string.Format("select name from sqlite_master where [type]='table'  and  [name]<>'{0}';", bmsSnRecordTbName);
                    // Lists every table except the serial-number log.
                    var com = new SQLiteCommand(sqlStr, m_dbConnection);
                    var sr = com.ExecuteReader();
                    while (sr.Read())
                    {
                        //表名
                        var name = sr["name"] + "";
                        //格式化表名
                        var newname = "";
                        newname = name;
                        // The part of the name from the last "(" onward is cut off before parsing,
                        // so a name made of a date followed by a bracketed suffix is read as that
                        // date.
                        if (name.Contains("("))
                        {
                            newname = name.Substring(0, newname.LastIndexOf("("));
                        }

                        //添加待删除列表
                        DateTime tbTime;
                        // Names that do not parse as a date are neither returned nor dropped.
                        if (DateTime.TryParse(newname, out tbTime))
                        {
                            var span = DateTime.Now - tbTime;
                            // Tables dated more than 60 days before now are collected for
                            // dropping; the rest are returned under their full, uncut names.
                            if (span.TotalDays > 60)
                            {
                                needDeleteList.Add(name);
                            }
                            else
                            {
                                allList.Add(name);
                            }
                        }
                    }
                    // The reader is closed before the DROP statements run on the same connection.
                    sr.Close();
                    sr.Dispose();

                    //删除老化的表
                    var sql = "";
                    foreach (var tbName in needDeleteList)
                    {
                        var str = string.Format("DROP TABLE IF EXISTS [{0}];", tbName);
                        sql += str;
                    }
                    if (!string.IsNullOrEmpty(sql))
                    {
                        // VACUUM runs only when something was dropped, and it gives the freed
                        // pages back to the file.
                        sql += "vacuum;";
                        var c = new SQLiteCommand(sql, m_dbConnection);
                        c.ExecuteNonQuery();
                    }

                    // The catch below also returns the names gathered so far.
                    return allList;
                }
            }
            catch
            {
                return allList;
            }
            finally
            {
                CloseDatabase();
            }
        }

        public bool DeleteTableName(List<string> tableNames)
        {
            try
            {
                // An empty list returns false without touching the database; a null list throws
                // and also yields false.
                if (tableNames.Count < 1)
                    return false;

                lock (ZenriRen.CommonMethod.DatabaseLock)
                {
                    var sql = "";
                    foreach (var tbName in tableNames)
                    {
                        var str = string.Format("DROP TABLE IF EXISTS [{0}];", tbName);
                        sql += str;
                    }
                    if (!string.IsNullOrEmpty(sql))
                    {
                        sql += "vacuum;";
                    }
                    var c = new SQLiteCommand(sql, m_dbConnection);
                    var result = c.ExecuteNonQuery();
                    // Any run that does not throw counts as success, since the check only rules
                    // out -1.
                    return result > -1;
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                CloseDatabase();
            }
        }

        /// <summary>
        /// [SN] SN号不存在时添加
        /// </summary>
        /// <param name="sn">BMS的SN号（字段SN）
        /// BMS的SN号（字段SN）,
        /// 或电池包或串号（字段SN）
        /// </param>
        /// <param name="ver"> 工作软件版本（硬件版本+软件版本+功率），字段SoftVer</param>
        /// <param name="sntype">sn类型</param>
        /// <returns></returns>
        public bool IsSnExist(string sn, string ver,SN_Type sntype)
        {
            try
            {
                //删除超过1个月的记录
                string sqlcmd = string.Format("delete from [{0}] where [time]<datetime('{1}');vacuum;", bmsSnRecordTbName, DateTime.Now.AddDays(-29).ToString("yyyy-MM-dd HH:mm:ss"));
                //查看SN是否已经存在
                sqlcmd += string.Format("select  *  from [{0}] snr where snr.SN=@sn and snr.SoftVer=@ver and snr.SNtype=@sntype;", bmsSnRecordTbName);
                var flag = true;
                lock (ZenriRen.CommonMethod.DatabaseLock)
                {
                    var com = new SQLiteCommand(sqlcmd, m_dbConnection);
                    com.Parameters.AddWithValue("@sn", sn);
                    com.Parameters.AddWithValue("@ver", ver);
                    com.Parameters.AddWithValue("@sntype", sntype.ToString());
                    // A match shows as a non-empty first column; no match gives null, which
                    // becomes an empty string and false.
                    var result = com.ExecuteScalar() + "";
                    flag = !string.IsNullOrEmpty(result);
                }
                return flag;
            }
            catch
            {
                // Errors report the serial number as absent.
                return false;
            }
            finally
            {
                CloseDatabase();
            }
        }

        /// <summary>
        /// SN添加
        /// </summary>
        /// <param name="sn">BMS的SN号（字段SN）
        /// BMS的SN号（字段SN）,
        /// 或电池包或串号（字段SN）
        /// </param>
        /// <param name="ver">工作软件版本（硬件版本+软件版本+功率），字段SoftVer</param>
        /// <param name="sntype">sn类型</param>
        /// <returns></returns>
        public bool AddSn(string sn, string ver, SN_Type sntype)
        {
            try
            {
                // Spaces are removed before storing, so a later IsSnExist call must pass the
                // serial number without spaces to find this row.
                sn = sn.Replace(" ", "");//过滤空格
                var sqlcmd = string.Format("insert into [{0}](SN,SoftVer,Time,SNtype) values(@sn,@ver,@time,@sntype);", bmsSnRecordTbName);
                var flag = false;
                lock (ZenriRen.CommonMethod.DatabaseLock)
                {
                    var com = new SQLiteCommand(sqlcmd, m_dbConnection);
                    com.Parameters.AddWithValue("@sn", sn);
                    com.Parameters.AddWithValue("@ver", ver);
                    // Time is written as yyyy-MM-dd HH:mm:ss text, the format that the age cleanup
                    // in IsSnExist compares against.
                    com.Parameters.AddWithValue("@time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    com.Parameters.AddWithValue("@sntype", sntype.ToString());
                    var result = com.ExecuteNonQuery();
                    // True when the insert added a row.
                    flag = result > 0;
                }
                return flag;
            }
            catch
            {
                return false;
            }
            finally
            {
                CloseDatabase();
            }
        }

        public DataTable GetDatas(int pageIndex, ref bool isTheEnd)
        {
            // A missing name or table closes the connection and returns null without changing
            // isTheEnd.
            if (string.IsNullOrEmpty(_realTableName)
                || !IsTableExist(_realTableName))
            {
                CloseDatabase();
                return null;
            }
            var dt = new DataTable();
            try
            {
                lock (ZenriRen.CommonMethod.DatabaseLock)
                {
                    // Pages hold 10,000 rows: pageIndex 2 skips 20,000 rows and returns rows
                    // 20,001 to 30,000 in Id order.
                    var shs = 10 * 1000 * pageIndex;
                    // Only rows whose Column601 is not null are paged; a table without that column
                    // makes the query throw, which leads to the outer catch, sets isTheEnd and
                    // returns null.
                    var sqlStr = string.Format(" select  *  from [{0}] tr where tr.Column601 is not NULL order by tr.id asc limit {1},{2};", _realTableName, shs, 10 * 1000);
                    var com = new SQLiteCommand(sqlStr, m_dbConnection);
                    var sr = com.ExecuteReader();

                    //取出表头
                    var dataSchema = sr.GetSchemaTable();
                    foreach (DataRow col in dataSchema.Rows)
                    {
                        // The first field of each schema row is the column name, and every column
                        // is typed as string.
                        dt.Columns.Add(col[0] + "", Type.GetType("System.String"));
                    }

                    //列数
                    var rowCount = dataSchema.Rows.Count;
                    dataSchema.Dispose();

                    try
                    {
                        while (sr.Read())
                        {
                            var dr = dt.NewRow();
                            var isIng = false;
                            for (var i = 0; i < rowCount; i++)
                            {
                                try
                                {
                                    // Cells are copied as text; a row is left out of the result if
                                    // reading any of its cells throws.
                                    dr[i] = sr[i] + "";
                                }
                                catch
                                {
                                    isIng = true;
                                    break;
                                }
                            }
                            if (!isIng)
                            {
                                dt.Rows.Add(dr);
                            }
                        }
                    }
                    catch
                    {
                    }
                    sr.Close();
                    sr.Dispose();

                    if (dt.Rows.Count > 0)
                    {
                        // A page shorter than 10,000 rows is the last one; a full page leaves
                        // isTheEnd unchanged so the caller asks for the next page.
                        if (dt.Rows.Count < 10 * 1000)
                        {
                            isTheEnd = true;
                        }

                        // The leading Id column is removed, matched without regard to case.
                        if (dt.Columns.Count > 0 && (dt.Columns[0].Caption ?? "").ToUpper() == "ID")
                        {
                            dt.Columns.RemoveAt(0);
                        }
                        return dt;
                    }
                    // An empty page also marks the end and returns null.
                    isTheEnd = true;
                }
                return null;
            }
            catch
            {
                isTheEnd = true;
                return null;
            }
            finally
            {
                CloseDatabase();
            }
        }

        public bool HasData()
        {
            // Same missing-table check as GetDatas, returning false instead of null.
            if (string.IsNullOrEmpty(_realTableName)
                || !IsTableExist(_realTableName))
            {
                CloseDatabase();
                return false;
            }
            try
            {
                lock (ZenriRen.CommonMethod.DatabaseLock)
                {
                    // Reads at most 10 rows only to see whether any exist.
                    var sqlStr = string.Format("SELECT * FROM [{0}] limit 0,10;", _realTableName);
                    var com = new SQLiteCommand(sqlStr, m_dbConnection);
                    var sr = com.ExecuteReader();
                    var dt = new DataTable();
                    dt.Load(sr);
                    var count = dt.Rows.Count;
                    dt.Dispose();
                    sr.Close();
                    sr.Dispose();
                    return count > 0;
                }
            }
            finally
            {
                // No catch here, so query errors reach the caller after the connection is closed.
                CloseDatabase();
            }
            
        }

        #endregion
    }
}
