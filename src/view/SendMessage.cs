/*
 * Short-message sending view, kept as a single instance and placed in MainForm's content panel.
 * Numbers go into the grid by typing or through the Excel import window, which calls back into
 * fillDataGrideView. Every send path first runs prepareSend. It validates the grid and content,
 * loads the signature, and copies the grid, row label, timing flag and send time into Send's
 * static fields. The Send window is then shown and one of its send methods runs. The URL path
 * takes two steps: the URL dialog opens, and it later calls sendSMSWithURL, which validates again
 * before sending.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SMSClient.manager;
using SMSClient.model;
using SMSClient.util;

namespace SMSClient.view
{
    /// <summary>
    /// 发送短信：号码表格（手工添加或从Excel导入）、短信内容、定时发送、个性化称呼发送和带网址发送
    /// </summary>
    public class SendMessage : UserControl
    {
        private static SendMessage instance = null;

        #region ui

        private DataGridView dataGridView1;
        private Label rowCountlb;
        private Label label1;
        private TextBox numbertb;
        private Button addbtn;
        private Button importbtn;
        private Label label2;
        private TextBox contenttb;
        private CheckBox timingcb;
        private DateTimePicker timedtp;
        private CheckBox titlecb;
        private Label label3;
        private TextBox honorifictb;
        private CheckBox fullnamecb;
        private Button sendbtn;
        private Button urlbtn;

        private void InitializeComponent()
        {
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.rowCountlb = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.numbertb = new System.Windows.Forms.TextBox();
            this.addbtn = new System.Windows.Forms.Button();
            this.importbtn = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.contenttb = new System.Windows.Forms.TextBox();
            this.timingcb = new System.Windows.Forms.CheckBox();
            this.timedtp = new System.Windows.Forms.DateTimePicker();
            this.titlecb = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.honorifictb = new System.Windows.Forms.TextBox();
            this.fullnamecb = new System.Windows.Forms.CheckBox();
            this.sendbtn = new System.Windows.Forms.Button();
            this.urlbtn = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.Columns.Add("name", "姓名");
            this.dataGridView1.Columns.Add("mobile", "手机号码");
            this.dataGridView1.Columns.Add("sex", "性别");
            this.dataGridView1.Columns.Add("birthday", "生日");
            this.dataGridView1.Columns.Add("company", "公司");
            this.dataGridView1.Columns.Add("position", "职位");
            this.dataGridView1.Columns.Add("other", "备注");
            this.dataGridView1.Location = new System.Drawing.Point(10, 10);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(420, 420);
            this.dataGridView1.TabIndex = 0;
            // 
            // rowCountlb
            // 
            this.rowCountlb.AutoSize = true;
            this.rowCountlb.Location = new System.Drawing.Point(10, 440);
            this.rowCountlb.Name = "rowCountlb";
            this.rowCountlb.Text = "当前显示行数：0";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(445, 14);
            this.label1.Name = "label1";
            this.label1.Text = "号码：";
            // 
            // numbertb
            // 
            this.numbertb.Location = new System.Drawing.Point(490, 10);
            this.numbertb.Name = "numbertb";
            this.numbertb.Size = new System.Drawing.Size(150, 21);
            this.numbertb.TabIndex = 1;
            // 
            // addbtn
            // 
            this.addbtn.Location = new System.Drawing.Point(650, 9);
            this.addbtn.Name = "addbtn";
            this.addbtn.Size = new System.Drawing.Size(90, 23);
            this.addbtn.TabIndex = 2;
            this.addbtn.Text = "添加号码";
            this.addbtn.Click += new System.EventHandler(this.addbtn_Click);
            // 
            // importbtn
            // 
            this.importbtn.Location = new System.Drawing.Point(650, 38);
            this.importbtn.Name = "importbtn";
            this.importbtn.Size = new System.Drawing.Size(90, 23);
            this.importbtn.TabIndex = 3;
            this.importbtn.Text = "从Excel导入";
            this.importbtn.Click += new System.EventHandler(this.importbtn_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(445, 70);
            this.label2.Name = "label2";
            this.label2.Text = "短信内容：";
            // 
            // contenttb
            // 
            this.contenttb.Location = new System.Drawing.Point(445, 90);
            this.contenttb.Multiline = true;
            this.contenttb.Name = "contenttb";
            this.contenttb.Size = new System.Drawing.Size(295, 160);
            this.contenttb.TabIndex = 4;
            // 
            // timingcb
            // 
            this.timingcb.AutoSize = true;
            this.timingcb.Location = new System.Drawing.Point(445, 262);
            this.timingcb.Name = "timingcb";
            this.timingcb.TabIndex = 5;
            this.timingcb.Text = "定时发送";
            // 
            // timedtp
            // 
            this.timedtp.CustomFormat = "yyyy-MM-dd HH:mm";
            this.timedtp.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.timedtp.Location = new System.Drawing.Point(540, 260);
            this.timedtp.Name = "timedtp";
            this.timedtp.Size = new System.Drawing.Size(200, 21);
            this.timedtp.TabIndex = 6;
            // 
            // titlecb
            // 
            this.titlecb.AutoSize = true;
            this.titlecb.Location = new System.Drawing.Point(445, 295);
            this.titlecb.Name = "titlecb";
            this.titlecb.TabIndex = 7;
            this.titlecb.Text = "个性化称呼发送（按姓名、性别列）";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(445, 325);
            this.label3.Name = "label3";
            this.label3.Text = "称呼前缀：";
            // 
            // honorifictb
            // 
            this.honorifictb.Location = new System.Drawing.Point(520, 321);
            this.honorifictb.Name = "honorifictb";
            this.honorifictb.Size = new System.Drawing.Size(100, 21);
            this.honorifictb.TabIndex = 8;
            this.honorifictb.Text = "尊敬的";
            // 
            // fullnamecb
            // 
            this.fullnamecb.AutoSize = true;
            this.fullnamecb.Location = new System.Drawing.Point(630, 323);
            this.fullnamecb.Name = "fullnamecb";
            this.fullnamecb.TabIndex = 9;
            this.fullnamecb.Text = "使用全名";
            // 
            // sendbtn
            // 
            this.sendbtn.Location = new System.Drawing.Point(445, 365);
            this.sendbtn.Name = "sendbtn";
            this.sendbtn.Size = new System.Drawing.Size(90, 25);
            this.sendbtn.TabIndex = 10;
            this.sendbtn.Text = "发送";
            this.sendbtn.Click += new System.EventHandler(this.sendbtn_Click);
            // 
            // urlbtn
            // 
            this.urlbtn.Location = new System.Drawing.Point(550, 365);
            this.urlbtn.Name = "urlbtn";
            this.urlbtn.Size = new System.Drawing.Size(90, 25);
            this.urlbtn.TabIndex = 11;
            this.urlbtn.Text = "带网址发送";
            this.urlbtn.Click += new System.EventHandler(this.urlbtn_Click);
            // 
            // SendMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.rowCountlb);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numbertb);
            this.Controls.Add(this.addbtn);
            this.Controls.Add(this.importbtn);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.contenttb);
            this.Controls.Add(this.timingcb);
            this.Controls.Add(this.timedtp);
            this.Controls.Add(this.titlecb);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.honorifictb);
            this.Controls.Add(this.fullnamecb);
            this.Controls.Add(this.sendbtn);
            this.Controls.Add(this.urlbtn);
            this.Name = "SendMessage";
            this.Size = new System.Drawing.Size(760, 470);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private SendMessage()
        {
            InitializeComponent();
        }

        public static SendMessage getInstance()
        {
            if (instance == null)
            {
                instance = new SendMessage();
            }
            return instance;
        }

        /// <summary>
        /// 每条短信的字数，取登录时平台给出的（移动通道）短信长度
        /// </summary>
        public static int MsgLen
        {
            // Index 0 of the length array held by SMSUtil, read on every access.
            get { return SMSUtil.MsgLen[0]; }
        }

        public string getMsgContent()
        {
            return contenttb.Text;
        }

        /// <summary>
        /// 号码在黑名单中返回 true
        /// </summary>
        public bool checkBlackList(string phone, List<BlackList> blackLists)
        {
            // Linear scan with exact string equality and no trimming or normalising, so a number
            // written with spaces or a country prefix does not match.
            foreach (BlackList blackList in blackLists)
            {
                if (phone.Equals(blackList.Phone))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 把导入的号码行加到表格后面
        /// </summary>
        public void fillDataGrideView(List<string[]> rows)
        {
            DataGridViewUtil.addRows(dataGridView1, rowCountlb, rows);
        }

        private void addbtn_Click(object sender, EventArgs e)
        {
            // DataGridViewUtil turns the typed text into grid rows, then the box is cleared for
            // the next entry.
            fillDataGrideView(DataGridViewUtil.numberRows(numbertb.Text));
            numbertb.Text = "";
        }

        private void importbtn_Click(object sender, EventArgs e)
        {
            new ImportNumFromExcel(false).Show(this);
        }

        /// <summary>
        /// 检查号码和内容，设置发送窗口要用的表格、时间和签名
        /// </summary>
        private bool prepareSend()
        {
            if (dataGridView1.RowCount == 0)
            {
                MessageBox.Show(this, "请先添加要发送的号码", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (getMsgContent().Trim().Equals(""))
            {
                MessageBox.Show(this, "请输入短信内容", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            try
            {
                Signature signature = SignatureManager.findSignatureEntity();
                // No signature record gives an empty signature. A lookup error is logged and also
                // gives an empty one, so sending continues either way.
                Send.Signature = signature == null ? "" : signature.Content;
            }
            catch (Exception ex)
            {
                LogUtil.log().Info(ex.Message);
                Send.Signature = "";
            }
            Send.DataGridView = dataGridView1;
            Send.RowCountlb = rowCountlb;
            Send.IsTimingSend = timingcb.Checked;
            // Without timing, the send time is the moment of clicking.
            Send.Time = timingcb.Checked ? timedtp.Value : DateTime.Now;
            return true;
        }

        private void sendbtn_Click(object sender, EventArgs e)
        {
            if (!prepareSend())
            {
                return;
            }
            Send.getInstance().Show();
            if (titlecb.Checked)
            {
                // The honorific and full-name flag are set only on this path, so plain sends leave
                // their earlier values in Send unchanged.
                Send.Honorific = honorifictb.Text.Trim();
                Send.IsWithFullName = fullnamecb.Checked;
                Send.getInstance().sendSMSUseTitle();
            }
            else
            {
                Send.getInstance().sendMessage();
            }
        }

        private void urlbtn_Click(object sender, EventArgs e)
        {
            if (!prepareSend())
            {
                return;
            }
            SendMessageWithURL sendMessageWithURL = new SendMessageWithURL();
            // The dialog receives the content length and signature as they are at this click.
            sendMessageWithURL.setWordCount(getMsgContent().Length);
            sendMessageWithURL.setSignature(Send.Signature);
            sendMessageWithURL.Show(this);
        }

        /// <summary>
        /// 带网址发送：url 为压缩后的网址，wapUserId 为网址中 /index/ 后的用户编号
        /// </summary>
        public void sendSMSWithURL(string url, int wapUserId)
        {
            // Validated again because the grid, content or timing may have changed while the URL
            // dialog was open.
            if (!prepareSend())
            {
                return;
            }
            Send.Url = url;
            Send.WapUserId = wapUserId;
            Send.getInstance().Show();
            Send.getInstance().sendSMSWithURL();
        }
    }
}
