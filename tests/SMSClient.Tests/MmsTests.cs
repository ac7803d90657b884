/*
 * Exercises the MMS lists, the frame editor and the MMS send screen against the local database and
 * the platform. Helpers build a two-frame MMS zip in memory, store it through MmsManager and read
 * it back so that each test has the stored ID. openList selects that single row in a list form, so
 * the list's buttons act on it. Time columns are emptied directly in the mms table through
 * DbHelperSQL. A send first goes through the drafts list's button into the SendMms singleton, and
 * then that screen's send handler runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ionic.Zip;
using SMSClient.manager;
using SMSClient.model;
using SMSClient.util;
using SMSClient.view;
using Xunit;

namespace SMSClient.Tests
{
    /// <summary>The MMS lists, the editor and the MMS send.</summary>
    public class MmsTests
    {
        public MmsTests()
        {
            TestHost.Init();
        }

        /// <summary>An MMS of two frames (text and picture, then text and audio) zipped as the platform takes it.</summary>
        public static Mms NewMms(string fileName, int state, int companyId)
        {
            // The zip, the bitmap and both streams are disposed only after the return expression
            // is evaluated, so stream.ToArray already holds the saved zip bytes by then.
            using (ZipFile zip = new ZipFile())
            using (MemoryStream stream = new MemoryStream())
            using (Bitmap picture = new Bitmap(4, 4))
            using (MemoryStream png = new MemoryStream())
            {
                picture.Save(png, ImageFormat.Png);
                // Each frame is one par. Its src attributes name the member files added below, and
                // the dur values of 3000ms and 5000ms become the 3 and 5 second frame times that
                // the send and edit tests expect.
                zip.AddEntry("mms.smil", "<smil><head><layout/></head><body>"
                    + "<par dur=\"3000ms\"><img src=\"1.png\" region=\"Image\"/><text src=\"1.txt\" region=\"Text\"/></par>"
                    + "<par dur=\"5000ms\"><text src=\"2.txt\" region=\"Text\"/><audio src=\"2.mid\"/></par></body></smil>");
                zip.AddEntry("1.png", png.ToArray());
                zip.AddEntry("1.txt", Encoding.Default.GetBytes("新品上市"));
                zip.AddEntry("2.txt", Encoding.Default.GetBytes("欢迎光临"));
                zip.AddEntry("2.mid", new byte[] { 1, 2, 3 });
                zip.Save(stream);
                DateTime now = new DateTime(2026, 3, 8, 10, 0, 0);
                // Size is the zip's byte length, and the edit test checks that this still holds
                // after a save.
                return new Mms { FileName = fileName, Title = "新品彩信", MmsFile = stream.ToArray(), Size = stream.Length, FrameNum = 2, State = state, CreateTime = now, SendTime = now, DeleteTime = now, CompanyID = companyId };
            }
        }

        private static MmsDataInfoRecord openList(int state, Mms selected)
        {
            // The constructor already fills the grid for the given state, so the rows exist before
            // the loop selects one.
            MmsDataInfoRecord list = new MmsDataInfoRecord(state);
            DataGridView grid = TestHost.Get<DataGridView>(list, "dataGridView1");
            grid.ClearSelection();
            foreach (DataGridViewRow row in grid.Rows)
            {
                // Rows are matched on the file-name column and every other row is deselected, so
                // the handlers that act on the selection see only this MMS.
                row.Selected = row.Cells["文件名"].Value.Equals(selected.FileName);
            }
            return list;
        }

        private static string[] fileNames(MmsDataInfoRecord list)
        {
            return TestHost.Get<DataGridView>(list, "dataGridView1").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["文件名"].Value).ToArray();
        }

        private static Mms saved(int state, int companyId)
        {
            // The GUID suffix keeps each file name unique in the shared database, so a lookup by
            // FileName finds exactly one row.
            Mms mms = NewMms("mms-" + Guid.NewGuid().ToString("N"), state, companyId);
            MmsManager.save(mms);
            // The copy read back from the database carries the ID that later GetModel(int) calls
            // and stored() match on.
            return MmsManager.GetModel(mms.FileName);
        }

        /// <summary>Empties a time column of a stored MMS, as a row never sent or deleted has it.</summary>
        private static void clearTime(Mms mms, string column)
        {
            DataSet ds = DbHelperSQL.Query("select * from mms", "mms");
            // The whole table is read, one cell is set to DBNull, and the table is written back
            // with the same select, so only that stored row's column changes.
            stored(ds, mms)[column] = DBNull.Value;
            DbHelperSQL.update(ds, "select * from mms", "mms");
        }

        private static DataRow stored(DataSet ds, Mms mms)
        {
            // 编号 is the column compared with mms.ID. Single throws if the MMS is missing or
            // appears more than once.
            return ds.Tables[0].Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["编号"]) == mms.ID);
        }

        /// <summary>Sends the MMS from the drafts list to the numbers, as the list's and the send screen's buttons do.</summary>
        private static void sendFromDrafts(Mms mms, List<string[]> numbers)
        {
            using (MmsDataInfoRecord list = openList(3, mms))
            {
                // button5 in the drafts list passes the selected MMS on to the SendMms screen. The
                // list is disposed here, but SendMms lives on as a singleton.
                TestHost.Click(list, "button5_Click");
            }
            // Each number row has seven cells with the mobile number in the second, the same shape
            // that SendMessage.fillDataGrideView takes.
            SendMms.getInstance().fillDataGrideView(numbers);
            TestHost.Click(SendMms.getInstance(), "sendbtn_Click");
        }

        [Fact]
        public void A_list_shows_only_its_state_for_this_company_and_filters_by_keyword()
        {
            Mms sent = saved(1, TestHost.CompanyId);
            Mms draft = saved(3, TestHost.CompanyId);
            Mms other = saved(1, 9999);
            using (MmsDataInfoRecord list = new MmsDataInfoRecord(1))
            {
                Assert.Contains(sent.FileName, fileNames(list));
                Assert.DoesNotContain(draft.FileName, fileNames(list));
                Assert.DoesNotContain(other.FileName, fileNames(list));
                // Substring(4, 12) takes twelve GUID characters after the "mms-" prefix. No other
                // stored name shares them, so the list narrows to one row as the text changes,
                // with no button click.
                TestHost.Get<TextBox>(list, "keywords").Text = sent.FileName.Substring(4, 12);
                Assert.Equal(new[] { sent.FileName }, fileNames(list));
                Assert.Equal("当前显示行数：1", TestHost.Get<Label>(list, "rowCountlb").Text);
            }
        }

        [Fact]
        public void Deleting_from_a_list_moves_to_drafts_and_deleting_a_draft_removes_it()
        {
            Mms mms = saved(1, TestHost.CompanyId);
            // With the confirmation answered Yes, the deletes go ahead. The finally block restores
            // OK, so the answer does not carry over into other tests.
            TestHost.Answer = DialogResult.Yes;
            try
            {
                using (MmsDataInfoRecord list = openList(1, mms))
                {
                    // Deleting from a non-draft list moves the MMS to state 3 (drafts) instead of
                    // removing it, as the GetModel check below shows.
                    TestHost.Click(list, "button3_Click");
                    Assert.DoesNotContain(mms.FileName, fileNames(list));
                }
                Assert.Equal(3, MmsManager.GetModel(mms.ID).State);
                using (MmsDataInfoRecord drafts = openList(3, mms))
                {
                    // Deleting from the drafts list removes the row for good, which is why
                    // GetModel returns null afterwards.
                    TestHost.Click(drafts, "button3_Click");
                    Assert.Equal("删除成功", TestHost.Messages.Last());
                }
                Assert.Null(MmsManager.GetModel(mms.ID));
            }
            finally
            {
                TestHost.Answer = DialogResult.OK;
            }
        }

        [Fact]
        public void Edited_text_seconds_and_title_are_saved_into_the_stored_mms()
        {
            Mms mms = saved(3, TestHost.CompanyId);
            // An empty 发送时间 lets the test check later that saving the edit writes no send time
            // into the row.
            clearTime(mms, "发送时间");
            // The handler runs on the editor dialog that button2 opens. It changes the title and
            // the first frame's text and seconds, then saves through the editor's own handler.
            TestHost.OnDialog = editor =>
            {
                TestHost.Get<TextBox>(editor, "titletb").Text = "八折彩信";
                TestHost.Get<TextBox>(editor, "wordstb").Text = "全场八折";
                TestHost.Get<NumericUpDown>(editor, "secondsud").Value = 4;
                TestHost.Handle(editor, "savebtn_Click");
            };
            using (MmsDataInfoRecord list = openList(3, mms))
            {
                TestHost.Click(list, "button2_Click");
            }
            Assert.Equal(new[] { "编辑彩信", "保存成功" }, TestHost.Messages);

            Mms edited = MmsManager.GetModel(mms.ID);
            Assert.Equal("八折彩信", edited.Title);
            Assert.Equal(DBNull.Value, stored(DbHelperSQL.Query("select * from mms", "mms"), mms)["发送时间"]);
            // Old files are removed first, so temp holds only the edited MMS's members when
            // mms.smil is read.
            string temp = Path.Combine(Application.StartupPath, "temp");
            foreach (string file in Directory.GetFiles(temp))
            {
                File.Delete(file);
            }
            using (ZipFile zip = ZipFile.Read(new MemoryStream(edited.MmsFile)))
            {
                zip.ExtractAll(temp);
            }
            ArrayList frames = new ArrayList();
            OperateXml.readFrames("mms.smil", frames);
            MmsFrame first = (MmsFrame)frames[0], second = (MmsFrame)frames[1];
            // Only the first frame changes: it takes the editor's text and 4 seconds. The second
            // frame keeps its text and the 5 seconds from its 5000ms dur.
            Assert.Equal(new[] { "全场八折", "4", "欢迎光临", "5" }, new[] { first.Words, first.Time, second.Words, second.Time });
            Assert.EndsWith("1.png", first.Picture_path);
            Assert.EndsWith("2.mid", second.Audio_path);
            // Size must follow the rebuilt zip, so it is expected to match the new byte length and
            // not the original one.
            Assert.Equal(edited.MmsFile.Length, edited.Size);
        }

        [Fact]
        public void Sending_a_listed_mms_saves_its_record_and_marks_it_sent()
        {
            TestHost.LoginAs(1);
            Mms mms = saved(3, TestHost.CompanyId);
            clearTime(mms, "删除时间");
            sendFromDrafts(mms, new List<string[]> { new[] { "", "13800004001", "", "", "", "", "" }, new[] { "", "13800004002", "", "", "", "", "" } });

            // The frame list shows one entry per par of the SMIL, with its seconds taken from dur.
            Assert.Equal(new[] { "第1帧 3秒", "第2帧 5秒" }, TestHost.Get<ListBox>(SendMms.getInstance(), "framelb").Items.Cast<string>().ToArray());
            Assert.Equal(new[] { "发送任务已完成，请查看发送记录" }, TestHost.Messages);
            MmsRecord record = MmsRecordManager.findMmsRecordEntities().First(r => r.FileName == mms.FileName);
            Assert.Equal(new[] { 2, 2, 0 }, new[] { record.Count, record.SuccessCount, record.FailCount });
            Assert.Equal(2, MmsManager.GetModel(mms.ID).State);
            Assert.True(File.Exists(Path.Combine(Application.StartupPath, "sendRecord", record.TaskId + "_success.txt")));
            // The task id in the log matches the record's TaskId, and the numbers appear in
            // reverse order of the grid rows.
            Assert.Contains(TestHost.SentLog(), l => l.Contains(record.TaskId) && l.Contains("13800004002,13800004001"));
        }

        [Fact]
        public void An_mms_batch_refused_after_an_earlier_batch_went_out_still_records_it_and_marks_it_sent()
        {
            TestHost.LoginAs(1);
            Mms mms = saved(3, TestHost.CompanyId);
            // An MMS balance of 1000: the first batch of 1000 goes out, the second is refused (-4).
            int balance = TestHost.SetDemo(5, 1000);
            try
            {
                // The 2000 numbers run from 13600000000 to 13600001999, so the send goes out as
                // two batches of 1000.
                sendFromDrafts(mms, Enumerable.Range(0, 2000).Select(i => new[] { "", (13600000000L + i).ToString(), "", "", "", "", "" }).ToList());
            }
            finally
            {
                TestHost.SetDemo(5, balance);
            }
            // Only the balance message is expected, so the refused batch shows that message
            // instead of the completion message.
            Assert.StartsWith("您的余额为【0】", TestHost.Messages.Single());
            MmsRecord record = MmsRecordManager.findMmsRecordEntities().Single(r => r.FileName == mms.FileName);
            // The record counts only the 1000 numbers that went out, and the MMS still reaches
            // state 2 (sent).
            Assert.Equal(new[] { 1000, 1000, 0 }, new[] { record.Count, record.SuccessCount, record.FailCount });
            Assert.Equal(2, MmsManager.GetModel(mms.ID).State);
        }
    }
}
