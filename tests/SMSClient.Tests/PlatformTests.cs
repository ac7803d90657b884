/*
 * Calls SMSUtil's platform methods directly, on server 0 (login, getBalance, sendMessage) and on
 * server 1 (the J variants and sendMms). The tests check the return codes, the labels these calls
 * fill on the AboutBalance and AccountInfo singletons, the local tables they write, and the
 * platform's data files and sent log. TestHost.LoginAs picks the server and the account. Calls
 * that show a message box are wrapped in TestHost.Run. A test that changes the shared demo
 * account's password sets it back before it ends.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SMSClient.manager;
using SMSClient.model;
using SMSClient.util;
using SMSClient.view;
using Xunit;

namespace SMSClient.Tests
{
    /// <summary>The platform calls through SMSUtil, against the platform stand-in on loopback.</summary>
    public class PlatformTests
    {
        public PlatformTests()
        {
            TestHost.Init();
        }

        private static string label(Form form, string name)
        {
            return TestHost.Get<Label>(form, name).Text;
        }

        [Fact]
        public void Login_on_server_0_fills_balance_and_channels_and_refuses_bad_accounts()
        {
            // Each refusal has its own code: -2 for demo with a wrong password, -1 for nobody and
            // -3 for locked.
            Assert.Equal(-2, SMSUtil.login(new LoginRecord { Username = "demo", Password = "wrong" }));
            Assert.Equal(-1, SMSUtil.login(new LoginRecord { Username = "nobody", Password = "demo123" }));
            Assert.Equal(-3, SMSUtil.login(new LoginRecord { Username = "locked", Password = "locked123" }));
            TestHost.LoginAs(0);
            // A successful login already fills these labels, so no separate balance query is
            // needed before they are checked.
            Assert.Equal(TestHost.Balance().ToString(), label(AboutBalance.getInstance(), "balancelb"));
            Assert.Equal("demo", label(AboutBalance.getInstance(), "accountlb"));
            Assert.Equal("联通通道", label(AccountInfo.getInstance(), "lttdlb"));
            Assert.Equal("70字/条", label(AccountInfo.getInstance(), "dxMsgLenlb"));
            Assert.Equal("67字/条", label(AccountInfo.getInstance(), "ydJifeiLenlb"));
            // Login also sets the static CompanyID to the account's company, the same value that
            // TestHost.CompanyId holds.
            Assert.Equal(TestHost.CompanyId, SMSUtil.CompanyID);
        }

        [Fact]
        public void LoginJ_fills_sms_and_mms_balance_and_refuses_a_wrong_password()
        {
            // Unlike login's fixed codes, a failed loginJ is only required to return a nonzero
            // code.
            Assert.NotEqual(0, SMSUtil.loginJ(new LoginRecord { Username = "demo", Password = "wrong" }));
            TestHost.LoginAs(1);
            Assert.Equal(TestHost.Balance().ToString(), label(AboutBalance.getInstance(), "balancelb"));
            Assert.NotEqual("0", label(AboutBalance.getInstance(), "mmsbalancelb"));
            Assert.Equal("电信通道", label(AccountInfo.getInstance(), "dxtdlb"));
            // MsgLen[1] holds 70, the same per-message length that server 0 shows as 70字/条.
            Assert.Equal(70, SMSUtil.MsgLen[1]);
        }

        [Fact]
        public void Balance_is_queried_on_both_servers_and_a_stale_password_is_reported()
        {
            TestHost.LoginAs(0);
            Assert.Equal(TestHost.Balance(), SMSUtil.getBalance());
            Assert.Equal(TestHost.Balance(), SMSUtil.getJBalance());
            // Replacing the password after login makes the balance query fail. Run wraps the call
            // because this path shows a message box, and the failure comes back as -911.
            MainForm.getInstance().LoginRecord = new LoginRecord { Username = "demo", Password = "stale" };
            int balance = 0;
            TestHost.Run(() => balance = SMSUtil.getBalance());
            Assert.Equal(-911, balance);
            Assert.Equal(new[] { "您的登录密码有误，请从新登录一次" }, TestHost.Messages);
        }

        [Fact]
        public void Changed_password_is_the_one_the_next_login_needs()
        {
            TestHost.LoginAs(0);
            // The change is checked by its effect: the old password now gets -2, and the J login
            // with the new one succeeds.
            Assert.Equal(0, SMSUtil.changePassword("new456"));
            Assert.Equal(-2, SMSUtil.login(new LoginRecord { Username = "demo", Password = "demo123" }));
            TestHost.LoginAs(1, "demo", "new456");
            // Setting demo123 back, and confirming it with LoginAs(0), keeps the default password
            // working for the other tests that log in as demo.
            Assert.Equal(0, SMSUtil.changeJPassword("demo123"));
            TestHost.LoginAs(0);
        }

        [Fact]
        public void Block_words_are_fetched_and_stored_locally()
        {
            TestHost.LoginAs(0);
            // The return value 2 is the number of words fetched. They are stored under the
            // company's t_id in the order asserted below.
            Assert.Equal(2, SMSUtil.updateBlockWords(MainForm.getInstance().LoginRecord));
            DataTable words = DbHelperSQL.Query("select blockWord from blockwords where t_id=" + TestHost.CompanyId, "b").Tables[0];
            Assert.Equal(new object[] { "发票", "赌博" }, words.Rows.Cast<DataRow>().Select(r => r[0]).ToArray());
        }

        [Fact]
        public void Received_sms_are_fetched_once_and_stored_on_both_servers()
        {
            string inbox = Path.Combine(TestHost.PlatformData, "inbox.txt");
            // Each inbox line is tab-separated into user, phone, time and text.
            File.AppendAllText(inbox, "demo\t13811112222\t2026-05-01 08:00:00\t周末聚会\ndemo\t13811113333\t2026-05-01 09:00:00\t好的\n");
            TestHost.LoginAs(0);
            int first = SMSUtil.getReceivedsms();
            // The check is >= 2 because the inbox file may already hold older lines for demo. The
            // second call returns 0, so each message is fetched only once.
            Assert.True(first >= 2);
            Assert.Equal(0, SMSUtil.getReceivedsms());
            Receivedsms party = ReceivedsmsManager.findReceivedsmsEntities("周末聚会", DateTime.Now, DateTime.Now, 0).Single();
            // ReceivedTime comes from the inbox line's time field, not from the moment of the
            // fetch.
            Assert.Equal(new DateTime(2026, 5, 1, 8, 0, 0), party.ReceivedTime);

            File.AppendAllText(inbox, "demo\t13811114444\t2026-05-02 10:00:00\t收到J\n");
            TestHost.LoginAs(1);
            // The J fetch finds only the one line added after the server 0 fetch.
            Assert.Equal(1, SMSUtil.getJReceivedsms());
            Assert.Equal(0, SMSUtil.getJReceivedsms());
            Assert.Equal("13811114444", ReceivedsmsManager.findReceivedsmsEntities("收到J", DateTime.Now, DateTime.Now, 0).Single().Phone);
        }

        [Fact]
        public void Contacts_not_yet_uploaded_go_to_the_address_book_once()
        {
            // The contact is saved locally and not yet uploaded. After addContact it appears in
            // the platform's address book, and the local query returns no contacts.
            ContactManager.save(new Contact { Name = "上传者", Mobile = "13566667777", Sex = "男", Birthday = DateTime.Today, Contactgroup = 81 }, "");
            TestHost.LoginAs(0);
            Assert.Equal(1, SMSUtil.GetAddressBook);
            SMSUtil.addContact();
            Assert.Contains(File.ReadAllLines(Path.Combine(TestHost.PlatformData, "addressbook.txt")), l => l.Contains("上传者\t13566667777"));
            Assert.Empty(ContactManager.findContactEntities());
        }

        [Fact]
        public void Sms_send_charges_by_billing_length_and_refuses_short_balance_and_block_words()
        {
            TestHost.LoginAs(0);
            int before = TestHost.Balance();
            // At the 67-character billing length, 100 characters bill as two messages per number.
            // With two numbers, the balance falls by 4.
            string content = new string('好', 100);
            Assert.Equal(0, SMSUtil.sendMessage(content, DateTime.Now, "13800000011,13800000012", "task-0"));
            Assert.Equal(before - 4, TestHost.Balance());
            Assert.Equal((before - 4).ToString(), label(AboutBalance.getInstance(), "balancelb"));
            // Content containing a blocked word is refused with a nonzero code.
            Assert.NotEqual(0, SMSUtil.sendMessage("开发票找我", DateTime.Now, "13800000011", "task-1"));

            TestHost.LoginAs(1);
            int result = 0;
            // Sending to 600 numbers at two messages each is refused with -4, and the unchanged
            // balance below shows that nothing was charged.
            TestHost.Run(() => result = SMSUtil.sendJMessage(content, DateTime.Now, string.Join(",", Enumerable.Repeat("13800000011", 600)), "task-2", false));
            Assert.Equal(-4, result);
            Assert.Equal(before - 4, TestHost.Balance());
            TestHost.Run(() => result = SMSUtil.sendJMessage("网上赌博", DateTime.Now, "13800000011", "task-3", false));
            // On server 1 a blocked word gives -5, and the message box names the word.
            Assert.Equal(-5, result);
            Assert.Contains("赌博", TestHost.Messages.Single());
            // The last argument true makes this a timed send. The log line carries the time as
            // yyyyMMddHHmmss, and the one short message costs 1.
            Assert.Equal(0, SMSUtil.sendJMessage("短", new DateTime(2027, 1, 1, 8, 0, 0), "13800000013", "task-4", true));
            Assert.Contains(TestHost.SentLog(), l => l.Contains("task-4\t20270101080000\t1\t1\t13800000013"));
            Assert.Equal(before - 5, TestHost.Balance());
        }

        [Fact]
        public void Mms_send_charges_the_mms_balance_and_refuses_more_numbers_than_it_holds()
        {
            TestHost.LoginAs(1);
            // sendMms draws on the MMS balance. A send to 500 numbers is refused with -4 and
            // leaves no log line for mms-1.
            Assert.Equal(0, SMSUtil.sendMms("彩信", new byte[] { 1, 2 }, DateTime.Now, "13800000021,13800000022", "mms-0", false));
            int result = 0;
            TestHost.Run(() => result = SMSUtil.sendMms("彩信", new byte[] { 1 }, DateTime.Now, string.Join(",", Enumerable.Repeat("13800000021", 500)), "mms-1", false));
            Assert.Equal(-4, result);
            Assert.Contains(TestHost.SentLog(), l => l.Contains("\tMMSService\tdemo\tmms-0\t"));
            Assert.DoesNotContain(TestHost.SentLog(), l => l.Contains("\tmms-1\t"));
        }
    }
}
