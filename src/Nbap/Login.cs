/*
 * Sign-in window. Its buttons send the typed ID and password to the server through SSL_Connect as
 * tagged, space-separated messages, and registration also sends the code.
 */
using System;
using System.Windows.Forms;

namespace N_Blog_Posting__문정일님_
{
    public partial class Login : Form
    {
        // The open login window, through which SSL_Connect.Msgbox shows replies.
        public static Login login;

        public Login()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the window is published only once its controls
            // are built.
            login = this;
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            UserInfo.username = txtID.Text;
            UserInfo.password = txtPW.Text;
            SSL_Connect.SendMessage("[LOGIN]" + UserInfo.username + " " + UserInfo.password);
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            SSL_Connect.SendMessage("[REGISTER]" + txtID.Text + " " + txtPW.Text + " " + txtCode.Text);
        }
    }
}
