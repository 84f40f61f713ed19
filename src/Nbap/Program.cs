/*
 * Entry point. It connects to the licence server through SSL_Connect.RunClient before showing the
 * login window on this STA thread.
 */
using System;
using System.Windows.Forms;

namespace N_Blog_Posting__문정일님_
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            SSL_Connect.RunClient();
            Application.Run(new Login());
        }
    }
}
