/*
 * Entry point that runs the main form on an STA thread and shows any exception escaping the
 * message loop in a message box.
 */
using System;
using System.Windows.Forms;

namespace TelreZo {

    static class Program {
        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);


            try {
                Application.Run(new FrmMain());
            } catch (Exception e) {
                MessageBox.Show(@"Error:" + "\r\n" + e.Message + "\r\n" + e.StackTrace, @"Message");
            }
        }
    }
}
