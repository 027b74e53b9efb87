/*
 * Stores live-data rows and tested SN records in a local SQLite file under the application's
 * Config/Data folder. Each instance opens its own connection in the constructor. The constructor
 * also makes sure the SN record table exists. Every public method other than the constructors
 * closes and disposes that connection before returning, so an instance serves one public call and
 * a new one is needed for the next. Row tables are named by the caller, and their columns come
 * from the double keys of the first row saved. All SQL runs under the shared
 * CommonMethod.DatabaseLock, and old data is pruned by age: SN records after 29 days and row
 * tables after 60.
 */
using ZenriRen;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;
using static ZenriRen.EnumObj;

namespace LorroRix
{
    public class AllaZo
    {
        /// <summary>
        /// Opened in CreateBase and closed by CloseDatabase. Once a public method has closed and
        /// disposed it, nothing reopens it for this instance.
        /// </summary>
        SQLiteConnection m_dbConnection;

        /// <summary>
        /// Resolved against the application base directory, so the file sits beside the executable
        /// whatever the working directory is.
        /// </summary>
        readonly string _dataBasePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Data", "BMS.db");

        /// <summary>
        /// Target table for SaveData, GetDatas and HasData. It is null when the parameterless
        /// constructor is used. In that case CreateTable skips the row table, SaveData returns 0,
        /// GetDatas returns null and HasData returns false.
        /// </summary>
        readonly string _realTableName = "";
        private const string bmsSnRecordTbName = "BMS_SN_Record";

        /// <summary>
        /// Replaced by SaveData, and only its first row decides the column set. It is still empty
        /// when the constructor runs CreateTable, so that first call never creates the row table.
        /// </summary>
        List<Dictionary<double, string>> _rows = new List<Dictionary<double, string>>();

        /// <summary>
        /// Opens the database without a live-data table (table list, SN records).
        /// </summary>
        public AllaZo() : this(null)
        {
        }

        /// <summary>
        /// The database is opened here, so construction itself throws if the folder or file cannot
        /// be created or opened.
        /// </summary>
        public AllaZo(string realTableName)
        {
            _realTableName = realTableName;
            CreateBase();
        }

        /// <summary>
        /// Returns the number of rows inserted. It returns 0 when the insert fails inside FillTable
        /// or rows is empty, and -1 when anything else throws, such as the table-existence check.
        /// The connection is closed in every case.
        /// </summary>
        public int SaveData(List<Dictionary<double, string>> rows)
        {
            try
            {
                _rows = rows;

                // CreateTable runs again because the constructor ran it while _rows was still
                // empty, and now the first row can supply the schema. An existing table with this
                // name is reused as it is, without comparing its columns.
                CreateTable();
                return FillTable();
            }
            catch
            {
                return -1;
            }
            finally
            {
                CloseDatabase();
            }
        }

