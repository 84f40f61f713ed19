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
            login = this;
        }
    }
}
