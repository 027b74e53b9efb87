using System;
using System.Linq;
using System.Windows.Forms;
using LorroRix;
using Xunit;
using ZenriRen;

namespace TelreZo.Tests
{
    public class UpperSettingTests
    {
        /// <summary>
        /// btnUpperSettingSave stores the setting page in Upper.db (UpperDal.CommSetting) and reloads it:
        /// the frame version, the handshake flag and the record count follow. The language is the
        /// setting's DefaultLanguage (UpperDal.LanguageSetting), loaded by the same reload.
        /// </summary>
        [Fact]
        public void SaveStoresTheSettingsAndTheReloadAppliesThemAndTheLanguage()
        {
            var dal = new UpperDal();
            var first = dal.GetUpdateSetting();
            using (var frm = Ui.Start())
            {
                try
                {
                    frm.Call("SetAdminStatus", EnumObj.UserType.User1); // the page shows after a User1 login
                    var tabs = frm.Get<TabControl>("tabControl1");
                    Assert.Contains(tabs.TabPages.Cast<TabPage>(), p => p.Name == "tbpgHelp");
                    frm.Get<TextBox>("txtUpperName").Text = "Test monitor";
                    frm.Get<TextBox>("txtProtocolVer").Text = "26";
                    frm.Get<TextBox>("txtStoreMaxInput").Text = "500";
                    frm.Get<CheckBox>("chkHandShake").Checked = false;
                    frm.Get<CheckBox>("chkShowPackSN").Checked = true;
                    Assert.True(dal.LanguageSetting("English"));
                    frm.Call("btnUpperSettingSave_Click", frm.Get<Button>("btnUpperSettingSave"), EventArgs.Empty);

                    var saved = dal.GetUpdateSetting();
                    Assert.Equal("Test monitor", saved.MainFormName);
                    Assert.Equal("26", saved.ProtocolVer);
                    Assert.Equal(500, saved.StoreInfoMaxCount);
                    Assert.Equal(1, saved.NeedHandShake);
                    Assert.Equal(1, saved.HasPackSn);
                    Assert.Equal(first.HasBmsSn, saved.HasBmsSn);
                    Assert.Equal("26", CommonMethod.ver);
                    Assert.False(CommonMethod.IsNeedSK);
                    Assert.Equal("500", frm.Get<TextBox>("txtStoreEnd").Text);
                    Assert.Equal(LanguagePack.GetLanguageText(59), frm.Get<Label>("lblMsgContent").Text);
                    Assert.Equal("English", LanguagePack.LanguageName);
                    Assert.DoesNotContain(tabs.TabPages.Cast<TabPage>(), p => p.Name == "tbpgHelp");
                }
                finally
                {
                    Assert.True(Ui.WaitFor(() => dal.CommSetting(first) && dal.LanguageSetting(first.DefaultLanguage), 30000));
                    frm.Call("LoadUpperSetting");
                }
            }
        }

        /// <summary>
        /// A click on the flag (picLanguage) offers the sheet's languages; choosing English saves it as
        /// DefaultLanguage and the reload (LoadUpperSetting) shows the English column's texts; choosing 中文(简体)
        /// again shows the Chinese ones, the help tab's 说明 included.
        /// </summary>
        [Fact]
        public void ChoosingEnglishAtTheFlagSavesItAndShowsTheEnglishTexts()
        {
            var dal = new UpperDal();
            using (var frm = Ui.Start())
            {
                try
                {
                    frm.Get<PictureBox>("picLanguage").Call("OnClick", EventArgs.Empty);
                    var menu = frm.Field<ContextMenuStrip>("ctxtMspLanguage");
                    menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "English").PerformClick();

                    Assert.Equal("English", dal.GetUpdateSetting().DefaultLanguage);
                    Assert.Equal("Home", frm.Get<TabPage>("tab_RealTimeData").Text);
                    Assert.Equal("Off", frm.Get<Label>("lblBalance1").Text);

                    frm.Get<PictureBox>("picLanguage").Call("OnClick", EventArgs.Empty);
                    menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "中文(简体)").PerformClick();

                    Assert.Equal("说明", frm.Field<TabPage>("tbpgHelp").Text);
                    Assert.Equal("首页", frm.Get<TabPage>("tab_RealTimeData").Text);
                }
                finally
                {
                    Assert.True(Ui.WaitFor(() => dal.LanguageSetting("中文(简体)"), 30000));
                    frm.Call("LoadUpperSetting");
                }
            }
        }
    }
}
