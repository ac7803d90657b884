/*
 * A single shared user control for sending an MMS. It collects recipient rows in a grid, either
 * from a typed number or from an Excel import, and previews an Mms handed in by setPrvView one
 * frame at a time. On send it passes the message, the grid, the row-count label and the timing
 * choice to Send's static properties, then shows Send and calls sendMms.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SMSClient.model;
using SMSClient.util;

namespace SMSClient.view
{
    /// <summary>
    /// 发送彩信：号码表格、从彩信列表加入的彩信预览、定时发送
    /// </summary>
    public class SendMms : UserControl
    {
        private static SendMms instance = null;

        #region ui

        private DataGridView dataGridView1;
        private Label rowCountlb;
        private Label label1;
        private TextBox numbertb;
        private Button addbtn;
        private Button importbtn;
        private Label titlelb;
        private ListBox framelb;
        private PictureBox picturebox;
        private TextBox wordstb;
        private CheckBox timingcb;
        private DateTimePicker timedtp;
        private Button sendbtn;

        private void InitializeComponent()
        {
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.rowCountlb = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.numbertb = new System.Windows.Forms.TextBox();
            this.addbtn = new System.Windows.Forms.Button();
            this.importbtn = new System.Windows.Forms.Button();
            this.titlelb = new System.Windows.Forms.Label();
            this.framelb = new System.Windows.Forms.ListBox();
            this.picturebox = new System.Windows.Forms.PictureBox();
            this.wordstb = new System.Windows.Forms.TextBox();
            this.timingcb = new System.Windows.Forms.CheckBox();
            this.timedtp = new System.Windows.Forms.DateTimePicker();
            this.sendbtn = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picturebox)).BeginInit();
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
            // titlelb
            // 
            this.titlelb.AutoSize = true;
            this.titlelb.Location = new System.Drawing.Point(445, 70);
            this.titlelb.Name = "titlelb";
            this.titlelb.Text = "彩信标题：（请在彩信列表中选择要发送的彩信）";
            // 
            // framelb
            // 
            this.framelb.Location = new System.Drawing.Point(445, 90);
            this.framelb.Name = "framelb";
            this.framelb.Size = new System.Drawing.Size(100, 160);
            this.framelb.TabIndex = 4;
            this.framelb.SelectedIndexChanged += new System.EventHandler(this.framelb_SelectedIndexChanged);
            // 
            // picturebox
            // 
            this.picturebox.Location = new System.Drawing.Point(555, 90);
            this.picturebox.Name = "picturebox";
            this.picturebox.Size = new System.Drawing.Size(185, 100);
            this.picturebox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // wordstb
            // 
            this.wordstb.Location = new System.Drawing.Point(555, 195);
            this.wordstb.Multiline = true;
            this.wordstb.Name = "wordstb";
            this.wordstb.ReadOnly = true;
            this.wordstb.Size = new System.Drawing.Size(185, 55);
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
            // sendbtn
            // 
            this.sendbtn.Location = new System.Drawing.Point(445, 300);
            this.sendbtn.Name = "sendbtn";
            this.sendbtn.Size = new System.Drawing.Size(90, 25);
            this.sendbtn.TabIndex = 7;
            this.sendbtn.Text = "发送";
            this.sendbtn.Click += new System.EventHandler(this.sendbtn_Click);
            // 
            // SendMms
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.rowCountlb);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numbertb);
            this.Controls.Add(this.addbtn);
            this.Controls.Add(this.importbtn);
            this.Controls.Add(this.titlelb);
            this.Controls.Add(this.framelb);
            this.Controls.Add(this.picturebox);
            this.Controls.Add(this.wordstb);
            this.Controls.Add(this.timingcb);
            this.Controls.Add(this.timedtp);
            this.Controls.Add(this.sendbtn);
            this.Name = "SendMms";
            this.Size = new System.Drawing.Size(760, 470);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picturebox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Set only by setPrvView and null until then, which sendbtn_Click checks before sending.
        /// </summary>
        private Mms mms;

        private SendMms()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates the control on the first call and returns that same object afterwards, so the
        /// grid rows and the previewed Mms stay between uses.
        /// </summary>
        public static SendMms getInstance()
        {
            if (instance == null)
            {
                instance = new SendMms();
            }
            return instance;
        }

        /// <summary>
        /// 把导入的号码行加到表格后面
        /// </summary>
        public void fillDataGrideView(List<string[]> rows)
        {
            DataGridViewUtil.addRows(dataGridView1, rowCountlb, rows);
        }

        /// <summary>
        /// 预览要发送的彩信：标题和每一帧的停留秒数、文字、图片
        /// </summary>
        public void setPrvView(Mms mms)
        {
            this.mms = mms;
            titlelb.Text = "彩信标题：" + mms.Title;
            framelb.Items.Clear();
            for (int i = 0; i < mms.MmsFrames.Count; i++)
            {
                // Frames are listed from 1. For example, index 0 with Time 5 shows "第1帧 5秒". The
                // cast requires every entry of MmsFrames to be an MmsFrame.
                framelb.Items.Add(string.Format("第{0}帧 {1}秒", i + 1, ((MmsFrame)mms.MmsFrames[i]).Time));
            }
            if (framelb.Items.Count > 0)
            {
                // Setting the index raises SelectedIndexChanged, which fills the text box and
                // picture for the first frame.
                framelb.SelectedIndex = 0;
            }
        }

        private void framelb_SelectedIndexChanged(object sender, EventArgs e)
        {
            MmsFrame frame = (MmsFrame)mms.MmsFrames[framelb.SelectedIndex];
            wordstb.Text = frame.Words;
            picturebox.Image = null;
            if (frame.Picture_path != null && File.Exists(frame.Picture_path))
            {
                // Loading from a copy of the bytes in memory, not from the path, means the image
                // file is not left open while the picture is shown.
                picturebox.Image = Image.FromStream(new MemoryStream(File.ReadAllBytes(frame.Picture_path)));
            }
        }

        private void addbtn_Click(object sender, EventArgs e)
        {
            // Typed numbers become rows through numberRows and are appended the same way as
            // imported rows. The box is cleared afterwards.
            fillDataGrideView(DataGridViewUtil.numberRows(numbertb.Text));
            numbertb.Text = "";
        }

        private void importbtn_Click(object sender, EventArgs e)
        {
            // The import window is shown with this control as owner.
            new ImportNumFromExcel(true).Show(this);
        }

        private void sendbtn_Click(object sender, EventArgs e)
        {
            if (mms == null)
            {
                MessageBox.Show(this, "请先在彩信列表中选择要发送的彩信", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (dataGridView1.RowCount == 0)
            {
                MessageBox.Show(this, "请先添加要发送的号码", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Send.Mms = mms;
            Send.DataGridView = dataGridView1;
            Send.RowCountlb = rowCountlb;
            Send.IsTimingSend = timingcb.Checked;
            // Without timed sending, the current time is passed as the send time.
            Send.Time = timingcb.Checked ? timedtp.Value : DateTime.Now;
            // Every Send property is assigned before the window is shown and sendMms is called.
            Send.getInstance().Show();
            Send.getInstance().sendMms();
        }
    }
}
