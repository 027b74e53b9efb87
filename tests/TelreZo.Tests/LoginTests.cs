using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LorroRix;
using Xunit;
using ZenriRen;

namespace TelreZo.Tests
{
    public class LoginTests
    {
        /// <summary>
        /// Changes the password through btn_ModifyPwd's dialog: fills the old and new boxes and presses
        /// its OK button while the dialog is shown. Returns the dialog's message when it stays open.
        /// </summary>
        private static string ChangePassword(FrmMain frm, string oldPwd, string newPwd, string confirm)
        {
            string message = null;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dlg = Application.OpenForms.OfType<UpdatePwdForm>().FirstOrDefault();
                if (dlg == null) return;
                timer.Stop();
                dlg.Field<TextBox>("txtOldPwd").Text = oldPwd;
                dlg.Field<TextBox>("txtNewPwd").Text = newPwd;
                dlg.Field<TextBox>("txtNewPwd2").Text = confirm;
                ((Button)dlg.AcceptButton).PerformClick();
                if (!dlg.PwdChanged)
                {
                    message = dlg.Field<Label>("lblMsg").Text;
                    dlg.Close();
                }
            };
            timer.Start();
            frm.Call("btn_ModifyPwd_Click", frm.Get<Button>("btn_ModifyPwd"), EventArgs.Empty);
            timer.Dispose();
            return message;
        }

        private static void RestoreEmptyPassword(FrmMain frm, string pwd)
        {
            new MmDal().UpdateMm("", Encryption.Instance.EncryptDES(pwd, frm.Field<string>("_encryptKey")));
            UiMethod.LoadMmList();
        }

        /// <summary>
        /// The first password is set through the change-password dialog from the shipped empty User2
        /// row (old password left empty); typing it in the login box logs in (User2 counts as User3:
        /// SN and parameter buttons enabled, no User1 pages), a wrong text logs out again.
        /// </summary>
        [Fact]
        public void PasswordSetThroughTheDialogLogsIn()
        {
            using (var frm = Ui.Start())
            {
                try
                {
                    var pwdBox = frm.Get<TextBox>("txt_AdminPwd");
                    Assert.Null(ChangePassword(frm, "", "Pass-1234", "pass-1234"));
                    Assert.Equal("", pwdBox.Text);
                    Assert.False(frm.Field<bool>("IsLogin"));

                    pwdBox.Text = "PASS-1234";
                    Assert.True(frm.Field<bool>("IsLogin"));
                    Assert.False(frm.Field<bool>("User1Login"));
                    Assert.Equal(Color.Green, pwdBox.BackColor);
                    Assert.True(frm.Get<Button>("button48").Enabled);
                    Assert.True(frm.Get<Button>("btnParamsWrite").Enabled);
                    Assert.DoesNotContain(frm.Get<TabControl>("tabControl1").TabPages.Cast<TabPage>(), p => p.Name == "tbpgUpperSetting");

                    pwdBox.Text = "PASS-123";
                    Assert.False(frm.Field<bool>("IsLogin"));
                    Assert.Equal(Color.White, pwdBox.BackColor);
                    Assert.False(frm.Get<Button>("button48").Enabled);
                }
                finally
                {
                    RestoreEmptyPassword(frm, "pass-1234");
                }
            }
        }

        /// <summary>
        /// Password rules: an empty login box never logs in (not even against the empty row); the dialog
        /// refuses new passwords that differ and a wrong old password, and once a password is set the
        /// empty old password no longer changes it.
        /// </summary>
        [Fact]
        public void PasswordRulesRefuseEmptyLoginMismatchAndWrongOldPassword()
        {
            using (var frm = Ui.Start())
            {
                try
                {
                    var pwdBox = frm.Get<TextBox>("txt_AdminPwd");
                    pwdBox.Text = "x";
                    pwdBox.Text = "";
                    Assert.False(frm.Field<bool>("IsLogin"));

                    Assert.NotNull(ChangePassword(frm, "", "first", "frist"));
                    Assert.Equal(LanguagePack.GetLanguageText(65), ChangePassword(frm, "wrong", "first", "first"));
                    Assert.Null(ChangePassword(frm, "", "first", "first"));
                    Assert.Equal(LanguagePack.GetLanguageText(65), ChangePassword(frm, "", "second", "second"));
                    Assert.Null(ChangePassword(frm, "first", "second", "second"));

                    pwdBox.Text = "first";
                    Assert.False(frm.Field<bool>("IsLogin"));
                    pwdBox.Text = "second";
                    Assert.True(frm.Field<bool>("IsLogin"));
                }
                finally
                {
                    RestoreEmptyPassword(frm, "first");
                    RestoreEmptyPassword(frm, "second");
                }
            }
        }

        /// <summary>Shows the login group's page and logs in a User1 (SetAdminStatus), which shows btnCreate and btnExcelPwdCreate.</summary>
        private static void ShowUser1LoginGroup(FrmMain frm)
        {
            frm.Get<TabControl>("tabControl1").SelectedTab = frm.Get<TabPage>("tabPage1");
            frm.Call("SetAdminStatus", EnumObj.UserType.User1);
            Assert.True(Ui.WaitFor(() => frm.Get<Button>("btnCreate").Visible && frm.Get<Button>("btnExcelPwdCreate").Visible));
        }

        /// <summary>
        /// btnCreate shows the temporary code in txtCode; typed into the login box it logs in as a temporary
        /// User1. (The login also takes the codes of the three minutes before, so a minute change between the
        /// click and the typing does not matter.)
        /// </summary>
        [Fact]
        public void CreatedTemporaryCodeLogsInAsTemporaryUser1()
        {
            using (var frm = Ui.Start())
            {
                ShowUser1LoginGroup(frm);
                frm.Get<Button>("btnCreate").PerformClick();
                var code = frm.Get<TextBox>("txtCode").Text;
                Assert.Equal(5, code.Length);

                frm.Get<TextBox>("txt_AdminPwd").Text = code;
                Assert.True(frm.Field<bool>("IsTemPwd"));
                Assert.True(frm.Field<bool>("User1Login"));
            }
        }

        /// <summary>btnExcelPwdCreate replaces the text typed into txtExcelPwd with its Excel password (UiMethod.GetExcelPwd).</summary>
        [Fact]
        public void ExcelPasswordButtonShowsThePasswordOfTheTypedText()
        {
            using (var frm = Ui.Start())
            {
                ShowUser1LoginGroup(frm);
                var box = frm.Get<TextBox>("txtExcelPwd");
                box.Text = "battery42";
                frm.Get<Button>("btnExcelPwdCreate").PerformClick();
                Assert.Equal(UiMethod.GetExcelPwd("battery42"), box.Text);
            }
        }
    }
}
