/*
 * Drives the Login form and the main window through their shared singleton instances and their
 * private click handlers. Each test then checks the results against the stored login record, the
 * messages the test expects and the controls held by the main window's content panel. The
 * constructor calls TestHost.Init because xUnit builds a new instance of the class for each test.
 */
using System.Linq;
using System.Windows.Forms;
using SMSClient.manager;
using SMSClient.model;
using SMSClient.view;
using Xunit;

namespace SMSClient.Tests
{
    /// <summary>The start: the Login form's own OK path, and the main window reaching every screen.</summary>
    public class LoginAndMainFormTests
    {
        public LoginAndMainFormTests()
        {
            TestHost.Init();
        }

        [Fact]
        public void Login_form_refuses_a_wrong_password_then_logs_in_remembers_and_opens_the_main_window()
        {
            Login login = Login.getInstance();
            // Clearing LoginRecord first lets the Assert.Null below prove that the wrong password
            // set nothing, rather than finding a record left over from an earlier test.
            MainForm.getInstance().LoginRecord = null;
            TestHost.Get<TextBox>(login, "usernametb").Text = "demo";
            TestHost.Get<TextBox>(login, "passwordtb").Text = "wrong";
            // Index 1 selects the second server. login.whichserver keeps that index, but the saved
            // record is expected to hold WhichServer 2, one above the combo index.
            TestHost.Get<ComboBox>(login, "servercb").SelectedIndex = 1;
            TestHost.Get<CheckBox>(login, "remembercb").Checked = true;
            TestHost.Click(login, "loginbtn_Click");
            Assert.Null(MainForm.getInstance().LoginRecord);
            Assert.Equal(new[] { "登录失败，请检查账号、密码和网络！" }, TestHost.Messages);

            TestHost.Get<TextBox>(login, "passwordtb").Text = "demo123";
            TestHost.Click(login, "loginbtn_Click");
            Assert.Empty(TestHost.Messages);
            Assert.Equal("demo", MainForm.getInstance().LoginRecord.Username);
            Assert.True(MainForm.getInstance().Visible);
            Assert.Equal(1, login.whichserver);
            LoginRecord saved = LoginRecordManager.findLoginRecordEntity();
            Assert.Equal(new object[] { "demo", "demo123", true, 2 }, new object[] { saved.Username, saved.Password, saved.Remember, saved.WhichServer });
            // The main window is a singleton, so hiding it keeps it from staying visible for the
            // later tests that reuse it.
            MainForm.getInstance().Hide();
        }

        [Fact]
        public void Main_window_hosts_each_screen_and_opens_balance_account_info_and_mms_lists()
        {
            TestHost.LoginAs(1);
            MainForm main = MainForm.getInstance();
            Panel content = TestHost.Get<Panel>(main, "contentpanel");
            main.showSendMms();
            // Single() also checks that each screen switch replaces the panel's previous control
            // instead of adding another one beside it.
            Assert.Same(SendMms.getInstance(), content.Controls.Cast<Control>().Single());
            TestHost.Click(main, "smsmi_Click");
            Assert.Same(SendMessage.getInstance(), content.Controls.Cast<Control>().Single());
            main.showWapAdmin();
            Assert.IsType<WapAdmin>(content.Controls.Cast<Control>().Single());

            // Blanking the label first lets the assertion after the click prove that the balance
            // menu item filled it again.
            TestHost.Get<Label>(AboutBalance.getInstance(), "balancelb").Text = "";
            TestHost.Click(main, "balancemi_Click");
            Assert.Equal(new[] { "关于账户信息余额" }, TestHost.Messages);
            Assert.Equal(TestHost.Balance().ToString(), TestHost.Get<Label>(AboutBalance.getInstance(), "balancelb").Text);
            TestHost.Click(main, "accountinfomi_Click");
            Assert.Equal(new[] { "账户通道信息" }, TestHost.Messages);

            // mmslist_Click works out which list to open from its sender. Passing the drafts item
            // is expected to open a list whose _state is 3, the drafts state the MMS tests use.
            TestHost.Click(main, "mmslist_Click", TestHost.Get<ToolStripMenuItem>(main, "draftmmsmi"));
            MmsDataInfoRecord drafts = Application.OpenForms.OfType<MmsDataInfoRecord>().Single();
            Assert.Equal(3, TestHost.Get<int>(drafts, "_state"));
            drafts.Close();
        }
    }
}
