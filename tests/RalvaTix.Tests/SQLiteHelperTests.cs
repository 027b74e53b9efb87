using RalvaTix.Common;
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace RalvaTix.Tests
{
    /// <summary>
    /// The records database (Database/BMS.db under the working folder) as TaskManager fills it
    /// and ExportRecordsViewModel lists, reads, drops and deletes it.
    /// </summary>
    public class SQLiteHelperTests
    {
        private const string ListTables = @"SELECT name _id FROM sqlite_master WHERE type ='table'";

        static SQLiteHelperTests()
        {
            string dir = Path.Combine(Path.GetTempPath(), "RalvaTixDb" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
        }

        [Fact]
        public void RecordsAreWrittenListedReadAndDropped()
        {
            Assert.Equal(0, SQLiteHelper.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS 'data20240102030405' (`date_time` VARCHAR(80) NOT NULL, `current` REAL NOT NULL, `bms_1` REAL NOT NULL, `Tem_1` REAL NOT NULL);"));
            Assert.Equal(1, SQLiteHelper.ExecuteNonQuery("insert into data20240102030405 values('2024/1/2 3:04:05', -1.5, 3.3, 25);"));

            var tables = SQLiteHelper.ExecuteQuery(ListTables).AsEnumerable().Select(d => d.Field<string>("_id")).ToList();
            Assert.Contains("data20240102030405", tables);
            DataTable records = SQLiteHelper.ExecuteQuery(@"SELECT * FROM ""data20240102030405""");
            Assert.Equal(1, records.Rows.Count);
            Assert.Equal("bms_1", records.Columns[2].ColumnName);
            Assert.Equal("-1.5", records.Rows[0][1].ToString());

            SQLiteHelper.ExecuteNonQuery(@"Drop Table ""data20240102030405""");
            Assert.DoesNotContain("data20240102030405", SQLiteHelper.ExecuteQuery(ListTables).AsEnumerable().Select(d => d.Field<string>("_id")));
        }

        [Fact]
        public void DeletingTheDatabaseLeavesAnEmptyOne()
        {
            SQLiteHelper.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS 'data20240101000000' (`soc` REAL NOT NULL);");

            SQLiteHelper.DeleteDatabase("BMS.db");

            Assert.Equal(0, SQLiteHelper.ExecuteQuery(ListTables).Rows.Count);
            Assert.True(File.Exists(Path.Combine("Database", "BMS.db")));
        }

        [Fact]
        public void AFailedStatementReturnsMinusOne()
        {
            Assert.Equal(-1, SQLiteHelper.ExecuteNonQuery("insert into no_such_table values(1);"));
            // An empty result is an empty table, not null.
            Assert.Equal(0, SQLiteHelper.ExecuteQuery("SELECT name FROM sqlite_master WHERE name = 'none'").Rows.Count);
        }
    }
}
