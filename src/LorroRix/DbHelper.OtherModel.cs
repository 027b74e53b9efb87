/*
 * Opens a SQLite connection to the application's Upper.db when constructed and runs one SQL
 * statement or query on it, with or without bound parameters. Each public method closes and
 * disposes the connection when it finishes, so one DbHelper serves one call, and the data-access
 * classes create a new instance for each operation.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using ZenriRen.EnumObj;

namespace LorroRix
{
    public class DbHelper
    {
        #region 变量

        /// <summary>
        /// Set only for DataBaseType.UpperDataBase; no other enum value is given a path.
        /// </summary>
        private readonly string _dataBasePath;
        private readonly DataBaseType _baseType;
        private SQLiteConnection m_dbConnection;

        #endregion

        #region 构造

        public DbHelper(DataBaseType baseType)
        {
            _baseType = baseType;
            switch (baseType)
            {
                case DataBaseType.UpperDataBase:
                    _dataBasePath = AppDomain.CurrentDomain.BaseDirectory + "Config\\UpperDB\\Upper.db";
                    break;
            }
            OpenDatabase();
        }

        #endregion

        #region  公共方法

        private void OpenDatabase()
        {
            // Creates the UpperDB folder if needed; unlike AllaZo, this class does not create the
            // database file itself before opening the connection.
            var path = Path.GetDirectoryName(_dataBasePath);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            m_dbConnection = new SQLiteConnection(string.Format("Data Source={0};Version=3;", _dataBasePath));
            m_dbConnection.Open();

            //提高数据库操作安全性和效率
            using (var com = m_dbConnection.CreateCommand())
            {
                com.CommandText = "PRAGMA journal_mode=Off;PRAGMA synchronous = full;";
                com.ExecuteNonQuery();
            }
        }

        private void CloseDatabase()
        {
            // Once the connection is no longer open, repeated calls do nothing.
            if (m_dbConnection != null && m_dbConnection.State == ConnectionState.Open)
            {
                m_dbConnection.Close();
                m_dbConnection.Dispose();
            }
        }

        ///执行Sql
        public int ExecuteNonQuery(string sql)
        {
            try
            {
                var com = new SQLiteCommand(sql, m_dbConnection);
                var number = com.ExecuteNonQuery();
                return number;
            }
            catch
            {
                // -1 signals an exception; the callers in the data-access classes treat only
                // positive counts as success.
                return -1;
            }
            finally
            {
                CloseDatabase();
            }
        }

        //执行带参数的Sql
        public int ExecuteNonQuery(string sql, params SQLiteParameter[] parameters)
        {
            try
            {
                var com = new SQLiteCommand(sql, m_dbConnection);
                com.Parameters.AddRange(parameters);
                var number = com.ExecuteNonQuery();
                return number;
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

        //执行Sql,返回table
        public DataTable GetTableBySql(string sql)
        {
            DataTable dt = new DataTable();
            var com = new SQLiteCommand(sql, m_dbConnection);
            // The reader is created before the try, so errors from running the query reach the
            // caller, while errors during Load return the rows loaded so far.
            var sr = com.ExecuteReader();
            try
            {
                dt.Load(sr);
                return dt;
            }
            catch
            {
                return dt;
            }
            finally
            {
                sr.Close();
                CloseDatabase();
            }
        }

        //执行带参数的Sql,返回table
        public DataTable GetTableBySql(string sql, params SQLiteParameter[] parameters)
        {
            DataTable dt = new DataTable();
            var com = new SQLiteCommand(sql, m_dbConnection);
            com.Parameters.AddRange(parameters);
            // Parameters are attached before the query runs; errors are handled as in the overload
            // without parameters.
            var sr = com.ExecuteReader();
            try
            {
                dt.Load(sr);
                return dt;
            }
            catch
            {
                return dt;
            }
            finally
            {
                sr.Close();
                CloseDatabase();
            }
        }

        #endregion
    }
}
