using System;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Windows.Forms;
using LorroRix;
using Xunit;
using static ZenriRen.EnumObj;

namespace TelreZo.Tests
{
    public class SerialNumberTests
    {
        private static readonly string SnDb = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Data", "BMS.db");

        private static string NewCode(string prefix) => prefix + DateTime.Now.Ticks.ToString().Substring(6);

        /// <summary>Runs one statement on the SN records (test set-up and clean-up only).</summary>
        private static void SnSql(string sql, string sn)
        {
            new AllaZo().IsSnExist("", "", SN_Type.BMS); // the program creates BMS.db and its SN table
            using (var con = new SQLiteConnection("Data Source=" + SnDb))
            {
                con.Open();
                var cmd = new SQLiteCommand(sql, con);
                cmd.Parameters.AddWithValue("@sn", sn);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The command's worker is done: it enables the button and focuses the box (each through an
        /// Invoke) before it clears _isManualRequesting, until then a click is ignored, and then it
        /// resumes the monitoring.
        /// </summary>
        private static bool Done(FrmMain frm, Button button) =>
            button.Enabled && !frm.Field<bool>("_isManualRequesting") && !frm.Field<bool>("IsMonitorPause");

        private static FrmMain StartMonitoring(FakePack pack, FrmMain frm)
        {
            pack.Responder = AdminPack.Answers();
            frm.OpenPort(pack);
            Assert.True(Ui.WaitFor(() => frm.Get<Label>("lblVersion").Text == "P16S100A"));
            return frm;
        }

        /// <summary>
        /// BMS SN (button48, 0xC3): the code goes out padded to 20 ASCII bytes; on the pack's RTN 0 the
        /// program records it in BMS.db and clears the box ("Clear input"); with "BMS S/N no repeat"
        /// the same code is then refused without a frame.
        /// </summary>
        [Fact]
        public void BmsSnIsWrittenRecordedAndNotWrittenTwice()
        {
            string code = NewCode("B");
            try
            {
                using (var frm = Ui.Start())
                using (var pack = new FakePack(frm))
                {
                    StartMonitoring(pack, frm);
                    frm.Get<CheckBox>("chkAutoClearInput").Checked = true;
                    frm.Get<CheckBox>("chkIsBmsNotRepeat").Checked = true;
                    var txtBarcode = frm.Get<TextBox>("txtBarcode");
                    var button48 = frm.Get<Button>("button48");
                    txtBarcode.Text = code;
                    frm.Call("button48_Click", button48, EventArgs.Empty);

                    Assert.True(Ui.WaitFor(() => txtBarcode.Text == "" && Done(frm, button48)));
                    var sent = pack.Sent(0xC3);
                    Assert.Single(sent);
                    Assert.Equal(Encoding.ASCII.GetBytes(code.PadRight(20)), FakePack.Info(sent[0]));
                    Assert.Equal(LanguagePack.GetLanguageText(59), frm.Get<Label>("lblMsgContent").Text);
                    Assert.True(new AllaZo().IsSnExist(code, "P16S100A", SN_Type.BMS));
                    Assert.False(new AllaZo().IsSnExist(code, "P16S100A", SN_Type.PACK));

                    txtBarcode.Text = code;
                    frm.Call("button48_Click", button48, EventArgs.Empty);
                    Assert.Equal(LanguagePack.GetLanguageText(669), frm.Get<Label>("lblMsgContent").Text);
                    Ui.WaitFor(() => false, 300);
                    Assert.Single(pack.Sent(0xC3));
                }
            }
            finally
            {
                SnSql("delete from BMS_SN_Record where SN=@sn", code);
            }
        }

        /// <summary>
        /// Pack SN (btnPackSn, 0xC4): padded to the pack SN length the pack reported in its 0xC2 reply,
        /// recorded as a PACK record; with "Pack S/N no repeat" the same SN is refused.
        /// </summary>
        [Fact]
        public void PackSnIsWrittenRecordedAndNotWrittenTwice()
        {
            string sn = NewCode("P");
            try
            {
                using (var frm = Ui.Start())
                using (var pack = new FakePack(frm))
                {
                    StartMonitoring(pack, frm);
                    frm.Get<CheckBox>("chkPackSnNoRepeat").Checked = true;
                    var txtPksn = frm.Get<TextBox>("txtPksn");
                    var btnPackSn = frm.Get<Button>("btnPackSn");
                    txtPksn.Text = sn;
                    frm.Call("btnPackSn_Click", btnPackSn, EventArgs.Empty);

                    Assert.True(Ui.WaitFor(() => pack.Sent(0xC4).Count == 1 && Done(frm, btnPackSn)));
                    Assert.Equal(Encoding.ASCII.GetBytes(sn.PadRight(20)), FakePack.Info(pack.Sent(0xC4)[0]));
                    Assert.Equal(sn, txtPksn.Text); // "Clear input" is off
                    Assert.True(new AllaZo().IsSnExist(sn, "P16S100A", SN_Type.PACK));

                    frm.Call("btnPackSn_Click", btnPackSn, EventArgs.Empty);
                    Assert.Equal(LanguagePack.GetLanguageText(669), frm.Get<Label>("lblMsgContent").Text);
                    Ui.WaitFor(() => false, 300);
                    Assert.Single(pack.Sent(0xC4));
                }
            }
            finally
            {
                SnSql("delete from BMS_SN_Record where SN=@sn", sn);
            }
        }

        /// <summary>
        /// The SN rules: an empty code and a code before monitoring starts are refused; typed text is
        /// cut to 20 characters (BMS) and to the pack's SN length (pack); with "no repeat" off a used
        /// code is written again.
        /// </summary>
        [Fact]
        public void SnRulesRefuseEmptyTooLongAndUnmonitoredAndAllowRepeatsWhenAllowed()
        {
            string code = NewCode("R");
            try
            {
                using (var frm = Ui.Start())
                using (var pack = new FakePack(frm))
                {
                    var msg = frm.Get<Label>("lblMsgContent");
                    var txtBarcode = frm.Get<TextBox>("txtBarcode");
                    var button48 = frm.Get<Button>("button48");
                    txtBarcode.Text = code;
                    frm.Call("button48_Click", button48, EventArgs.Empty);
                    Assert.Equal(LanguagePack.GetLanguageText(670), msg.Text);

                    pack.Responder = AdminPack.Answers(packSnLength: 8);
                    frm.OpenPort(pack);
                    Assert.True(Ui.WaitFor(() => frm.Get<Label>("lblPkLength").Text == "(8)"));

                    txtBarcode.Text = "";
                    frm.Call("button48_Click", button48, EventArgs.Empty);
                    Assert.Equal(LanguagePack.GetLanguageText(504), msg.Text);

                    txtBarcode.Text = code + "0123456789ABCDEF";
                    Assert.Equal((code + "0123456789ABCDEF").Substring(0, 20), txtBarcode.Text);
                    Assert.Equal(LanguagePack.GetLanguageText(505), msg.Text);

                    var txtPksn = frm.Get<TextBox>("txtPksn");
                    txtPksn.Text = "PK345678XYZ";
                    Assert.Equal("PK345678", txtPksn.Text);

                    txtBarcode.Text = code;
                    for (int i = 1; i <= 2; i++)
                    {
                        frm.Call("button48_Click", button48, EventArgs.Empty);
                        Assert.True(Ui.WaitFor(() => pack.Sent(0xC3).Count == i && Done(frm, button48)));
                    }
                    Assert.Empty(pack.Sent(0xC4));
                }
            }
            finally
            {
                SnSql("delete from BMS_SN_Record where SN=@sn", code);
            }
        }
    }
}
