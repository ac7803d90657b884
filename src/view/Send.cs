/*
 * Shows a small progress window while text or multimedia messages go out to the phone numbers in a
 * caller-supplied DataGridView, and records the results. Callers first fill the static properties
 * (grid, row-count label, signature, time, MMS data and flags), take the single form through
 * getInstance, and then call one of the send methods. Each send method walks the grid from the
 * last row up and hands numbers to SMSUtil, either in batches of up to 1000 or one per row. It
 * removes sent rows, updates the label, and stores an SmsRecord or MmsRecord plus success and fail
 * text files, directly or through save and saveMms. Each return path hides the form and clears the
 * shared instance, so the next getInstance builds a fresh window with an empty progress bar.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SMSClient.manager;
using SMSClient.model;
using SMSClient.util;
using System.Collections.Generic;

namespace SMSClient.view
{
    /// <summary>
    /// Fixed-size tool window with no control box. The send settings are static fields, so they
    /// stay valid after the form instance is dropped.
    /// </summary>
    public class Send : Form
    {
        /// <summary>
        /// The one shared form. Send methods set it back to null when they finish or stop, so
        /// getInstance then creates a new one.
        /// </summary>
        private static Send instance = null;

        #region ui

        private Label label1;
        /// <summary>
        /// Advanced by one for each grid row visited. Its Maximum is set to the row count at the
        /// start of each send method.
        /// </summary>
        private ProgressBar progressBar;
        /// <summary>
        /// Designer container. InitializeComponent never assigns it, so it stays null and Dispose
        /// skips it.
        /// </summary>
        private IContainer components = null;
        
        /// <summary>
        /// Releases the designer container only on explicit disposal, then lets Form release its
        /// own controls and handle.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// With ControlBox off and a FixedToolWindow border there is no close button, so the window
        /// stays up until a send method hides it. CenterParent places it over the owning form.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(101, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "短信发送中......";
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(14, 49);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(473, 23);
            this.progressBar.TabIndex = 2;
            // 
            // Send
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(500, 95);
            this.ControlBox = false;
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "Send";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "发送进度";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Private, so code in this class obtains the form through getInstance.
        /// </summary>
        private Send()
        {
            InitializeComponent();
        }

        #region 静态实例

        /// <summary>
        /// Lazily creates the form on the first call, or after a send run has reset instance to
        /// null. It then returns that same object until the next reset.
        /// </summary>
        public static Send getInstance()
        {
            if (instance == null)
            {
                instance = new Send();
            }
            return instance;
        }

        #endregion

        #region 可变量
        /// <summary>
        /// Recipient grid. The batch senders read the number from column index 1. The per-row
        /// senders read columns named "mobile", "name" and "sex". Rows are removed as they are
        /// sent.
        /// </summary>
        private static DataGridView dataGridView;

        public static DataGridView DataGridView
        {
            get { return Send.dataGridView; }
            set { Send.dataGridView = value; }
        }
        /// <summary>
        /// Appended after the message text in the plain and personalised senders. In URL messages
        /// it comes after the link.
        /// </summary>
        private static string signature;

        public static string Signature
        {
            get { return Send.signature; }
            set { Send.signature = value; }
        }
        /// <summary>
        /// Send time passed to SMSUtil by the batch senders and stored in every record written by
        /// save and saveMms. The per-row senders use DateTime.Now instead.
        /// </summary>
        private static DateTime time;

        public static DateTime Time
        {
            get { return Send.time; }
            set { Send.time = value; }
        }
        /// <summary>
        /// Refreshed with the remaining row count after rows are removed.
        /// </summary>
        private static Label rowCountlb;

        public static Label RowCountlb
        {
            get { return Send.rowCountlb; }
            set { Send.rowCountlb = value; }
        }
        /// <summary>
        /// Read by getAppellation to choose between the surname alone and the full name.
        /// </summary>
        private static bool isWithFullName;

        public static bool IsWithFullName
        {
            get { return Send.isWithFullName; }
            set { Send.isWithFullName = value; }
        }
        /// <summary>
        /// Prefix put in front of the appellation in sendSMSUseTitle when it is neither null nor
        /// empty.
        /// </summary>
        private static string honorific;

        public static string Honorific
        {
            get { return Send.honorific; }
            set { Send.honorific = value; }
        }
        /// <summary>
        /// Base of the link in sendSMSWithURL. A slash and the two base-62 codes follow it.
        /// </summary>
        private static string url;

        public static string Url
        {
            get { return Send.url; }
            set { Send.url = value; }
        }
        /// <summary>
        /// Encoded by encrypt and placed right after the mobile number's code in each URL message.
        /// </summary>
        private static int wapuserid;

        public static int WapUserId
        {
            get { return Send.wapuserid; }
            set { Send.wapuserid = value; }
        }
        /// <summary>
        /// Supplies the title, file bytes and file name to sendMms. saveMms also reads its FileName
        /// directly.
        /// </summary>
        private static Mms mms;

        public static Mms Mms
        {
            get { return Send.mms; }
            set { Send.mms = value; }
        }

        /// <summary>
        /// Passed to the second server's SMS call and to sendMms. sendMessage and sendMms reset it
        /// to false only when they reach their end without an early return.
        /// </summary>
        private static bool isTimingSend;
        /// <summary>
        /// 是否定时发送
        /// </summary>
        public static bool IsTimingSend
        {
            get { return Send.isTimingSend; }
            set { Send.isTimingSend = value; }
        }

        #endregion
        /// <summary>
        /// 发送短信
        /// </summary>
        public void sendMessage()
        {
            // Sends the same text, with the signature, to every grid number in batches of up to
            // 1000 under one task id. It saves one record for the run when it ends, and also when
            // it stops early after at least one batch has been settled.
            Random r = new Random();
            // The task id is the login user name, then year, month, day, hour, minute, second and
            // millisecond joined without padding, then "_service_" and a random number from 10000
            // to 99999. It names the stored record and the success and fail files.
            string name = string.Format("{0}_{1}{2}{3}{4}{5}{6}{7}_service_{8}", MainForm.getInstance().LoginRecord.Username, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day
                                        , DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond, r.Next(10000, 100000));

            string content = SendMessage.getInstance().getMsgContent();
            if (!"".Equals(Signature))
            {
                content += Signature;
            }
            // phones holds the current batch as "n1,n2,...," with a trailing comma. successNums
            // and failNums collect whole batches in the same form, so save can count them by
            // splitting.
            StringBuilder phones = new StringBuilder();
            StringBuilder successNums = new StringBuilder();
            StringBuilder failNums = new StringBuilder();
            progressBar.Maximum = DataGridView.RowCount;
            // Walks from the last row up. Removing the already-visited tail rows (index i and
            // above) therefore does not shift the rows still to be visited.
            for (int i = DataGridView.RowCount - 1; i >= 0; i--)
            {
                progressBar.Value += 1;
                phones.Append((string) DataGridView[1, i].Value).Append(",");
                // Batch text without the trailing comma. Its Split count is the number of numbers
                // in the batch.
                string substring = phones.ToString().Substring(0, phones.Length - 1);
                // Sends when the batch holds exactly 1000 numbers. phones is emptied after each
                // send, so the count restarts. With 2500 rows this sends 1000 and 1000, and the
                // remaining 500 go out after the loop.
                if (substring.Split(',').Length%1000 == 0)
                {
                    try
                    {
                        // Starts at 1, so a whichserver value other than 0 or 1 leaves the batch
                        // counted as failed. Only the server 1 call also receives IsTimingSend.
                        int value = 1;
                        if (Login.getInstance().whichserver == 0)
                        {
                            value = SMSUtil.sendMessage(content, Time, substring, name);
                        }
                        else if (Login.getInstance().whichserver == 1)
                        {
                            value = SMSUtil.sendJMessage(content, Time, substring, name, IsTimingSend);
                        }
                        // 0 marks the batch as sent. 2 stops the run with a message that the
                        // account channel setup is incomplete. -4 and -5 stop without a message.
                        // Any other code counts the whole batch as failed.
                        if (value == 0)
                        {
                            successNums.Append(phones.ToString());
                        }
                        else if (value == 2)
                        {
                            // The guard skips saving when no batch has been settled yet, so a stop
                            // on the first batch stores no record.
                            if (successNums.Length > 0 || failNums.Length > 0) save(content, name, successNums, failNums);
                            Send.getInstance().Hide();
                            Send.instance = null;
                            MessageBox.Show("帐号通道配置不全，请联系我们！");
                            return;
                        }
                        else if (value == -4)
                        {
                            if (successNums.Length > 0 || failNums.Length > 0) save(content, name, successNums, failNums);
                            Send.getInstance().Hide();
                            instance = null;
                            return;
                        }
                        else if (value == -5)
                        {
                            if (successNums.Length > 0 || failNums.Length > 0) save(content, name, successNums, failNums);
                            Send.getInstance().Hide();
                            instance = null;
                            return;
                        }
                        else
                        {
                            failNums.Append(phones.ToString());
                        }

                        // Removes the rows of this batch, which are every row from the current
                        // bottom of the grid up to row i. A row that fails to be removed is only
                        // logged.
                        for (int j = DataGridView.Rows.Count - 1; j >= i; j--)
                        {
                            try
                            {
                                DataGridView.Rows.RemoveAt(j);
                            }
                            catch (Exception e)
                            {
                                LogUtil.log().Debug(e.Message, e);
                            }
                        }
                        RowCountlb.Text = "当前显示行数：" + DataGridView.RowCount;
                        // Empties the batch so the next 1000 check counts from zero.
                        phones.Remove(0, phones.Length);
                    }
                    catch (Exception e)
                    {
                        // An exception from the send or the grid update ends the run. Batches
                        // already settled are still saved before the form is hidden and the error
                        // is shown over the SendMessage form.
                        if(successNums.Length > 0 || failNums.Length > 0)
                        {
                            save(content,name,successNums,failNums);
                        }
                        Send.getInstance().Hide();
                        instance = null;
                        LogUtil.log().Info(e.Message);
                        MessageBox.Show(SendMessage.getInstance(), e.Message, "错误提示", MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                        return;
                    }
                }
            }
            // Sends the leftover numbers, fewer than 1000, with the same result handling as a full
            // batch. When the row count is a multiple of 1000 nothing is left and this is skipped.
            if (phones.Length > 0)
            {
                try
                {
                    string substring = phones.ToString().Substring(0, phones.Length - 1);
                    int value = 1;
                    if (Login.getInstance().whichserver == 0)
                    {
                        value = SMSUtil.sendMessage(content, Time, substring, name);
                    }
                    else if (Login.getInstance().whichserver == 1)
                    {
                        value = SMSUtil.sendJMessage(content, Time, substring, name, IsTimingSend);
                    }
                    if (value == 0)
                    {
                        successNums.Append(phones.ToString());
                    }
                    else if (value == 2)
                    {
                        if (successNums.Length > 0 || failNums.Length > 0) save(content, name, successNums, failNums);
                        Send.getInstance().Hide();
                        instance = null;
                        MessageBox.Show("帐号通道配置不全，请联系我们！");
                        return;
                    }
                    else if (value == -4)
                    {
                        if (successNums.Length > 0 || failNums.Length > 0) save(content, name, successNums, failNums);
                        Send.getInstance().Hide();
                        instance = null;
                        return;
                    }
                    else if (value == -5)
                    {
                        if (successNums.Length > 0 || failNums.Length > 0) save(content, name, successNums, failNums);
                        Send.getInstance().Hide();
                        instance = null;
                        return;
                    }
                    else
                    {
                        failNums.Append(phones.ToString());
                    }
                    DataGridViewUtil.clearData(DataGridView, RowCountlb);
                }
                catch (Exception e)
                {
                    if (successNums.Length > 0 || failNums.Length > 0)
                    {
                        save(content, name, successNums, failNums);
                    }
                    Send.getInstance().Hide();
                    instance = null;
                    LogUtil.log().Info(e.Message);
                    MessageBox.Show(SendMessage.getInstance(), e.Message, "错误提示", MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    return;
                }
            }
            // Reached after every batch is settled. It saves even when both lists are empty, which
            // stores a record with zero counts.
            save(content, name, successNums, failNums);
            Send.getInstance().Hide();
            instance = null;
            if (IsTimingSend)
            {
                MessageBox.Show(SendMessage.getInstance(), "定时任务已经设置完成，您可以关闭本软件了！\n要查看任务列表，请到网页版中查看，谢谢您的合作！", "发送提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else 
            {
                MessageBox.Show(SendMessage.getInstance(), "发送任务已完成，请查看发送记录", "发送提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // Reset only on this path, so an early return leaves the flag as the caller set it.
            isTimingSend = false;
        }

        /// <summary>
        /// 保持发送记录短信息
        /// </summary>
        public void save(string sms, string taskId, StringBuilder successNums, StringBuilder failNums)
        {
            try
            {
                // Each list ends with a comma, so Split yields one more part than there are
                // numbers. "a,b," gives 3 parts, so 2 numbers. An empty list gives 1 part, so 0.
                int successCount = successNums.ToString().Split(',').Length - 1;
                int failCount = failNums.ToString().Split(',').Length - 1;
                SmsRecord smsRecord = new SmsRecord();
                smsRecord.Time = Time;
                smsRecord.PhoneNumCount = (successCount + failCount);
                smsRecord.Sms = sms;
                smsRecord.SuccessCount = successCount;
                smsRecord.FailCount = failCount;
                smsRecord.TaskId = taskId;
                SmsRecordManager.save(smsRecord);
                // Files go to sendRecord under the application base directory, named by task id
                // plus _success or _fail. The trailing comma is cut before writing.
                string path = AppDomain.CurrentDomain.BaseDirectory;
                if (successNums.Length > 0)
                {
                    OperateText.writeText(string.Format("{0}/sendRecord/{1}_success.txt", path, taskId),
                                          successNums.ToString().Substring(0, successNums.Length - 1));
                }
                if (failNums.Length > 0)
                {
                    OperateText.writeText(string.Format("{0}/sendRecord/{1}_fail.txt", path, taskId),
                                          failNums.ToString().Substring(0, failNums.Length - 1));
                }
            }
            catch (Exception e)
            {
                // A storage failure is reported here but not rethrown, so the calling send method
                // continues with its own closing steps.
                Send.getInstance().Hide();
                instance = null;
                LogUtil.log().Info(e.Message);
                MessageBox.Show(SendMessage.getInstance(), "发送记录存储失败！异常信息:" + e.Message, "错误提示", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 获取称呼
        /// </summary>
        /// <param name="name"></param>
        /// <param name="sex"></param>
        /// <returns></returns>
        public string getAppellation(string name, string sex)
        {
            // Returns "" when name or sex is empty, so the caller adds nothing. Otherwise it
            // returns the name part followed by 先生, or, only when sex is exactly "女", 女士, and
            // always ends in a comma. For name "AB" and sex "女", surname-only gives "A女士," and
            // full name gives "AB女士,".
            string appellation = "";
            if (!name.Equals("") && !sex.Equals(""))
            {
                if (!isWithFullName)
                {
                    // Only the first character of the name is kept.
                    string xing = name.Substring(0, 1);
                    string suffix = "先生,";
                    if (sex.Equals("女"))
                    {
                        suffix = "女士,";
                    }
                    appellation = xing + suffix;
                }
                else
                {
                    string suffix = "先生,";
                    if (sex.Equals("女"))
                    {
                        suffix = "女士,";
                    }
                    appellation = name + suffix;
                }
            }
            return appellation;
        }

        /// <summary>
        /// Sends one personalised message per row: honorific, then appellation, then the shared
        /// text with signature. Each row gets its own task id, send time, record and success or
        /// fail file, so results are saved per number rather than per batch. A row is removed only
        /// after its record is stored.
        /// </summary>
        public void sendSMSUseTitle()
        {
            progressBar.Maximum = dataGridView.RowCount;
            Random r = new Random();
            string sms = SendMessage.getInstance().getMsgContent();
            if (!"".Equals(Signature))
            {
                sms += Signature;
            }
            for (int i = dataGridView.RowCount - 1; i >= 0; i--)
            {
                progressBar.Value += 1;
                // Built per row, so every number has its own task id. The random suffix makes it
                // unlikely that two rows in the same millisecond share an id.
                string name = string.Format("{0}_{1}{2}{3}{4}{5}{6}{7}_service_{8}",
                        MainForm.getInstance().LoginRecord.Username, DateTime.Now.Year, DateTime.Now.Month,
                        DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second,
                        DateTime.Now.Millisecond, r.Next(10000, 100000));

                string username = dataGridView["name", i].Value.ToString();
                string sex = dataGridView["sex", i].Value.ToString();
                string appellation = getAppellation(username, sex);
                string personalSms = "";
                // For example, honorific H, appellation "A先生," and text T give "HA先生,T".
                if (Honorific != null && !Honorific.Equals(""))
                {
                    personalSms = Honorific;
                }
                if (!appellation.Equals(""))
                {
                    personalSms += appellation;
                }
                personalSms += sms;
                // The current moment is used, not the static Time used by the batch senders.
                DateTime time = DateTime.Now;
                string mobile = dataGridView["mobile", i].Value.ToString();
                int value = 1;
                SmsRecord sr = new SmsRecord();
                try
                {
                    if (Login.getInstance().whichserver == 0)
                    {
                        value = SMSUtil.sendMessage(personalSms, time, mobile, name);
                    }
                    else if (Login.getInstance().whichserver == 1)
                    {
                        value = SMSUtil.sendJMessage(personalSms, time, mobile, name, IsTimingSend);
                    }
                    // Same codes as sendMessage: 0 means one success, 2 stops with the channel
                    // message, -4 and -5 stop silently, and anything else means one failed number.
                    // A stop stores nothing for the current row.
                    if (value == 0)
                    {
                        sr.SuccessCount = 1;
                        sr.FailCount = 0;
                    }
                    else if (value == 2)
                    {
                        Send.getInstance().Hide();
                        instance = null;
                        MessageBox.Show("帐号通道配置不全，请联系我们！");
                        return;
                    }
                    else if (value == -4)
                    {
                        Send.getInstance().Hide();
                        instance = null;
                        return;
                    }
                    else if (value == -5)
                    {
                        Send.getInstance().Hide();
                        instance = null;
                        return;
                    }
                    else
                    {
                        sr.SuccessCount = 0;
                        sr.FailCount = 1;
                    }
                    sr.Time = time;
                    sr.PhoneNumCount = 1;
                    sr.Sms = personalSms;
                    sr.TaskId = name;
                    try
                    {
                        SmsRecordManager.save(sr);
                        string path = AppDomain.CurrentDomain.BaseDirectory;
                        if (value == 0)
                        {
                            OperateText.writeText(string.Format("{0}/sendRecord/{1}_success.txt", path, name), mobile);
                        }
                        else
                        {
                            OperateText.writeText(string.Format("{0}/sendRecord/{1}_fail.txt", path, name), mobile);
                        }
                    }
                    catch (Exception e)
                    {
                        // The message has already gone out. When its record cannot be stored, the
                        // user is told, the row stays in the grid and the loop moves on to the next
                        // number.
                        Send.getInstance().Hide();
                        instance = null;
                        LogUtil.log().Debug(e.Message, e);
                        MessageBox.Show(SendMessage.getInstance(), "发送记录存储失败！异常信息:" + e.Message, "错误提示", MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                        continue;
                    }
                    // Removing row i leaves the unvisited rows above it at their current indices.
                    dataGridView.Rows.RemoveAt(i);
                    rowCountlb.Text = "当前显示行数：" + dataGridView.RowCount;
                }
                catch (Exception e)
                {
                    // A send failure or any other exception ends the whole run. Rows already
                    // removed have had their records stored.
                    Send.getInstance().Hide();
                    instance = null;
                    LogUtil.log().Info(e.Message);
                    MessageBox.Show(SendMessage.getInstance(), e.Message, "错误提示", MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    return;
                }
            }
            Send.getInstance().Hide();
            instance = null;
            MessageBox.Show(SendMessage.getInstance(), "发送任务已完成，请查看发送记录", "发送提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// 发送URL短信
        /// </summary>
        public void sendSMSWithURL()
        {
            // Sends one message per row whose text ends with a link built from Url, the base-62
            // code of the mobile number and the code of WapUserId, then the signature. Results are
            // recorded per row as in sendSMSUseTitle, but here a failure to store the record ends
            // the run.
            progressBar.Maximum = dataGridView.RowCount;
            Random r = new Random();
            string signature = "";
            if (!"".Equals(Signature))
            {
                signature = Signature;
            }
            for (int i = dataGridView.RowCount - 1; i >= 0; i--)
            {
                progressBar.Value += 1;
                string name = string.Format("{0}_{1}{2}{3}{4}{5}{6}{7}_service_{8}",
                        MainForm.getInstance().LoginRecord.Username, DateTime.Now.Year, DateTime.Now.Month,
                        DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second,
                        DateTime.Now.Millisecond, r.Next(10000, 100000));
                // Read again for every row, because each row's link is appended to it.
                string content = SendMessage.getInstance().getMsgContent();
                DateTime time = DateTime.Now;
                string mobile = dataGridView["mobile", i].Value.ToString();

                // For example, Url "U", a mobile number encoding to "x", WapUserId 125 encoding to
                // "21" and signature S give the text plus "U/x21S". The two codes are joined with
                // no separator.
                content = content + string.Format("{0}/{1}{2}{3}",
                    Url, encrypt(long.Parse(mobile)), encrypt(WapUserId), signature);

                int value = 1;
                SmsRecord sr = new SmsRecord();
                try
                {
                    if (Login.getInstance().whichserver == 0)
                    {
                        value = SMSUtil.sendMessage(content, time, mobile, name);
                    }
                    else if (Login.getInstance().whichserver == 1)
                    {
                        value = SMSUtil.sendJMessage(content, time, mobile, name, IsTimingSend);
                    }
                    // Codes as in sendMessage, except that code 2 shows its message as a warning
                    // owned by the SendMessage form.
                    if (value == 0)
                    {
                        sr.SuccessCount = 1;
                        sr.FailCount = 0;
                    }
                    else if (value == 2)
                    {
                        Send.getInstance().Hide();
                        instance = null;
                        MessageBox.Show(SendMessage.getInstance(), "帐号通道配置不全，请联系我们！", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    else if (value == -4)
                    {
                        Send.getInstance().Hide();
                        instance = null;
                        return;
                    }
                    else if (value == -5)
                    {
                        Send.getInstance().Hide();
                        instance = null;
                        return;
                    }
                    else
                    {
                        sr.SuccessCount = 0;
                        sr.FailCount = 1;
                    }
                    sr.Time = time;
                    sr.PhoneNumCount = 1;
                    sr.Sms = content;
                    sr.TaskId = name;
                    SmsRecordManager.save(sr);
                    string path = AppDomain.CurrentDomain.BaseDirectory;
                    if (value == 0)
                    {
                        OperateText.writeText(string.Format("{0}/sendRecord/{1}_success.txt", path, name), mobile);
                    }
                    else
                    {
                        OperateText.writeText(string.Format("{0}/sendRecord/{1}_fail.txt", path, name), mobile);
                    }
                    dataGridView.Rows.RemoveAt(i);
                    rowCountlb.Text = "当前显示行数：" + dataGridView.RowCount;
                }
                catch (Exception e)
                {
                    Send.getInstance().Hide();
                    instance = null;
                    LogUtil.log().Info(e.Message);
                    MessageBox.Show(SendMessage.getInstance(), e.Message, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            Send.getInstance().Hide();
            instance = null;
            MessageBox.Show(SendMessage.getInstance(), "发送任务已完成，请查看发送记录", "发送提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Writes a non-negative number in base 62, using digits, then lowercase, then uppercase
        /// letters. It recurses on the quotient and appends the digit for the remainder. 125 gives
        /// quotient 2 and remainder 1, so "21". 62 gives "10". 61 gives "Z".
        /// </summary>
        public string encrypt(long l)
        {
            string s = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            long quotient, remainder;
            if (l < 62L)
            {
                return s.Substring((int)l, 1);
            }
            else if (l >= 62L)
            {
                quotient = l / 62L;
                remainder = l % 62L;
                return encrypt(quotient) + encrypt(remainder);
            }
            return "";
        }

        /// <summary>
        /// Sends the Mms title and file bytes to every grid number in batches of 1000, with the
        /// same batching and row removal as sendMessage, and stores one MmsRecord for the run
        /// through saveMms. SMSUtil.sendMms is called whichever server was chosen at login.
        /// </summary>
        public void sendMms()
        {
            Random r = new Random();
            string name = string.Format("{0}_{1}{2}{3}{4}{5}{6}{7}_service_{8}", MainForm.getInstance().LoginRecord.Username, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day
                                        , DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond, r.Next(10000, 100000));

            byte[] file = Mms.MmsFile;
            string title = Mms.Title;
            string fileName = Mms.FileName;
            StringBuilder phones = new StringBuilder();
            StringBuilder successNums = new StringBuilder();
            StringBuilder failNums = new StringBuilder();
            progressBar.Maximum = DataGridView.RowCount;
            for (int i = DataGridView.RowCount - 1; i >= 0; i--)
            {
                progressBar.Value += 1;
                phones.Append((string)DataGridView[1, i].Value).Append(",");
                string substring = phones.ToString().Substring(0, phones.Length - 1);
                if (substring.Split(',').Length % 1000 == 0)
                {
                    try
                    {
                        int value = SMSUtil.sendMms(title,file,Time, substring, name, IsTimingSend);
                        // In full batches only -3 (account locked) and -4 stop the run. Any other
                        // nonzero code counts the batch as failed.
                        if (value == 0)
                        {
                            successNums.Append(phones.ToString());
                        }
                        else if (value == -3)
                        {
                            if (successNums.Length > 0 || failNums.Length > 0) saveMms(title, name, successNums, failNums, fileName);
                            Send.getInstance().Hide();
                            instance = null;
                            MessageBox.Show("彩信账户被锁定！");
                            return;
                        }
                        else if (value == -4)
                        {
                            if (successNums.Length > 0 || failNums.Length > 0) saveMms(title, name, successNums, failNums, fileName);
                            Send.getInstance().Hide();
                            instance = null;
                            return;
                        }
                        else
                        {
                            failNums.Append(phones.ToString());
                        }

                        for (int j = DataGridView.Rows.Count - 1; j >= i; j--)
                        {
                            try
                            {
                                DataGridView.Rows.RemoveAt(j);
                            }
                            catch (Exception e)
                            {
                                LogUtil.log().Debug(e.Message, e);
                            }
                        }
                        RowCountlb.Text = "当前显示行数：" + DataGridView.RowCount;
                        phones.Remove(0, phones.Length);
                    }
                    catch (Exception e)
                    {
                        if (successNums.Length > 0 || failNums.Length > 0)
                        {
                            saveMms(title, name, successNums, failNums, fileName);
                        }
                        Send.getInstance().Hide();
                        LogUtil.log().Info(e.Message);
                        MessageBox.Show(SendMms.getInstance(), e.Message,"温馨提示", MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                        instance = null;
                        return;
                    }
                }
            }
            if (phones.Length > 0)
            {
                try
                {
                    string substring = phones.ToString().Substring(0, phones.Length - 1);
                    int value = SMSUtil.sendMms(title, file, Time, substring, name, IsTimingSend);
                    // The last batch also stops on -1 (MMS account does not exist) and -2 (wrong
                    // password), each with a warning owned by the SendMms form.
                    if (value == 0)
                    {
                        successNums.Append(phones.ToString());
                    }
                    else if (value == -1)
                    {
                        if (successNums.Length > 0 || failNums.Length > 0) saveMms(title, name, successNums, failNums, fileName);
                        Send.getInstance().Hide();
                        instance = null;
                        MessageBox.Show(SendMms.getInstance(), "彩信账户不存在！", "温馨提示", MessageBoxButtons.OK,
                                      MessageBoxIcon.Warning);
                        return;
                    }
                    else if (value == -2)
                    {
                        if (successNums.Length > 0 || failNums.Length > 0) saveMms(title, name, successNums, failNums, fileName);
                        Send.getInstance().Hide();
                        instance = null;
                        MessageBox.Show(SendMms.getInstance(), "彩信账户密码错误！", "温馨提示", MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);
                        return;
                    }
                    else if (value == -3)
                    {
                        if (successNums.Length > 0 || failNums.Length > 0) saveMms(title, name, successNums, failNums, fileName);
                        Send.getInstance().Hide();
                        instance = null;
                        MessageBox.Show(SendMms.getInstance(), "彩信账户被锁定！", "温馨提示", MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);
                        return;
                    }
                    else if (value == -4)
                    {
                        if (successNums.Length > 0 || failNums.Length > 0) saveMms(title, name, successNums, failNums, fileName);
                        Send.getInstance().Hide();
                        instance = null;
                        return;
                    }
                    else
                    {
                        failNums.Append(phones.ToString());
                    }
                    DataGridViewUtil.clearData(DataGridView, RowCountlb);
                }
                catch (Exception e)
                {
                    if (successNums.Length > 0 || failNums.Length > 0)
                    {
                        saveMms(title, name, successNums, failNums, fileName);
                    }
                    Send.getInstance().Hide();
                    instance = null;
                    LogUtil.log().Info(e.Message);
                    MessageBox.Show(SendMms.getInstance(), e.Message, "温馨提示", MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    return;
                }
            }
            // Runs even when nothing was sent, storing a record with zero counts.
            saveMms(title, name, successNums, failNums, fileName);
            // saveMms hides the form and clears instance itself when storage fails. This block
            // only acts when instance is still set, so getInstance does not build a new form just
            // to hide it.
            if (instance != null)
            {
                Send.getInstance().Hide();
                instance = null;
            }
            if (IsTimingSend)
            {
                MessageBox.Show(SendMms.getInstance(), "定时任务已经设置完成，您可以关闭本软件了！\n要查看任务列表，请到网页版中查看，谢谢您的合作！", "发送提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                MessageBox.Show(SendMms.getInstance(), "发送任务已完成，请查看发送记录", "发送提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            isTimingSend = false;
        }

        /// <summary>
        /// 保持发送记录彩信息
        /// </summary>
        public void saveMms(string title, string taskId, StringBuilder successNums, StringBuilder failNums, string fileName)
        {
            try
            {
                // Counts exactly as save does. It also passes 2 and the current Mms file name to
                // MmsManager.Update, and writes its files under Application.StartupPath.
                int successCount = successNums.ToString().Split(',').Length - 1;
                int failCount = failNums.ToString().Split(',').Length - 1;
                MmsRecord mmsRecord = new MmsRecord();
                mmsRecord.Time = Time;
                mmsRecord.Count = (successCount + failCount);
                mmsRecord.Title = title;
                mmsRecord.SuccessCount = successCount;
                mmsRecord.FailCount = failCount;
                mmsRecord.TaskId = taskId;
                mmsRecord.FileName = fileName;
                MmsRecordManager.save(mmsRecord);
                MmsManager.Update(2, mms.FileName);
                string path = Application.StartupPath;
                if (successNums.Length > 0)
                {
                    OperateText.writeText(string.Format("{0}/sendRecord/{1}_success.txt", path, taskId),
                                          successNums.ToString().Substring(0, successNums.Length - 1));
                }
                if (failNums.Length > 0)
                {
                    OperateText.writeText(string.Format("{0}/sendRecord/{1}_fail.txt", path, taskId),
                                          failNums.ToString().Substring(0, failNums.Length - 1));
                }
            }
            catch (Exception e)
            {
                // Checks instance first, so a failure here does not make getInstance create a new
                // form only to hide it.
                if (instance != null)
                {
                    Send.getInstance().Hide();
                    instance = null;
                }
                LogUtil.log().Info(e.Message);
                MessageBox.Show(SendMms.getInstance(), "发送记录存储失败！", "温馨提示", MessageBoxButtons.OK,
                MessageBoxIcon.Error);
            }
        }

    }
}
