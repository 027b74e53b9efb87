using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;
using ZenriRen;

namespace TelreZo.Tests
{
    public class CommandLogTests
    {
        /// <summary>
        /// The command log (grid grdRecAndSend) shows the frames sent (↓) and received (↑) only while
        /// its box is ticked; the clear button empties it.
        /// </summary>
        [Fact]
        public void TickedLogShowsSentAndReceivedFramesAndClearEmptiesIt()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            {
                frm.Call("SetAdminStatus", EnumObj.UserType.User1); // the page shows after a User1 login
                pack.Responder = AdminPack.Answers();
                var grid = frm.Get<DataGridView>("grdRecAndSend");
                frm.OpenPort(pack);
                Assert.True(Ui.WaitFor(() => pack.Sent(0x44).Count > 1));
                Ui.WaitFor(() => false, 1600);
                Assert.Equal(0, grid.Rows.Count);

                frm.Get<CheckBox>("chkIsRecSendShow").Checked = true;
                var rows = grid.Rows.Cast<DataGridViewRow>();
                // A cycle sends 0x42 and then 0x44; the log may first be shown between the two.
                Func<DataGridViewRow, bool> sent44 = r => (r.Cells[3].Value + "").Trim() == "↓" && r.Cells[1].Value + "" == "0x44";
                Assert.True(Ui.WaitFor(() => rows.Any(r => r.Cells[3].Value + "" == "↑") && rows.Any(sent44), 15000));
                var sent = rows.First(sent44);
                Assert.Equal(Encoding.ASCII.GetString(pack.Sent(0x44)[0]).Trim(), (sent.Cells[7].Value + "").Trim());

                frm.Call("btnCmdListClear_Click", frm.Get<Button>("btnCmdListClear"), EventArgs.Empty);
                Assert.Equal(0, grid.Rows.Count);
            }
        }

        /// <summary>Double-clicking the version label copies it to the clipboard and says so.</summary>
        [Fact]
        public void DoubleClickOnTheVersionCopiesIt()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            {
                pack.Responder = AdminPack.Answers();
                frm.OpenPort(pack);
                var lblVersion = frm.Get<Label>("lblVersion");
                Assert.True(Ui.WaitFor(() => lblVersion.Text == "P16S100A"));
                Clipboard.SetText("before");
                frm.Call("lblVersion_DoubleClick", lblVersion, EventArgs.Empty);
                Assert.Equal("P16S100A", Clipboard.GetText());
                Assert.EndsWith("P16S100A 复制成功", frm.Get<Label>("lblMsgContent").Text);
            }
        }
    }
}
