/*
 * Runs the program's local data calls through its managers and utilities, the way the program
 * makes them, and checks what comes back. Each test saves rows, reads them through the finders (by
 * group, keyword, date range or id), changes some, deletes them and checks that they are gone.
 * TestHost is the shared fixture here: it supplies the company id that records get stamped with,
 * runs calls under another culture, and answers the program's message boxes and save dialogs. The
 * tests never pass in a connection or database path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SMSClient.manager;
using SMSClient.model;
using SMSClient.util;
using Xunit;

namespace SMSClient.Tests
{
    /// <summary>The local data calls, through the managers as the program makes them.</summary>
    public class LocalDataTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so TestHost.Init runs before every test
        /// method.
        /// </summary>
        public LocalDataTests()
        {
            TestHost.Init();
        }

        /// <summary>
        /// Every contact built here carries the same company and position, and Other = "O'Brien".
        /// The keyword search below relies on that shared quote-containing text.
        /// </summary>
        private static Contact contact(string name, string mobile, string sex, DateTime birthday, int group)
        {
            return new Contact { Name = name, Mobile = mobile, Sex = sex, Birthday = birthday, Company = "甲公司", Position = "经理", Contactgroup = group, Other = "O'Brien" };
        }

        [Fact]
        public void Contacts_with_custom_column_are_found_by_group_keyword_and_birthday_updated_and_deleted()
        {
            // The custom column must exist before save gets a value for it; the "zhangsan" passed
            // to save at the next step lands in this column.
            ContactManager.addcolumn("微信");
            Assert.Contains("微信", ContactManager.getcolumn().Cast<string>());
            DateTime today = DateTime.Today;
            // The birth year differs from this year but the month and day are today's, so the
            // zero-mode birthday search for today..today must find this contact.
            ContactManager.save(contact("张三", "13800000001", "男", new DateTime(1990, today.Month, today.Day), 71), "zhangsan");
            ContactManager.save(contact("李四", "13900000002", "女", today.AddDays(-40), 71), "");
            ContactManager.save(contact("王五", "13700000003", "男", today.AddDays(-40), 72), "");

            DataTable group = ContactManager.getContact(71).Tables["contact"];
            // Rows come back in save order, so row 0 is 张三 and row 1 is 李四; the update step below
            // depends on that order.
            Assert.Equal(new[] { "张三", "李四" }, group.Rows.Cast<DataRow>().Select(r => r["姓名"]).ToArray());
            Assert.Equal("zhangsan", group.Rows[0]["微信"]);
            Assert.Single(ContactManager.search("1390000").Tables["contact"].Rows);
            // All three contacts share Other = "O'Brien", so a keyword containing a quote must
            // match all three rather than fail or match none.
            Assert.Equal(3, ContactManager.search("O'Brien").Tables["contact"].Rows.Count);

            // With mode 0, the 1990 birthday matches today..today, while 李四, born 40 days ago,
            // does not; the result is filtered to group 71 so the check is about the date only.
            Assert.Equal(new[] { "张三" }, ContactManager.findContactEntities(today, today, 0).Where(c => c.Contactgroup == 71).Select(c => c.Name).ToArray());
            Assert.Contains(ContactManager.search(today, today, 0).Tables["contact"].Rows.Cast<DataRow>(), r => r["姓名"].Equals("张三"));
            // The search runs under en-GB, where the day is written before the month. The range of
            // 41 to 39 days ago must still give exactly 李四 and 王五, across both groups.
            DataTable range = TestHost.InCulture("en-GB", () => ContactManager.search(today.AddDays(-41), today.AddDays(-39), 1)).Tables["contact"];
            Assert.Equal(new[] { "李四", "王五" }, range.Rows.Cast<DataRow>().Select(r => r["姓名"]).ToArray());
            // A mobile number written with hyphens must be stored and returned unchanged.
            ContactManager.save(contact("钱七", "138-0000-0005", "女", today.AddDays(-100), 73), "");
            Assert.Equal(new object[] { "138-0000-0005" }, ContactManager.getContact(73).Tables["contact"].Rows.Cast<DataRow>().Select(r => r["手机号码"]).ToArray());

            DataSet ds = ContactManager.getContact(71);
            // Row 1 is 李四 (see the save order above). Only the position changes before the DataSet
            // goes back through update.
            ds.Tables["contact"].Rows[1]["职位"] = "总监";
            ContactManager.update(ds, 71);
            // The id is read from the 编号 column after update, then checked through the entity
            // finder.
            int id = Convert.ToInt32(ds.Tables["contact"].Rows[1]["编号"]);
            Assert.Equal("总监", ContactManager.findContactEntity(id).Position);

            ContactManager.delete(new List<int> { id });
            Assert.Null(ContactManager.findContactEntity(id));
            // After 李四 is deleted, group 71 holds only 张三.
            Assert.Single(ContactManager.getContact(71).Tables["contact"].Rows);
        }

        [Fact]
        public void Group_tree_nests_children_and_deleting_a_parent_removes_its_children_and_their_contacts()
        {
            DataSet other = DbHelperSQL.Query("select * from contactgroup", "contactgroup");
            // A top-level row is written straight through DbHelperSQL with 9999 in its last
            // column. The tree asserted below holds only the three groups saved through the
            // manager, so this row must be left out.
            other.Tables[0].Rows.Add(null, "外公司客户", 0, true, 9999);
            DbHelperSQL.update(other, "select * from contactgroup", "contactgroup");
            ContactGroupManager.save(new ContactGroup { Groupname = "客户", Parent_id = 0, IsLeaf = true });
            ContactGroup root = ContactGroupManager.findContactGroupEntities(0).Single(g => g.Groupname == "客户");
            ContactGroupManager.save(new ContactGroup { Groupname = "北京客户", Parent_id = root.Id, IsLeaf = true });
            // Given root.Id, findContactGroupEntity must return the one child 北京客户. This differs
            // from findContactGroupEntityById, which is used below to fetch the root by its own
            // id.
            ContactGroup child = ContactGroupManager.findContactGroupEntity(root.Id);
            ContactGroupManager.save(new ContactGroup { Groupname = "朝阳区", Parent_id = child.Id, IsLeaf = true });
            Assert.True(ContactGroupManager.isExist("北京客户", root.Id));
            ContactManager.save(contact("赵六", "13600000004", "男", DateTime.Today, child.Id), "");

            Dictionary<ContactGroup, int> tree = new Dictionary<ContactGroup, int>();
            ContactGroupManager.findContactGroupEntities(tree, 0, 0);
            // The tree maps each group to its depth, parent before child: 客户 at 0, 北京客户 at 1, 朝阳区
            // at 2.
            Assert.Equal(new[] { "客户:0", "北京客户:1", "朝阳区:2" }, tree.Select(p => p.Key.Groupname + ":" + p.Value).ToArray());
            // The root was saved with IsLeaf = true but must read back false once it has a child.
            Assert.False(ContactGroupManager.findContactGroupEntityById(root.Id).IsLeaf);

            // Deleting the root must also remove both descendants and the contact 赵六 filed under
            // the child group.
            ContactGroupManager.delete(ContactGroupManager.findContactGroupEntityById(root.Id));
            Assert.Empty(ContactGroupManager.findContactGroupEntities(0).Where(g => g.Groupname == "客户"));
            Assert.Null(ContactGroupManager.findContactGroupEntityById(child.Id));
            Assert.Empty(ContactManager.getContact(child.Id).Tables["contact"].Rows);
        }

        [Fact]
        public void Phrases_are_listed_by_category_and_keyword()
        {
            CommonLanguageManager.save(new CommonLanguage { Sms = "新年快乐", Category_id = 1 });
            CommonLanguageManager.save(new CommonLanguage { Sms = "生日快乐", Category_id = 2 });
            // The int overload lists by category; the string overload on the next steps matches by
            // keyword.
            Assert.Equal(new[] { "新年快乐" }, CommonLanguageManager.findCommonLanguageEntities(1).Select(c => c.Sms).ToArray());
            CommonLanguage birthday = CommonLanguageManager.findCommonLanguageEntities("生日").Single();
            birthday.Sms = "生日快乐！";
            CommonLanguageManager.update(birthday);
            Assert.Contains("生日快乐！", CommonLanguageManager.findCommonLanguageEntities(-911).Select(c => c.Sms));
            CommonLanguageManager.delete(new List<int> { birthday.Id });
            Assert.Empty(CommonLanguageManager.findCommonLanguageEntities(2));
        }

        [Fact]
        public void Signature_is_inserted_once_then_updated()
        {
            // The first update must insert the row and the second must overwrite it, leaving one
            // row holding the last content.
            SignatureManager.update(new Signature { Content = "【甲公司】" });
            SignatureManager.update(new Signature { Content = "【乙公司】" });
            Assert.Equal("【乙公司】", SignatureManager.findSignatureEntity().Content);
            Assert.Single(DbHelperSQL.Query("select * from signature", "signature").Tables[0].Rows);
        }

        [Fact]
        public void Sms_mms_and_received_records_are_searched_by_keyword_and_date_and_deleted()
        {
            DateTime time = new DateTime(2026, 3, 8, 9, 30, 0);
            SmsRecordManager.save(new SmsRecord { Time = time, PhoneNumCount = 3, Sms = "会议通知", SuccessCount = 2, FailCount = 1, TaskId = "sms-task" });
            MmsRecordManager.save(new MmsRecord { Time = time, Count = 3, Title = "新品彩信", SuccessCount = 3, TaskId = "mms-task", FileName = "f1" });
            ReceivedsmsManager.save(new Receivedsms { Phone = "13812345678", SmsContent = "收到会议通知", ReceivedTime = time });

            SmsRecord sms = SmsRecordManager.findSmsRecordEntities("会议", time.AddDays(-1), time.AddDays(1), 1).Single();
            // CompanyID is never set on the saved record, yet it must read back as
            // TestHost.CompanyId.
            Assert.Equal(new object[] { 3, 2, 1, "sms-task", TestHost.CompanyId }, new object[] { sms.PhoneNumCount, sms.SuccessCount, sms.FailCount, sms.TaskId, sms.CompanyID });
            // A range that starts after the record's time must find nothing.
            Assert.Empty(SmsRecordManager.findSmsRecordEntities("会议", time.AddDays(1), time.AddDays(2), 1));
            Assert.Contains(SmsRecordManager.findSmsRecordEntities(), r => r.Id == sms.Id);
            MmsRecord mms = TestHost.InCulture("en-GB", () => MmsRecordManager.findMmsRecordEntities("新品", time.AddDays(-1), time.AddDays(1), 1)).Single();
            Assert.Equal("f1", mms.FileName);
            Assert.Empty(MmsRecordManager.findMmsRecordEntities("旧品", time, time, 0));
            // The keyword "5678" matches the end of the phone number. A range from the exact time
            // to the same time, with mode 1, must include the record.
            Receivedsms received = ReceivedsmsManager.findReceivedsmsEntities("5678", time, time, 1).Single();
            Assert.Equal(time, received.ReceivedTime);
            // With an empty keyword and a start one second after the received time, the record
            // must be excluded.
            Assert.Empty(ReceivedsmsManager.findReceivedsmsEntities("", time.AddSeconds(1), time.AddDays(1), 1).Where(r => r.Id == received.Id));

            SmsRecordManager.delete(new List<int> { sms.Id });
            MmsRecordManager.delete(new List<int> { mms.Id });
            ReceivedsmsManager.delete(new List<int> { received.Id });
            Assert.Empty(SmsRecordManager.findSmsRecordEntities("会议", time, time, 0));
            Assert.DoesNotContain(MmsRecordManager.findMmsRecordEntities(), r => r.Id == mms.Id);
            Assert.DoesNotContain(ReceivedsmsManager.findReceivedsmsEntities(), r => r.Id == received.Id);
        }

        [Fact]
        public void Mms_is_saved_read_updated_and_deleted()
        {
            // A fresh Guid in the file name keeps each run's draft apart from rows left by earlier
            // runs.
            Mms mms = MmsTests.NewMms("draft-" + Guid.NewGuid().ToString("N"), 3, TestHost.CompanyId);
            MmsManager.save(mms);
            Mms saved = MmsManager.GetModel(mms.FileName);
            Assert.Equal(mms.MmsFile, saved.MmsFile);
            Assert.Equal(mms.CreateTime, saved.CreateTime);
            saved.Title = "改过的标题";
            saved.State = 1;
            Assert.Equal(1, MmsManager.Update(saved));
            Assert.Equal("改过的标题", MmsManager.GetModel(saved.ID).Title);
            // GetArrayList takes raw condition text; the file-name condition must match exactly
            // the one saved draft.
            Assert.Single(MmsManager.GetArrayList("文件名='" + mms.FileName + "'"));

            // DeleteLogic keeps the row and sets State to 3; only Delete removes it, after which
            // GetModel gives null.
            MmsManager.DeleteLogic(saved.ID);
            Assert.Equal(3, MmsManager.GetModel(saved.ID).State);
            MmsManager.Delete(saved.ID);
            Assert.Null(MmsManager.GetModel(saved.ID));
        }

        [Fact]
        public void Login_record_row_is_overwritten_and_read_back()
        {
            LoginRecordManager.update(new LoginRecord { Username = "demo", Password = "demo123", Remember = true, WhichServer = 1 });
            LoginRecord record = LoginRecordManager.findLoginRecordEntity();
            Assert.Equal(new object[] { "demo", "demo123", true, 1 }, new object[] { record.Username, record.Password, record.Remember, record.WhichServer });
        }

        [Fact]
        public void Block_words_are_replaced_and_blacklist_is_read_for_this_company()
        {
            BlockWordsManager.save(new BlockWords { BlockWord = "旧词" });
            // deleteAll between the two saves must leave only the second word in the table.
            BlockWordsManager.deleteAll();
            BlockWordsManager.save(new BlockWords { BlockWord = "新词" });
            Assert.Equal(new object[] { "新词" }, DbHelperSQL.Query("select blockWord from blockwords", "b").Tables[0].Rows.Cast<DataRow>().Select(r => r[0]).ToArray());

            TestHost.AddToBlacklist("13500000007", TestHost.CompanyId);
            // The same kind of entry added under company 9999 must not appear in this company's
            // blacklist.
            TestHost.AddToBlacklist("13500000008", 9999);
            List<string> blacklist = BlackListManager.findBlackListEntities().Select(b => b.Phone).ToList();
            Assert.Contains("13500000007", blacklist);
            Assert.DoesNotContain("13500000008", blacklist);
        }

        [Fact]
        public void Excel_sheet_names_and_first_row_columns_are_read()
        {
            string book = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "numbers.xlsx");
            // Sheet names come back with a trailing $, in workbook order; the columns are named
            // from the sheet's first row.
            Assert.Equal(new[] { "号码$", "Sheet2$" }, OperateExcelUtil.getExcelSheetNames(book));
            Assert.Equal(new[] { "姓名", "手机" }, OperateExcelUtil.getColunms(book, "号码$").ToArray());
            Assert.Equal(6, OperateExcelUtil.importExcelToDataSet(book, "号码$").Tables[0].Rows.Count);
        }

        /// <summary>Answers the program's save dialog with a file name, as a user types it.</summary>
        private static void saveAs(Form dialog, string path)
        {
            // Only the dialog's direct controls are searched. Single throws unless there is
            // exactly one empty ComboBox and exactly one Save button.
            Control[] controls = dialog.Controls.Cast<Control>().ToArray();
            controls.OfType<ComboBox>().Single(c => c.Text == "").Text = path;
            controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
        }

        [Fact]
        public void A_grid_and_rows_are_exported_tab_separated()
        {
            string xls = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");
            string txt = Path.ChangeExtension(xls, ".txt");
            DataGridView grid = new DataGridView { AllowUserToAddRows = false };
            grid.Columns.Add("name", "姓名");
            grid.Columns.Add("mobile", "手机号码");
            grid.Rows.Add("张三", "13800000001");
            // Yes answers the export's question box. The finally block restores OK so later tests
            // see the usual answer even if an export throws.
            TestHost.Answer = DialogResult.Yes;
            try
            {
                TestHost.OnDialog = dialog => saveAs(dialog, xls);
                TestHost.Run(() => OperateExcelUtil.dataGridViewToExcel(grid));
                Assert.Equal("恭喜您，导出成功！", TestHost.Messages.Last());
                TestHost.OnDialog = dialog => saveAs(dialog, txt);
                TestHost.Run(() => OperateExcelUtil.Export(new[] { "号码", "条数" }, new string[,] { { "13800000001", "2" }, { "13800000002", "1" } }));
            }
            finally
            {
                TestHost.Answer = DialogResult.OK;
            }
            // Both exports are plain tab-separated text whatever the extension, header row first,
            // read back in Encoding.Default.
            Assert.Equal(new[] { "姓名\t手机号码", "张三\t13800000001" }, File.ReadAllLines(xls, Encoding.Default));
            Assert.Equal(new[] { "号码\t条数", "13800000001\t2", "13800000002\t1" }, File.ReadAllLines(txt, Encoding.Default));
        }
    }
}
