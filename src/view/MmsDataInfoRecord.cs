/*
 * Lists the current user's stored multimedia messages for one state in a read-only grid, and lets
 * the user filter, edit, send or delete them. The constructor and the text-change handler both
 * query MmsManager with a condition that includes the state and SMSUtil.CompanyID, then hide and
 * size the same columns. Edit and send share one path: copy the selected row into an Mms, write
 * its stored bytes to work\<FileName>.zip if that file is missing, extract every entry into temp,
 * and load frames from mms.smil. After that, edit opens EditMms modally, while send hands the Mms
 * to SendMms and MainForm.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using SMSClient.manager;
using SMSClient.model;
using SMSClient.util;
using Ionic.Zip;
using System.IO;

namespace SMSClient.view
{
    /// <summary>
    /// 功能：彩信浏览
    /// </summary>
    public partial class MmsDataInfoRecord : Form
    {
        /// <summary>
        /// The state given to the constructor. It is kept so that later filtering, column
        /// visibility and the delete branch all use the same state as the first load.
        /// </summary>
        private int _state;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="state">操作的状态，1是已发，2是非法，3是草稿</param>
        public MmsDataInfoRecord(int state)
        {
            // This must run first so that dataGridView1 and rowCountlb exist before the binding
            // below touches them.
            InitializeComponent();
            _state = state;
            //绑定数据
            DataSet ds = MmsManager.GetMms("状态=" + state + " and 所属用户="+SMSUtil.CompanyID+"");
            // The grid binds to the table named "mms". Every column used by name below must exist
            // in it, because the column indexer returns null for an unknown name and setting
            // Visible or Width on it then throws.
            dataGridView1.DataSource = ds.Tables["mms"];
            dataGridView1.Columns["编号"].Visible = false;
            dataGridView1.Columns["标题"].Width = 200;
            dataGridView1.Columns["创建时间"].Width = 130;
            dataGridView1.Columns["发送时间"].Width = 130;
            dataGridView1.Columns["删除时间"].Width = 130;
            //隐藏二进制列到前台
            dataGridView1.Columns["内容"].Visible = false;
            // The state column is hidden because the query condition fixes it, so every row would
            // show the same value.
            dataGridView1.Columns["状态"].Visible = false;
            // Column choice by state: 1 hides both 发送时间 and 删除时间, 2 hides only 删除时间, and any other
            // value, 3 included, hides only 发送时间. For example, state 3 shows 创建时间 and 删除时间.
            if (state == 1)
            {
                //发送时间和删除时间都不显示
                dataGridView1.Columns["发送时间"].Visible = false;
                dataGridView1.Columns["删除时间"].Visible = false;
            }
            else if (state == 2)//非法短信彩信
            {
                dataGridView1.Columns["删除时间"].Visible = false;//非法列表不显示删除时间
            }
            else//草稿箱不显示发送时间
            {
                dataGridView1.Columns["发送时间"].Visible = false;
            }
            dataGridView1.Columns["所属用户"].Visible = false;
            // AllowUserToAddRows is false, so there is no blank new-row line and RowCount equals
            // the number of returned records.
            rowCountlb.Text = "当前显示行数：" + dataGridView1.RowCount;
        }
        /// <summary>
        /// 返回按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button4_Click(object sender, EventArgs e)
        {
            // This only closes this form; nothing is saved or reloaded here.
            Close();
        }
        /// <summary>
        /// 编辑按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button2_Click(object sender, EventArgs e)
        {
            try
            {
                // An empty grid returns silently. Zero selected rows or several selected rows both
                // give the one-row warning.
                if (dataGridView1.RowCount == 0)
                {
                    return;
                }
                if (dataGridView1.SelectedRows.Count != 1)
                {
                    MessageBox.Show(this, "一次只能编辑一行", "温馨提示", MessageBoxButtons.OK,MessageBoxIcon.Warning);
                    return;
                }
                Mms mms = new Mms();
                // Each column of the selected row is copied into the Mms. 内容 must hold a byte[] or
                // the cast throws. A DBNull in 大小 becomes an empty string, and long.Parse rejects
                // it. Any such throw reaches the outer catch.
                mms.ID = Convert.ToInt32(dataGridView1.SelectedRows[0].Cells["编号"].Value);
                mms.FileName = dataGridView1.SelectedRows[0].Cells["文件名"].Value.ToString();
                mms.Title = dataGridView1.SelectedRows[0].Cells["标题"].Value.ToString();
                mms.MmsFile = (byte[])dataGridView1.SelectedRows[0].Cells["内容"].Value;
                mms.Size = long.Parse(dataGridView1.SelectedRows[0].Cells["大小"].Value.ToString());
                mms.FrameNum = Convert.ToInt32(dataGridView1.SelectedRows[0].Cells["帧数"].Value);
                mms.State = Convert.ToInt32(dataGridView1.SelectedRows[0].Cells["状态"].Value);
                mms.CreateTime = Convert.ToDateTime(dataGridView1.SelectedRows[0].Cells["创建时间"].Value);
                // DateTime.MinValue stands for "no time" when the send or delete time is DBNull.
                mms.SendTime = Convert.IsDBNull(dataGridView1.SelectedRows[0].Cells["发送时间"].Value) ? DateTime.MinValue : Convert.ToDateTime(dataGridView1.SelectedRows[0].Cells["发送时间"].Value);
                mms.DeleteTime = Convert.IsDBNull(dataGridView1.SelectedRows[0].Cells["删除时间"].Value) ? DateTime.MinValue : Convert.ToDateTime(dataGridView1.SelectedRows[0].Cells["删除时间"].Value);
                mms.CompanyID = Convert.ToInt32(dataGridView1.SelectedRows[0].Cells["所属用户"].Value);
                try
                {
                    //将压缩包写入到work目录下面
                    if (!File.Exists(Application.StartupPath + "\\work\\" + mms.FileName + ".zip"))
                    {
                        // The bytes are written only when work\<FileName>.zip does not exist yet.
                        // An existing file with that name is used as it is, not replaced by this
                        // row's bytes. The work folder must already exist for the FileStream to
                        // open.
                        using (FileStream fs = new FileStream(Application.StartupPath + "\\work\\" + mms.FileName + ".zip", FileMode.Create))
                        {
                            fs.Write(mms.MmsFile, 0, mms.MmsFile.Length);
                            fs.Flush();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // After a write failure the partial file is deleted, but execution does not
                    // return. It goes on to the extraction step below.
                    MessageBox.Show(this, ex.Message, "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    //删除写了一半的压缩包，下次重新写入
                    File.Delete(Application.StartupPath + "\\work\\" + mms.FileName + ".zip");
                }
                //解压到temp文件夹
                using (ZipFile zip = ZipFile.Read(Application.StartupPath + "\\work\\" + mms.FileName + ".zip"))
                {
                    // Every entry is extracted into temp, silently overwriting files with the same
                    // name. The first entry that fails stops the whole operation, and this form
                    // stays open.
                    foreach (ZipEntry ze in zip)
                    {
                        try
                        {
                            ze.Extract(Application.StartupPath + "\\temp", ExtractExistingFileAction.OverwriteSilently);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(this, "解压彩信失败，错误代码：" + ex.Message, "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                }
                // Frames are read into mms.MmsFrames. A failure here returns before the form is
                // hidden, so the user stays on the list.
                try
                {
                    //加载保存的帧数据
                    OperateXml.readFrames("mms.smil", mms.MmsFrames);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "读取帧数据失败，错误代码：" + ex.Message, "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // The list is hidden while EditMms runs modally. It is then closed whatever the
                // dialog's result was, so the caller sees this form close after editing.
                this.Hide();
                using (EditMms editMms = new EditMms(mms))
                {
                    editMms.ShowDialog(this);
                }
                Close();
            }
            catch (Exception ex)
            {
                // This catch covers row conversion, zip reading and dialog errors that the inner
                // handlers do not take.
                MessageBox.Show(this, "错误信息:" + ex.Message, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// 发送按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button5_Click(object sender, EventArgs e)
        {
            // This follows the same preconditions and the same row-to-Mms, zip and frame steps as
            // the edit handler. Only the hand-off at the end differs.
            try
            {
                if (dataGridView1.RowCount == 0)
                {
                    return;
                }
                if (dataGridView1.SelectedRows.Count != 1)
                {
                    // The warning text matches the edit handler even though this is the send
                    // action.
                    MessageBox.Show(this, "一次只能编辑一行", "温馨提示", MessageBoxButtons.OK,MessageBoxIcon.Warning);
                    return;
                }
                Mms mms = new Mms();
                mms.ID = Convert.ToInt32(dataGridView1.SelectedRows[0].Cells["编号"].Value);
                mms.FileName=dataGridView1.SelectedRows[0].Cells["文件名"].Value.ToString();
                mms.Title = dataGridView1.SelectedRows[0].Cells["标题"].Value.ToString();
                mms.MmsFile = (byte[])dataGridView1.SelectedRows[0].Cells["内容"].Value;
                mms.Size = long.Parse(dataGridView1.SelectedRows[0].Cells["大小"].Value.ToString());
                mms.FrameNum = Convert.ToInt32(dataGridView1.SelectedRows[0].Cells["帧数"].Value);
                mms.State = Convert.ToInt32(dataGridView1.SelectedRows[0].Cells["状态"].Value);
                mms.CreateTime = Convert.ToDateTime(dataGridView1.SelectedRows[0].Cells["创建时间"].Value);
                mms.SendTime = Convert.IsDBNull(dataGridView1.SelectedRows[0].Cells["发送时间"].Value) ? DateTime.MinValue : Convert.ToDateTime(dataGridView1.SelectedRows[0].Cells["发送时间"].Value);
                mms.DeleteTime = Convert.IsDBNull(dataGridView1.SelectedRows[0].Cells["删除时间"].Value) ? DateTime.MinValue : Convert.ToDateTime(dataGridView1.SelectedRows[0].Cells["删除时间"].Value);
                mms.CompanyID = Convert.ToInt32(dataGridView1.SelectedRows[0].Cells["所属用户"].Value);
                try
                {
                    //将压缩包写入到work目录下面
                    if (!File.Exists(Application.StartupPath + "\\work\\" + mms.FileName + ".zip"))
                    {
                        using (FileStream fs = new FileStream(Application.StartupPath + "\\work\\" + mms.FileName + ".zip", FileMode.Create))
                        {
                            fs.Write(mms.MmsFile, 0, mms.MmsFile.Length);
                            fs.Flush();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    //删除写了一半的压缩包，下次重新写入
                    File.Delete(Application.StartupPath + "\\work\\" + mms.FileName + ".zip");
                }
                //解压到temp文件夹
                using (ZipFile zip = ZipFile.Read(Application.StartupPath + "\\work\\" + mms.FileName + ".zip"))
                {
                    foreach (ZipEntry ze in zip)
                    {
                        try
                        {
                            ze.Extract(Application.StartupPath + "\\temp", ExtractExistingFileAction.OverwriteSilently);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(this, "解压彩信失败，错误代码：" + ex.Message, "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                }
                try
                {
                    //加载保存的帧数据
                    OperateXml.readFrames("mms.smil", mms.MmsFrames);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "读取帧数据失败，错误代码：" + ex.Message, "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                //隐藏当前窗口
                this.Hide();

                // The prepared Mms goes to the SendMms instance, and then MainForm is asked to
                // show the send view. The confirmation box has no owner because this form is
                // already hidden.
                SendMms.getInstance().setPrvView(mms);
                MainForm.getInstance().showSendMms();
                MessageBox.Show("加入成功，等待发送！");
                // The list closes after queueing. The message is not sent here.
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "错误信息:" + ex.Message, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// 删除按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button3_Click(object sender, EventArgs e)
        {
            // Unlike edit and send, delete accepts any number of selected rows. If none are
            // selected, the loop below does nothing, but the success box still appears.
            try
            {
                if (dataGridView1.RowCount == 0)
                {
                    return;
                }
                DialogResult result;
                // State 3 (drafts) asks about permanent removal. Every other state says the
                // message will move to drafts. Answering No returns before anything changes.
                if(_state==3)
                {
                    result=MessageBox.Show(this, "删除草稿箱中的彩信将会彻底删除，数据将不能回复，您确认要删除吗？",
                        "温馨提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.No)
                    {
                        return;
                    }
                }
                else
                {
                    result=MessageBox.Show(this, "删除后彩信将进入草稿箱，您确认要删除吗？", 
                        "温馨提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.No)
                    {
                        return;
                    }
                }
                // Each selected row's id goes to MmsManager.Delete in state 3 and to
                // MmsManager.DeleteLogic otherwise. If one call throws, ids already processed stay
                // deleted, the remaining rows are skipped, and the outer catch shows the error.
                for (int i = 0; i < dataGridView1.SelectedRows.Count; i++)
                {
                    int id = Convert.ToInt32(dataGridView1.SelectedRows[i].Cells["编号"].Value.ToString());
                    if (_state == 3)
                    {
                        MmsManager.Delete(id);
                    }
                    else
                    {
                        MmsManager.DeleteLogic(id);
                    }
                }
                // This is called only after the loop, because the loop reads ids from
                // SelectedRows.
                DataGridViewUtil.clearSelectedRows(dataGridView1, rowCountlb);
                MessageBox.Show(this, "删除成功", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "错误信息：" + ex.Message, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// 查询事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void keywords_TextChanged(object sender, EventArgs e)
        {
            // Single quotes are doubled so the keyword can sit inside the quoted like patterns.
            // For example, a'b becomes a''b. With an empty box, every pattern becomes '%%'.
            string name = keywords.Text.Trim().Replace("'", "''");
            // The keyword is tried against 文件名, 标题, 大小, 帧数 and 状态 joined by or. That group is then
            // joined by and with the form's state and CompanyID, so a search never leaves the
            // current list or user.
            DataSet ds = MmsManager.GetMms("(文件名 like '%" + name + "%' or 标题 like '%" + name + "%' or 大小 like '%" + name + "%' or 帧数 like '%" + name + "%' or 状态 like '%" + name + "%') and 状态=" + _state + " and 所属用户=" + SMSUtil.CompanyID + "");
            // Rebinding regenerates the grid's columns. That is why the widths and hidden columns
            // below must be applied again after every keystroke, exactly as in the constructor.
            dataGridView1.DataSource = ds.Tables["mms"];
            dataGridView1.Columns["编号"].Visible = false;
            dataGridView1.Columns["标题"].Width = 200;
            dataGridView1.Columns["创建时间"].Width = 130;
            dataGridView1.Columns["发送时间"].Width = 130;
            dataGridView1.Columns["删除时间"].Width = 130;
            //隐藏二进制列到前台
            dataGridView1.Columns["内容"].Visible = false;
            dataGridView1.Columns["状态"].Visible = false;
            // The same state rule as the constructor applies, using the stored _state.
            if (_state == 1)
            {
                //发送时间和删除时间都不显示
                dataGridView1.Columns["发送时间"].Visible = false;
                dataGridView1.Columns["删除时间"].Visible = false;
            }
            else if (_state == 2)//非法短信彩信
            {
                dataGridView1.Columns["删除时间"].Visible = false;//非法列表不显示删除时间
            }
            else//草稿箱不显示发送时间
            {
                dataGridView1.Columns["发送时间"].Visible = false;
            }
            dataGridView1.Columns["所属用户"].Visible = false;
            // The count shows the filtered rows, so it changes with each keystroke.
            rowCountlb.Text = "当前显示行数：" + dataGridView1.RowCount;
        }
    }
}
