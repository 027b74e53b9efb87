/*
 * Runs SQLiteHelper against the records database inside a fresh temporary folder that the static
 * constructor makes the working directory, so every test in the class shares one database file.
 * One test creates, fills, lists, reads and drops a table by hand. Another lets TaskManager create
 * and fill a table while the thread culture writes decimals with a comma. The others check that
 * deleting the database leaves an empty one and that a failing statement yields -1 instead of an
 * exception.
 */
using RalvaTix.Common;
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace RalvaTix.Tests
{
    /// <summary>
    /// The records database (Database/BMS.db under the working folder) as TaskManager fills it
    /// and ExportRecordsViewModel lists, reads, drops and deletes it.
    /// </summary>
    public class SQLiteHelperTests
    {
        /// <summary>
        /// Each table name comes back in a column aliased _id, which is why the tests read names
        /// with Field&lt;string&gt;("_id").
        /// </summary>
        private const string ListTables = @"SELECT name _id FROM sqlite_master WHERE type ='table'";

        static SQLiteHelperTests()
        {
            // The "N" format gives 32 hex digits without hyphens, so each run starts in a new
            // folder with no earlier database.
            string dir = Path.Combine(Path.GetTempPath(), "RalvaTixDb" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
        }

        [Fact]
        public void RecordsAreWrittenListedReadAndDropped()
        {
            // The test expects ExecuteNonQuery to return the affected row count: 0 for CREATE
            // TABLE and 1 for the single-row insert.
            Assert.Equal(0, SQLiteHelper.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS 'data20240102030405' (`date_time` VARCHAR(80) NOT NULL, `current` REAL NOT NULL, `bms_1` REAL NOT NULL, `Tem_1` REAL NOT NULL);"));
            Assert.Equal(1, SQLiteHelper.ExecuteNonQuery("insert into data20240102030405 values('2024/1/2 3:04:05', -1.5, 3.3, 25);"));

            var tables = SQLiteHelper.ExecuteQuery(ListTables).AsEnumerable().Select(d => d.Field<string>("_id")).ToList();
            Assert.Contains("data20240102030405", tables);
            DataTable records = SQLiteHelper.ExecuteQuery(@"SELECT * FROM ""data20240102030405""");
            Assert.Equal(1, records.Rows.Count);
            Assert.Equal("bms_1", records.Columns[2].ColumnName);
            // Column 1 is `current`, so this checks that the negative value read back unchanged.
            Assert.Equal("-1.5", records.Rows[0][1].ToString());

            SQLiteHelper.ExecuteNonQuery(@"Drop Table ""data20240102030405""");
            Assert.DoesNotContain("data20240102030405", SQLiteHelper.ExecuteQuery(ListTables).AsEnumerable().Select(d => d.Field<string>("_id")));
        }

        [Fact]
        public void TaskManagerStoresARecordUnderACommaCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes -1.5 as "-1,5", so the reads below prove the stored values still come
            // back as the doubles -1.5 and 25.5.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var taskManager = new Model.TaskManager(null, null) { tableName = "20240103040506" };
                taskManager.CreateTable(1, 1);
                var data = new Model.SinglePackData { DataTime = "2024/1/3 4:05:06", Current = -1.5, TotalVoltage = 52.8, SOC = 80, PackNo = 1, SingleMaxVoltage = 3.3, SingleMinVoltage = 3.29 };
                data.SingleBMSVoltages.Add(3.3);
                data.Temperatures.Add(25.5);

                taskManager.InsertData(data);

                // TaskManager's table is named "data" plus tableName, as this query shows.
                DataTable records = SQLiteHelper.ExecuteQuery(@"SELECT * FROM ""data20240103040506""");
                Assert.Equal(1, records.Rows.Count);
                Assert.Equal(-1.5, (double)records.Rows[0]["current"]);
                Assert.Equal(25.5, (double)records.Rows[0]["Tem_1"]);
            }
            finally
            {
                // The culture is restored and the table dropped even when an assertion fails, so
                // the other tests sharing the database do not see it.
                Thread.CurrentThread.CurrentCulture = culture;
                SQLiteHelper.ExecuteNonQuery(@"Drop Table ""data20240103040506""");
            }
        }

        [Fact]
        public void DeletingTheDatabaseLeavesAnEmptyOne()
        {
            SQLiteHelper.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS 'data20240101000000' (`soc` REAL NOT NULL);");

            SQLiteHelper.DeleteDatabase("BMS.db");

            Assert.Equal(0, SQLiteHelper.ExecuteQuery(ListTables).Rows.Count);
            // After deletion, an empty BMS.db is expected to exist again under Database.
            Assert.True(File.Exists(Path.Combine("Database", "BMS.db")));
        }

        [Fact]
        public void AFailedStatementReturnsMinusOne()
        {
            // A statement that fails, such as an insert into a missing table, returns -1 and does
            // not throw.
            Assert.Equal(-1, SQLiteHelper.ExecuteNonQuery("insert into no_such_table values(1);"));
            // An empty result is an empty table, not null.
            Assert.Equal(0, SQLiteHelper.ExecuteQuery("SELECT name FROM sqlite_master WHERE name = 'none'").Rows.Count);
        }
    }
}
