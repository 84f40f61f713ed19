/*
 * Main window with only its designer-set size and title.
 */
using System.Windows.Forms;

namespace N_Blog_Posting__문정일님_
{
    public partial class frmMain : Form
    {
        public frmMain()
        {
            InitializeComponent();
        }
    }
}
