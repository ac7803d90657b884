/*
 * Keeps one shared balance window: the private constructor and static field make getInstance
 * always return the same form, whose three value labels the setters overwrite.
 */
using System.Windows.Forms;
namespace SMSClient.view
{
    public partial class AboutBalance : Form
    {
        private AboutBalance()
        {
             InitializeComponent();
        }

        /// <summary>
        /// Created during type initialization, before the first getInstance call returns.
        /// </summary>
        private static readonly AboutBalance instance = new AboutBalance();
        
        public static AboutBalance getInstance()
        {
            return instance;
        }
        public void setBalance(string balance)
        {
            balancelb.Text = balance;
        }
        public void setMmsBalance(int _mmsbalance)
        {
            mmsbalancelb.Text = _mmsbalance.ToString();
        }
        public void SetLoginUserName(string username)
        {
            accountlb.Text = username;
        }
    }
}
