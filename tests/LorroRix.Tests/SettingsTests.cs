using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;
using ZenriRen;

// All classes share Upper.db, and Mono crashed (SIGSEGV in class loading) with test classes run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorroRix.Tests
{
    /// <summary>The settings database Config/UpperDB/Upper.db as shipped with the program.</summary>
    public class SettingsTests
    {
        static void Exec(string sql, params SQLiteParameter[] ps)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "UpperDB", "Upper.db");
            using (var c = new SQLiteConnection("Data Source=" + path + ";Version=3;"))
            {
                c.Open();
                using (var cmd = new SQLiteCommand(sql, c))
                {
                    cmd.Parameters.AddRange(ps);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void SettingRowAndLanguageAreReadAndUpdated()
        {
            var dal = new UpperDal();
            var us = dal.GetUpdateSetting();
            Assert.Equal(0, us.NeedHandShake);
            string language = us.DefaultLanguage;
            try
            {
                us.StoreInfoMaxCount = 321;
                us.MainFormName = "Pack's monitor";
                Assert.True(dal.CommSetting(us));
                Assert.True(dal.LanguageSetting("English"));

                var back = dal.GetUpdateSetting();
                Assert.Equal(321, back.StoreInfoMaxCount);
                Assert.Equal("Pack's monitor", back.MainFormName);
                Assert.Equal("English", back.DefaultLanguage);
            }
            finally
            {
                var first = new UpperDal().GetUpdateSetting();
                first.StoreInfoMaxCount = 1000;
                first.MainFormName = "BMS Monitor";
                new UpperDal().CommSetting(first);
                new UpperDal().LanguageSetting(language);
            }
        }

        [Fact]
        public void PasswordRowIsReadAndChangedOnlyFromItsOldValue()
        {
            Exec("insert into [Mm](Id,Str,UserType) values(900,@s,'User2'),(901,@s,'User1');", new SQLiteParameter("@s", "test-old"));
            try
            {
                var dal = new MmDal();
                Assert.Contains(dal.GetMmList(), m => m.Id == 900 && m.Str == "test-old" && m.UserType == "User2");

                Assert.False(dal.UpdateMm("test-new", "wrong-old"));
                Assert.True(dal.UpdateMm("test-new", "test-old"));

                var rows = dal.GetMmList();
                Assert.Equal("test-new", rows.Single(m => m.Id == 900).Str);
                Assert.Equal("test-old", rows.Single(m => m.Id == 901).Str);
            }
            finally
            {
                Exec("delete from [Mm] where Id in (900,901);");
            }
        }

        [Fact]
        public void ParameterRangesAreReadByTypeAndByName()
        {
            var dal = new ParamSettingDal();
            var ranges = dal.GetParams(0);
            Assert.Equal(dal.GetParams(null).Count(p => p.ParamType == 0), ranges.Count);
            Assert.Contains(ranges, p => p.ParamName == "cmbxStartCurrent");
            Assert.All(ranges, p => Assert.True(p.Min < p.Max && p.Interval > 0, p.ParamName));

            var cell = dal.GetParamSettingByName("parameterText_1");
            Assert.Equal(2.5, cell.Min);
            Assert.Equal(4.5, cell.Max);
            Assert.Equal(0.01, cell.Interval);
            Assert.Null(dal.GetParamSettingByName("no such parameter").ParamName);
        }
    }
}