        /// <summary>
        /// Builds one batch that may create the row table and, if missing, the SN record table with
        /// one seed row. Errors from the batch are swallowed, so a failed create only shows later
        /// when an insert or read fails.
        /// </summary>
        void CreateTable()
        {
            string createTableCmd = "";
            if (!string.IsNullOrEmpty(_realTableName) && !IsTableExist(_realTableName) && _rows.Count > 0)
            {
                createTableCmd = string.Format("create table  [{0}]  (", _realTableName);
                createTableCmd += "[Id]  INTEGER PRIMARY KEY UNIQUE NOT NULL,";
                var row = _rows[0];
                foreach (var key in row.Keys)
                {
                    // Example: key 601 becomes [Column601], and key 12.5, printed as 12.5, becomes
                    // [Column12_5] because the dot is replaced. FillTable repeats this same
                    // mapping, so the two must stay in step.
                    string keyTitle = "[Column" + key.ToString() + "]";
                    if (keyTitle.Contains("."))
                    {
                        keyTitle = keyTitle.Replace(".", "_");
                    }
                    createTableCmd += keyTitle + string.Format("  {0},", "STRING");
                }
                createTableCmd = createTableCmd.TrimEnd(',') + ");";
            }
            if (!IsTableExist(bmsSnRecordTbName))
            {
                // The seed row has a null SNtype, so IsSnExist's equality test on SNtype never
                // matches it.
                createTableCmd += "create table  [" + bmsSnRecordTbName + "]  ([SN] varchar(100) not null,[SoftVer] varchar(1000) not null,[Time] datetime not null,[SNtype] varchar(10));";
                createTableCmd += string.Format("insert into [{0}] values('test','test','{1}',null);", bmsSnRecordTbName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            // Reached when the row table exists or cannot be defined yet and the SN table already
            // exists.
            if (string.IsNullOrEmpty(createTableCmd))
                return;
            try
            {
                lock (CommonMethod.DatabaseLock)
                {
                    var createStatement = new SQLiteCommand(createTableCmd, m_dbConnection);
                    createStatement.ExecuteNonQuery();
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Looks the name up in sqlite_master through a parameter; a null name is sent as empty
        /// text and yields false. It takes the lock itself, and because C# locks are re-entrant it
        /// also works when called while the lock is held.
        /// </summary>
        private bool IsTableExist(string tbName)
        {
            lock (CommonMethod.DatabaseLock)
            {
                string sql = "select count(1) from sqlite_master where [type]='table' and [name]=@name;";
                var cmd = new SQLiteCommand(sql, m_dbConnection);
                cmd.Parameters.AddWithValue("@name", tbName ?? "");
                string sc = cmd.ExecuteScalar() + "";
                int iCount;
                return int.TryParse(sc ?? "", out iCount) && iCount > 0;
            }
        }
        /// <summary>
        /// Must run before any other member because it assigns m_dbConnection; the constructor
        /// guarantees this.
        /// </summary>
        void CreateBase()
        {
            lock (CommonMethod.DatabaseLock)
            {
                if (!Directory.Exists(Path.GetDirectoryName(_dataBasePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_dataBasePath));
                }

                //不存在创建
                if (!File.Exists(_dataBasePath))
                {
                    SQLiteConnection.CreateFile(_dataBasePath);
                }

                m_dbConnection = new SQLiteConnection(string.Format("Data Source={0};Version=3;", _dataBasePath));
                m_dbConnection.Open();
                using (var cmd = m_dbConnection.CreateCommand())
                {
                    cmd.CommandText = "PRAGMA journal_mode=Off;PRAGMA synchronous = full;";
                    cmd.ExecuteNonQuery();
                }
                //mode - full  性能一般，安全性性能好
                //mode - off  性能好，易造成数据库损坏
                //mode - Memory  性能好、易造成数据库损坏, 如果发生断电或程序崩溃等异常情况，数据库可能会损坏或丢失

                //synchronous = full  性能一般，安全性高（提交事务后同步）
                //synchronous = normal  性能好，安全中等（操作系统崩溃或计算机断电时可能会造成数据库损坏）
                //synchronous = off  速度快，安全性差（操作系统崩溃或计算机断电时，数据库很可能会损坏）
            }
            // Ensures the SN record table exists before any SN lookup or insert.
            CreateTable();
        }

        /// <summary>
        /// Builds one multi-row INSERT. The column list comes from the first row's keys, and each
        /// row contributes its Values in enumeration order. Every dictionary must therefore hold
        /// the same keys in the same order and number as the first. Any failure, including an empty
        /// _rows or a row of a different length, returns 0; otherwise the result is the number of
        /// rows inserted.
        /// </summary>
        int FillTable()
        {
            try
            {
                string columnNames = "";
                var list = _rows[0];
                foreach (var key in list.Keys)
                {
                    string colName = "[Column" + key.ToString() + "]";
                    if (colName.Contains("."))
                    {
                        colName = colName.Replace(".", "_");
                    }

                    columnNames += colName + ",";
                }
                columnNames = columnNames.TrimEnd(',');

                // Example: two rows keyed 601 and 602 give insert into
                // [T]([Column601],[Column602]) values ('a','b'),('c','d');
                var insertData = string.Format("insert into [{0}]({1}) values ", _realTableName, columnNames);
                foreach (var dic in _rows)
                {
                    string oneRow = "(";
                    foreach (var value in dic.Values)
                    {
                        // A null value is stored as empty text. Each apostrophe is swapped for a
                        // typographic one, so the quoted literal stays intact.
                        oneRow += string.Format("'{0}',", (value??"").Replace("'","’"));
                    }

                    oneRow = oneRow.TrimEnd(',') + "),";
                    insertData += oneRow;
                }
                insertData = insertData.TrimEnd(',') + ";";
                lock (CommonMethod.DatabaseLock)
                {
                    var insertStatement = new SQLiteCommand(insertData, m_dbConnection);
                    return insertStatement.ExecuteNonQuery();
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Only an open connection is closed, so a second call does nothing.
        /// </summary>
        void CloseDatabase()
        {
            lock (CommonMethod.DatabaseLock)
            {
                //关闭数据库
                if (m_dbConnection != null && m_dbConnection.State == ConnectionState.Open)
                {
                    m_dbConnection.Close();
                    m_dbConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Lists the row tables, treating each name as a timestamp. Text from the last '(' onward
        /// is cut before parsing, and names that do not parse are neither listed nor dropped.
        /// Tables more than 60 days old are dropped, followed by a VACUUM, instead of listed. The
        /// SN record table is excluded by name. On an error it returns whatever was collected so
        /// far.
        /// </summary>
        public List<string> GetTableNameList()
        {
            List<string> tableNames = new List<string>();
            var deleteTb = new List<string>();
            try
            {
                lock (CommonMethod.DatabaseLock)
                {
                    string getTbSql = string.Format("select name from sqlite_master where [type]='table'  and  [name]<>'{0}';", bmsSnRecordTbName);
                    var cmd = new SQLiteCommand(getTbSql, m_dbConnection);

                    var dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        var tbName = dr["name"] + "";
                        string createDt = "";
                        createDt = tbName;
                        if (tbName.Contains("("))
                        {
                            createDt = tbName.Substring(0, createDt.LastIndexOf("("));
                        }

                        DateTime dtTime;
                        if (!DateTime.TryParse(createDt, out dtTime))
                            continue;

                        var spanTotalDays = (DateTime.Now - dtTime).TotalDays;
                        if (spanTotalDays > 60)
                        {
                            deleteTb.Add(tbName);
                        }
                        else
                        {
                            tableNames.Add(tbName);
                        }

                    }
                    // The reader is closed before the DROP batch runs on the same connection.
                    dr.Close();
                    dr.Dispose();

                    string deleteSql = "";
                    foreach (var t in deleteTb)
                    {
                        string deleteSql2 = string.Format("DROP TABLE IF EXISTS [{0}];", t);
                        deleteSql += deleteSql2;
                    }
                    if (!string.IsNullOrEmpty(deleteSql))
                    {
                        // VACUUM runs only when something was dropped, to give the freed space
                        // back to the file.
                        deleteSql += "vacuum;";
                        var cmdDelete = new SQLiteCommand(deleteSql, m_dbConnection);
                        cmdDelete.ExecuteNonQuery();
                    }
                    return tableNames;
                }
            }
            catch
            {
                return tableNames;
            }
            finally
            {
                CloseDatabase();
            }
        }
        /// <summary>
        /// Drops each named table in one batch followed by VACUUM, and IF EXISTS ignores names that
        /// are absent. It returns false for an empty list or on any error, a null list included;
        /// otherwise it returns true whenever the reported count is not negative.
        /// </summary>
        public bool DeleteTableName(List<string> tableNames)
        {
            try
            {
                if (tableNames.Count < 1)
                    return false;
                lock (CommonMethod.DatabaseLock)
                {
                    string deleteSql = "";
                    foreach (var t in tableNames)
                    {
                        string deleteSql2 = string.Format("DROP TABLE IF EXISTS [{0}];", t);
                        deleteSql += deleteSql2;
                    }

                    if (!string.IsNullOrEmpty(deleteSql))
                    {
                        deleteSql += "vacuum;";
                    }
                    var cmdDelete = new SQLiteCommand(deleteSql, m_dbConnection);
                    int k = cmdDelete.ExecuteNonQuery();
                    return k > -1;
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
        /// 判断条形码是否已经测试过
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public bool IsSnExist(string sn, string ver, SN_Type sntype)
        {
            try
            {
                // Before the lookup, SN records older than 29 days are deleted and the file
                // vacuumed, so an SN counts as tested only inside that window. Example: a record
                // written 30 days ago is removed here, and the call returns false.
                var sql = string.Format("delete from [{0}] where [time]<datetime('{1}');vacuum;", bmsSnRecordTbName, DateTime.Now.AddDays(-29).ToString("yyyy-MM-dd HH:mm:ss"));

                // A match needs equal SN, SoftVer and SNtype, with the type stored as the enum
                // name. sn is compared as given, while AddSn stores it with spaces removed.
                sql += string.Format("select  *  from [{0}] snr where snr.SN=@sn and snr.SoftVer=@ver and snr.SNtype=@sntype;", bmsSnRecordTbName);
                bool ok = true;
                lock (CommonMethod.DatabaseLock)
                {
                    var cmdAdd = new SQLiteCommand(sql, m_dbConnection);
                    cmdAdd.Parameters.AddWithValue("@sn", sn ?? "");
                    cmdAdd.Parameters.AddWithValue("@ver", ver ?? "");
                    cmdAdd.Parameters.AddWithValue("@sntype", sntype.ToString());
                    // Any non-empty first value counts as a match. An error returns false, which
                    // looks the same as not found.
                    var rowObj = cmdAdd.ExecuteScalar();
                    var row = rowObj + "";
                    ok = !string.IsNullOrEmpty(row);
                }
                return ok;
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
        /// 添加测试完成的条码
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public bool AddSn(string sn, string ver, SN_Type sntype)
        {
            try
            {
                // Spaces are removed before storing. A null sn throws here, and the method returns
                // false.
                sn = sn.Replace(" ", "");

                // Time is written as yyyy-MM-dd HH:mm:ss text, the same form datetime() produces,
                // so the text comparison in IsSnExist orders records by time.
                string sql = string.Format("insert into [{0}](SN,SoftVer,Time,SNtype) values(@sn,@ver,'{1}',@sntype);", bmsSnRecordTbName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                bool ok = false;
                lock (CommonMethod.DatabaseLock)
                {
                    var cmdAdd = new SQLiteCommand(sql, m_dbConnection);
                    cmdAdd.Parameters.AddWithValue("@sn", sn);
                    cmdAdd.Parameters.AddWithValue("@ver", ver ?? "");
                    cmdAdd.Parameters.AddWithValue("@sntype", sntype.ToString());
                    var i = cmdAdd.ExecuteNonQuery();
                    ok = i > 0;
                }
                return ok;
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
        /// Reads page pageIndex of the row table, 10000 rows per page, skipping rows whose
        /// Column601 is null. isTheEnd is only ever set to true, never reset, so the caller starts
        /// it false and stops once it turns true. It returns null when the table is missing, the
        /// page is empty or the query fails, for example when the table has no Column601.
        /// </summary>
        public DataTable GetDatas(int pageIndex, ref bool isTheEnd)
        {
            if (string.IsNullOrEmpty(_realTableName) || !IsTableExist(_realTableName))
            {
                CloseDatabase();
                return null;
            }
            DataTable dtResult = new DataTable();
            try
            {
                lock (CommonMethod.DatabaseLock)
                {
                    // This value is the OFFSET: pageIndex 0 reads the first 10000 rows, and
                    // pageIndex 2 skips 20000 rows.
                    var endIndex = 10000 * pageIndex;

                    var sql = string.Format(" select  *  from [{0}] tr where tr.Column601 is not NULL order by tr.id asc limit {1},{2};", _realTableName, endIndex, 10000);
                    var cmd = new SQLiteCommand(sql, m_dbConnection);

                    var dr2 = cmd.ExecuteReader();
                    var dtData = dr2.GetSchemaTable();
                    
                        foreach (DataRow drc in dtData.Rows)
                        {
                            // Every result column is typed as string, and each cell is copied as
                            // its text.
                            dtResult.Columns.Add(drc["columnName"] + "", Type.GetType("System.String"));
                        }
                        int iCount = dtData.Rows.Count;
                        try
                        {
                            while (dr2.Read())
                            {
                                DataRow dr = dtResult.NewRow();
                                bool hasBreak = false;
                                for (int i = 0; i < iCount; i++)
                                {
                                    try
                                    {
                                        dr[i] = dr2[i] + "";
                                    }
                                    catch
                                    {
                                        // A row with a cell that cannot be copied is dropped whole
                                        // rather than added partly filled.
                                        hasBreak = true;
                                        break;
                                    }
                                }
                                if (hasBreak == false)
                                    dtResult.Rows.Add(dr);
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            dtData.Dispose();

                        }
                    
                    dr2.Close();
                    dr2.Dispose();
                    if (dtResult.Rows.Count > 0)
                    {
                        // A short page means no further page exists. A full page of exactly 10000
                        // rows leaves isTheEnd unchanged even if it is the last; the next call
                        // then gets no rows, returns null and sets the flag.
                        if (dtResult.Rows.Count < 10000)
                        {
                            isTheEnd = true;
                        }
                        // A leading Id column, matched without regard to case, is removed so
                        // callers see only the value columns.
                        if (dtResult.Columns.Count > 0 && (dtResult.Columns[0].Caption ?? "").ToUpper() == "ID")
                        {
                            dtResult.Columns.RemoveAt(0);
                        }
                        return dtResult;
                    }
                    else
                    {
                        isTheEnd = true;
                        return null;
                    }
                }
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

        
        /// <summary>
        /// Reports whether the row table holds at least one row, reading at most 10. It has no
        /// catch, so a query error reaches the caller after the connection is closed.
        /// </summary>
        public bool HasData()
        {
            if (string.IsNullOrEmpty(_realTableName) || !IsTableExist(_realTableName))
            {
                CloseDatabase();
                return false;
            }
            try
            {
                lock (CommonMethod.DatabaseLock)
                {
                    var sql = string.Format("SELECT * FROM [{0}] limit 0,10;", _realTableName);
                    var cmd = new SQLiteCommand(sql, m_dbConnection);
                    var dr = cmd.ExecuteReader();
                    var dt = new DataTable();
                    dt.Load(dr);
                    int iCount = dt.Rows.Count;
                    dt.Dispose();
                    dr.Close();
                    dr.Dispose();
                    return iCount > 0;
                }
            }
            finally
            {
                CloseDatabase();
            }

        }

    }
}
