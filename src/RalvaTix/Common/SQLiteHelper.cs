/*
 * Runs SQL against one shared SQLite file, ./Database/BMS.db, through a static connection that is
 * created when the type is first used. Each query or command first opens the connection if needed
 * and runs inside its own transaction. DeleteDatabase closes the connection, deletes a file from
 * the same folder and then recreates the connection.
 */
using log4net.Repository.Hierarchy;
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Runtime.ExceptionServices;

namespace RalvaTix.Common
{
    public class SQLiteHelper
    {
        /// <summary>
        /// Declared above connection on purpose, because static fields initialise in order and
        /// CreateDatabaseConnection needs DbPath already set.
        /// </summary>
        private static string DbPath = Path.Combine("./", "Database");
        private static SQLiteConnection connection = CreateDatabaseConnection();

        /// <summary>
        /// 创建数据库连接
        /// </summary>
        /// <returns></returns>
        private static SQLiteConnection CreateDatabaseConnection()
        {
            if (!string.IsNullOrEmpty(DbPath))
            {
                if (!Directory.Exists(DbPath))
                    Directory.CreateDirectory(DbPath);
            }
            string dbFilePath = System.IO.Path.Combine(DbPath, "BMS.db");
            return new SQLiteConnection("DataSource = " + dbFilePath);
        }

        /// <summary>
        /// 打开数据库连接
        /// </summary>
        /// <param name="connection">数据库连接</param>
        private static void Open(SQLiteConnection connection)
        {
            if (connection == null)
                connection = CreateDatabaseConnection();
            if (connection.State != System.Data.ConnectionState.Open)
                connection.Open();
        }

        /// <summary>
        /// 执行非查询SQL语句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>执行是否正确</returns>
        public static int ExecuteNonQuery(string sql)
        {
            // Stays -1 when the command throws. The transaction is still committed and the
            // exception is only written to the console.
            int effectCount = -1;
            Open(connection);
            using (var transaction = connection.BeginTransaction())
            {
                using (var databaseCommand = connection.CreateCommand())
                {
                    databaseCommand.CommandText = sql;
                    try
                    {
                        effectCount = databaseCommand.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.ToString());
                    }
                }
                transaction.Commit();
            }
            return effectCount;
        }

        public static DataTable ExecuteQuery(string sql)
        {
            Open(connection);
            using (var transaction = connection.BeginTransaction())
            using (var databaseCommand = connection.CreateCommand())
            {
                databaseCommand.CommandText = sql;
                var reader = databaseCommand.ExecuteReader();
                DataTable dt = new DataTable();
                // With no rows the reader is not loaded, and an empty DataTable with no columns is
                // returned.
                if (reader.HasRows)
                {
                    dt.Load(reader);
                    reader.Close();
                    
                }
                return dt;
            }
            
        }

        public static void DeleteDatabase(string dbName)
        {
            string dbFilePath = System.IO.Path.Combine(DbPath, dbName);
            connection.Close();
            connection = null;
            // Forcing collection and finalisers frees SQLite handles that can still keep the file
            // locked, so File.Delete can succeed.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            try
            {
                System.IO.File.Delete(dbFilePath); 
            }
            finally
            {
                // A fresh connection object is created, also when the delete fails, so later calls
                // work; after a delete they get a newly created empty file.
                connection = CreateDatabaseConnection();
            }
        }
    }
}
