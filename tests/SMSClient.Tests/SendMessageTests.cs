/*
 * Runs the SendMessage singleton's own handlers. Numbers are typed into numbertb and added with
 * addbtn, or rows are filled in directly, and then sendbtn_Click sends. The tests check the SMS
 * record, the success file under sendRecord, the balance and the sent log. The constructor clears
 * the grid and unchecks the title and timing boxes, because the screen instance and its controls
 * outlive each test. The URL dialog and the Excel import also feed this same grid.
 */
using System;
using System.Collections.Generic;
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
    /// <summary>The send SMS screen's own handlers, against the platform stand-in.</summary>
    public class SendMessageTests
    {
        private readonly SendMessage screen = SendMessage.getInstance();
        private readonly DataGridView grid;

        public SendMessageTests()
        {
            TestHost.Init();
            grid = TestHost.Get<DataGridView>(screen, "dataGridView1");
            grid.Rows.Clear();
            TestHost.Get<CheckBox>(screen, "titlecb").Checked = false;
            TestHost.Get<CheckBox>(screen, "timingcb").Checked = false;
        }

        private void type(string numbers, string content)
        {
            TestHost.Get<TextBox>(screen, "numbertb").Text = numbers;
            // numbertb may hold several numbers separated by commas or spaces, and each becomes a
            // grid row.
            TestHost.Handle(screen, "addbtn_Click");
            TestHost.Get<TextBox>(screen, "contenttb").Text = content;
        }

        private static string[] sentContents(string taskPrefix)
        {
            // Sent-log lines are tab-separated: field 3 holds the task id, field 4 the send time
            // and field 8 the content.
            return TestHost.SentLog().Select(l => l.Split('\t')).Where(f => f[3].StartsWith(taskPrefix)).Select(f => f[8]).ToArray();
        }

        [Fact]
        public void Batch_send_now_saves_the_record_and_success_file_and_charges_the_balance()
        {
            TestHost.LoginAs(0);
            // The signature follows the content, so the record below is looked up by the content
            // with the signature appended.
            SignatureManager.update(new Signature { Content = "【甲公司】" });
            int before = TestHost.Balance();
            // A comma and a space both separate numbers here, which gives three rows.
            type("13800001001,13800001002 13800001003", "明早九点开会");
            TestHost.Click(screen, "sendbtn_Click");

            Assert.Equal(new[] { "发送任务已完成，请查看发送记录" }, TestHost.Messages);
            // A batch sent in full empties the grid and resets the row-count label.
            Assert.Equal(0, grid.RowCount);
            Assert.Equal("当前显示行数：0", TestHost.Get<Label>(screen, "rowCountlb").Text);
            SmsRecord record = SmsRecordManager.findSmsRecordEntities("明早九点开会【甲公司】", DateTime.Now, DateTime.Now, 0).Single();
            Assert.Equal(new[] { 3, 3, 0 }, new[] { record.PhoneNumCount, record.SuccessCount, record.FailCount });
            string success = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sendRecord", record.TaskId + "_success.txt");
            // The success file lists the numbers in reverse order of entry.
            Assert.Equal(new[] { "13800001003", "13800001002", "13800001001" }, File.ReadAllLines(success));
            // Short content costs 1 per number, so three numbers take 3 from the balance.
            Assert.Equal(before - 3, TestHost.Balance());
            Assert.Equal(new[] { "明早九点开会【甲公司】" }, sentContents(record.TaskId));
        }

        [Fact]
        public void Timed_send_on_server_1_passes_the_time_and_a_refused_send_saves_no_record()
        {
            TestHost.LoginAs(1);
            type("13800001101", "周五下午放假");
            TestHost.Get<CheckBox>(screen, "timingcb").Checked = true;
            TestHost.Get<DateTimePicker>(screen, "timedtp").Value = new DateTime(2027, 2, 3, 14, 30, 0);
            TestHost.Click(screen, "sendbtn_Click");
            Assert.StartsWith("定时任务已经设置完成", TestHost.Messages.Single());
            string[] sent = TestHost.SentLog().Single(l => l.Contains("周五下午放假")).Split('\t');
            // Field 4 carries the picker's value as yyyyMMddHHmmss.
            Assert.Equal("20270203143000", sent[4]);

            TestHost.Get<CheckBox>(screen, "timingcb").Checked = false;
            type("13800001102", "代开发票");
            TestHost.Click(screen, "sendbtn_Click");
            // A blocked word refuses the send. No record is saved, and the number stays in the
            // grid.
            Assert.Contains("发票", TestHost.Messages.Single());
            Assert.Empty(SmsRecordManager.findSmsRecordEntities("代开发票", DateTime.Now, DateTime.Now, 0));
            Assert.Equal(1, grid.RowCount);
        }

        [Fact]
        public void A_batch_refused_after_an_earlier_batch_went_out_still_records_the_numbers_sent()
        {
            TestHost.LoginAs(1);
            SignatureManager.update(new Signature { Content = "" });
            // A balance of 1000: the first batch of 1000 goes out, the second is refused (-4).
            int used = TestHost.SetDemo(4, 0);
            try
            {
                // The 2000 numbers run from 13700000000 to 13700001999, so the send goes out as
                // two batches of 1000.
                type(string.Join(",", Enumerable.Range(0, 2000).Select(i => (13700000000L + i).ToString())), "库存盘点");
                TestHost.Click(screen, "sendbtn_Click");
            }
            finally
            {
                TestHost.SetDemo(4, used);
            }
            Assert.StartsWith("您的余额为【0】", TestHost.Messages.Single());
            SmsRecord record = SmsRecordManager.findSmsRecordEntities("库存盘点", DateTime.Now, DateTime.Now, 0).Single();
            Assert.Equal(new[] { 1000, 1000, 0 }, new[] { record.PhoneNumCount, record.SuccessCount, record.FailCount });
            Assert.Equal(1000, File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sendRecord", record.TaskId + "_success.txt")).Length);
            // The record and the success file hold only the 1000 numbers that went out, while the
            // other 1000 stay in the grid.
            Assert.Equal(1000, grid.RowCount);
        }

        [Fact]
        public void Greeting_send_puts_the_honorific_and_title_from_name_and_sex_before_each_message()
        {
            TestHost.LoginAs(1);
            SignatureManager.update(new Signature { Content = "" });
            // Each row holds name, mobile and sex, then four cells left empty here.
            screen.fillDataGrideView(new List<string[]> {
                new[] { "张伟", "13800002001", "男", "", "", "", "" },
                new[] { "李梅", "13800002002", "女", "", "", "", "" } });
            TestHost.Get<TextBox>(screen, "contenttb").Text = "新年快乐";
            TestHost.Get<CheckBox>(screen, "titlecb").Checked = true;
            TestHost.Get<TextBox>(screen, "honorifictb").Text = "尊敬的";
            TestHost.Click(screen, "sendbtn_Click");

            string[] sent = TestHost.SentLog().Where(l => l.Contains("新年快乐")).Select(l => l.Split('\t')[8]).ToArray();
            // Each message starts with the honorific, the family name (the first character) and a
            // title chosen by sex, then a comma and the content. Each number gets its own record
            // with one success.
            Assert.Equal(new[] { "尊敬的李女士,新年快乐", "尊敬的张先生,新年快乐" }, sent);
            Assert.Equal(2, SmsRecordManager.findSmsRecordEntities("新年快乐", DateTime.Now, DateTime.Now, 0).Count(r => r.SuccessCount == 1));
        }

        [Fact]
        public void Link_send_appends_the_base62_codes_of_mobile_and_user_id()
        {
            TestHost.LoginAs(0);
            SignatureManager.update(new Signature { Content = "" });
            type("13800003001", "新品上市，详情：");
            using (SendMessageWithURL dialog = new SendMessageWithURL())
            {
                // 8 is the length of the content typed above.
                dialog.setWordCount(8);
                TestHost.Get<TextBox>(dialog, "urltb").Text = "http://t.example/index/125";
                TestHost.Click(dialog, "button1_Click");
            }
            Assert.StartsWith("压缩后的网址为：【http://t.example】", TestHost.Messages[0]);
            // The link with the base62 codes of the mobile number and user id is appended to the
            // typed content.
            Assert.Contains(TestHost.SentLog(), l => l.EndsWith("\t13800003001\t新品上市，详情：http://t.example/f3Vpbz21"));
        }

        [Fact]
        public void Import_from_excel_leaves_out_blacklisted_short_and_malformed_numbers()
        {
            TestHost.AddToBlacklist("13500000009", TestHost.CompanyId);
            using (ImportNumFromExcel import = new ImportNumFromExcel(false))
            {
                // filePath is private, so it is set through reflection to point the import at
                // numbers.xlsx in the test output folder.
                typeof(ImportNumFromExcel).GetField("filePath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .SetValue(import, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "numbers.xlsx"));
                ComboBox sheets = TestHost.Get<ComboBox>(import, "sheetscb");
                sheets.Items.AddRange(OperateExcelUtil.getExcelSheetNames(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "numbers.xlsx")));
                sheets.SelectedIndex = 0;
                TestHost.Get<ComboBox>(import, "phonecb").SelectedIndex = 1;
                TestHost.Click(import, "button2_Click");
            }
            Assert.Equal(new[] { "导入完成！" }, TestHost.Messages);
            // Only these two numbers reach the grid: the blacklisted 13500000009 and the short or
            // malformed entries are left out.
            Assert.Equal(new[] { "13800138001", "13900139002" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["mobile"].Value).ToArray());
        }
    }
}
