using LorroRix;
using Xunit;

namespace LorroRix.Tests
{
    public class UpperDalTests
    {
        [Fact]
        public void ReadsTheSettingRow()
        {
            var us = new UpperDal().GetUpdateSetting();
            Assert.False(string.IsNullOrEmpty(us.MainFormName), System.AppDomain.CurrentDomain.BaseDirectory);
            Assert.EndsWith("/", System.AppDomain.CurrentDomain.BaseDirectory);
        }
    }
}
