using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Xunit;
using static ZenriRen.EnumObj;

namespace LorroRix.Tests
{
    /// <summary>The live-data database Config/Data/BMS.db as the form's storage and history jobs use it.</summary>
    public class LiveDataTests
    {
        static List<Dictionary<double, string>> Rows(params string[] volts)
        {
            var rows = new List<Dictionary<double, string>>();
            foreach (var v in volts)
                rows.Add(new Dictionary<double, string> { { 601, v }, { 602.1, "O'K" } });
            return rows;
        }

        [Fact]
        public void SavedRowsAreReadBackListedAndDeleted()
        {
            string name = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "(7)";
            Assert.Equal(2, new AllaZo(name).SaveData(Rows("3.301", "3.302")));
            Assert.True(new AllaZo(name).HasData());

            bool isTheEnd = false;
            var dt = new AllaZo(name).GetDatas(0, ref isTheEnd);
            Assert.True(isTheEnd);
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal("Column601", dt.Columns[0].ColumnName);
            Assert.Equal("Column602_1", dt.Columns[1].ColumnName);
            Assert.Equal("3.302", dt.Rows[1]["Column601"]);
            Assert.Equal("O’K", dt.Rows[0]["Column602_1"]);

            Assert.Contains(name, new AllaZo(null).GetTableNameList());
            Assert.True(new AllaZo(null).DeleteTableName(new List<string> { name }));
            Assert.DoesNotContain(name, new AllaZo(null).GetTableNameList());
        }

        [Fact]
        public void TableListDropsTablesOlderThanSixtyDaysAndSkipsOtherNames()
        {
            string old = DateTime.Now.AddDays(-61).ToString("yyyy-MM-dd HH:mm:ss");
            new AllaZo(old).SaveData(Rows("1"));
            new AllaZo("not a date").SaveData(Rows("1"));

            var names = new AllaZo(null).GetTableNameList();

            Assert.DoesNotContain(old, names);
            Assert.DoesNotContain("not a date", names);
            Assert.False(new AllaZo(old).HasData());
            Assert.True(new AllaZo("not a date").HasData());
            new AllaZo(null).DeleteTableName(new List<string> { "not a date" });
        }

        [Fact]
        public void UnknownOrEmptyTablesGiveNoData()
        {
            bool isTheEnd = false;
            Assert.Null(new AllaZo("no such table").GetDatas(0, ref isTheEnd));
            Assert.False(new AllaZo("no such table").HasData());
            Assert.Equal(0, new AllaZo("no such table").SaveData(new List<Dictionary<double, string>>()));
            Assert.False(new AllaZo(null).DeleteTableName(new List<string>()));
        }

        [Fact]
        public void SerialNumberRecordsAreKeptPerType()
        {
            string sn = "SN-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Assert.False(new AllaZo(null).IsSnExist(sn, "V1", SN_Type.BMS));
            Assert.True(new AllaZo(null).AddSn(sn + " ", "V1", SN_Type.BMS));

            Assert.True(new AllaZo(null).IsSnExist(sn, "V1", SN_Type.BMS));
            Assert.False(new AllaZo(null).IsSnExist(sn, "V1", SN_Type.PACK));
            Assert.False(new AllaZo(null).IsSnExist(sn, "V2", SN_Type.BMS));
        }
    }
}
