using System;
using System.Data.SQLite;
using System.IO;
using Xunit;
using static ZenriRen.EnumObj;

namespace LorroRix.Tests
{
    /// <summary>The SN records in Config/Data/BMS.db that the form's SN writes check and add.</summary>
    public class SnRecordTests
    {
        /// <summary>The repeat check first drops records older than 29 days, so an old code may be used again.</summary>
        [Fact]
        public void RecordsOlderThan29DaysNoLongerCount()
        {
            string sn = "OLD-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Assert.True(new AllaZo(null).AddSn(sn, "V1", SN_Type.BMS));
            Assert.True(new AllaZo(null).IsSnExist(sn, "V1", SN_Type.BMS));

            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Data", "BMS.db");
            using (var c = new SQLiteConnection("Data Source=" + path))
            {
                c.Open();
                var cmd = new SQLiteCommand("update BMS_SN_Record set Time=@t where SN=@sn", c);
                cmd.Parameters.AddWithValue("@t", DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss"));
                cmd.Parameters.AddWithValue("@sn", sn);
                Assert.Equal(1, cmd.ExecuteNonQuery());
            }
            Assert.False(new AllaZo(null).IsSnExist(sn, "V1", SN_Type.BMS));
        }
    }
}
