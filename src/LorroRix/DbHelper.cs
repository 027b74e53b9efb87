/*
 * Opens an SQLite database file under the application's Config\UpperDB folder as soon as an
 * instance is built, and runs a statement through ExecuteNonQuery or GetTableBySql. After running
 * its statement, each public call closes and disposes the shared connection in its finally block,
 * so the instance has no open connection for a second call. Callers such as MmDal therefore build
 * a new DbHelper for every statement. The connection is opened with rollback journaling off and
 * full synchronous writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Data.SQLite;
using ZenriRen;

namespace LorroRix
{
    public class DbHelper
    {
        private readonly string _dataBasePath;

        private readonly ZenriRen.EnumObj.DataBaseType _baseType;
        /// <summary>
        /// 数据集合
        /// </summary>
        SQLiteConnection m_dbConnection;
        /// <summary>
        /// Only UpperSetting maps to a file path, so adding a DataBaseType member also needs a path
        /// here, because OpenDatabase requires a non-null _dataBasePath.
        /// </summary>
        public DbHelper(ZenriRen.EnumObj.DataBaseType baseType)
        {
            _baseType = baseType;
            if (baseType == ZenriRen.EnumObj.DataBaseType.UpperSetting)
            {

                // The path is built from the executable's base directory, not the working
                // directory, giving <base>\Config\UpperDB\Upper.db.
                _dataBasePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "UpperDB", "Upper.db");
            }

            OpenDatabase();
        }
        /// <summary>
        /// 链接数据集合
        /// </summary>
        void OpenDatabase()
        {
            // Only the folder is created here; SQLite creates Upper.db itself on Open when the
            // file does not yet exist.
            if (!Directory.Exists(Path.GetDirectoryName(_dataBasePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_dataBasePath));
            }
            m_dbConnection = new SQLiteConnection(string.Format("Data Source={0};Version=3;", _dataBasePath));
            m_dbConnection.Open();

            using (SQLiteCommand cmd = m_dbConnection.CreateCommand())
            {
                // journal_mode=Off stops SQLite from keeping a rollback journal file, and
                // synchronous=full makes it wait for data to reach the disk at each commit.
                cmd.CommandText = "PRAGMA journal_mode=Off;PRAGMA synchronous = full;";
                cmd.ExecuteNonQuery();
            }

        }
        /// <summary>
        /// 释放数据库
        /// </summary>
        void CloseDatabase()
        {
            // The state check stops a second close: after the first public call the state is
            // Closed, so Close and Dispose are skipped.
            if (m_dbConnection != null && m_dbConnection.State == ConnectionState.Open)
            {
                m_dbConnection.Close();
                m_dbConnection.Dispose();
            }

        }
        /// <summary>
        /// 执行没有返回值的SQL语句
        /// </summary>
        /// <param name="sql"></param>
        /// <returns>int -1 for error</returns>
        public int ExecuteNonQuery(string sql)
        {
            try
            {
                SQLiteCommand comm = new SQLiteCommand(sql, m_dbConnection);
                // Returns the row count SQLite reports, and any exception is swallowed and turned
                // into -1, which MmDal.UpdateMm treats as failure through its > 0 test.
                return comm.ExecuteNonQuery();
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
        /// 执行带参数且没有返回值的SQL语句
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameters"></param>
        /// <returns>int -1 for error</returns>
        public int ExecuteNonQuery(string sql, params SQLiteParameter[] parameters)
        {
            try
            {
                SQLiteCommand comm = new SQLiteCommand(sql, m_dbConnection);
                // An explicit null argument for the params array is allowed and runs the SQL with
                // no parameters.
                if (parameters != null)
                {
                    comm.Parameters.AddRange(parameters);
                }
                return comm.ExecuteNonQuery();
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
        /// 执行sql，返回SELECT查询结果
        /// </summary>
        /// <param name="sql">SELECT sql语句</param>
        /// <returns>数据表</returns>
        public DataTable GetTableBySql(string sql)
        {
            DataTable datatbl = new DataTable();
            SQLiteCommand command = new SQLiteCommand(sql, m_dbConnection);
            // ExecuteReader runs before the try, so an SQL error here reaches the caller; only
            // failures inside DataTable.Load are caught, and they return whatever rows were
            // loaded.
            SQLiteDataReader dr = command.ExecuteReader();
            try
            {
                datatbl.Load(dr);
                return datatbl;
            }
            catch
            {
                return datatbl;
            }
            finally
            {
                // The reader is closed before the connection, the reverse of the order in which
                // they were opened.
                dr.Close();
                CloseDatabase();
            }
        }
    }
}
