/*
 * Shows a small tool window with a 4 by 4 table: a header row, then rows captioned 移动, 联通 and 电信,
 * holding the yd, lt and dx labels for the channel name, message length and billing length. One
 * shared instance comes from getInstance, and callers fill the nine value labels through setters
 * that only assign text.
 */
using System.Windows.Forms;

namespace SMSClient.view
{
    /// <summary>
    /// 账户通道信息：移动、联通、电信三个通道的名称、短信长度和计费长度
    /// </summary>
    public class AccountInfo : Form
    {
        private static AccountInfo instance = null;

        #region ui

        private TableLayoutPanel tableLayoutPanel1;
        private Label ydtdlb;
        private Label lttdlb;
        private Label dxtdlb;
        private Label ydMsgLenlb;
        private Label ltMsgLenlb;
        private Label dxMsgLenlb;
        private Label ydJifeiLenlb;
        private Label ltJifeiLenlb;
        private Label dxJifeiLenlb;

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ydtdlb = new System.Windows.Forms.Label();
            this.lttdlb = new System.Windows.Forms.Label();
            this.dxtdlb = new System.Windows.Forms.Label();
            this.ydMsgLenlb = new System.Windows.Forms.Label();
            this.ltMsgLenlb = new System.Windows.Forms.Label();
            this.dxMsgLenlb = new System.Windows.Forms.Label();
            this.ydJifeiLenlb = new System.Windows.Forms.Label();
            this.ltJifeiLenlb = new System.Windows.Forms.Label();
            this.dxJifeiLenlb = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.Controls.Add(new Label() { Text = "通道", AutoSize = true }, 0, 0);
            this.tableLayoutPanel1.Controls.Add(new Label() { Text = "通道名称", AutoSize = true }, 1, 0);
            this.tableLayoutPanel1.Controls.Add(new Label() { Text = "短信长度", AutoSize = true }, 2, 0);
            this.tableLayoutPanel1.Controls.Add(new Label() { Text = "计费长度", AutoSize = true }, 3, 0);
            this.tableLayoutPanel1.Controls.Add(new Label() { Text = "移动", AutoSize = true }, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.ydtdlb, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.ydMsgLenlb, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.ydJifeiLenlb, 3, 1);
            this.tableLayoutPanel1.Controls.Add(new Label() { Text = "联通", AutoSize = true }, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lttdlb, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.ltMsgLenlb, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.ltJifeiLenlb, 3, 2);
            this.tableLayoutPanel1.Controls.Add(new Label() { Text = "电信", AutoSize = true }, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.dxtdlb, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.dxMsgLenlb, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.dxJifeiLenlb, 3, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(12);
            // 
            // value labels
            // 
            this.ydtdlb.AutoSize = true;
            this.lttdlb.AutoSize = true;
            this.dxtdlb.AutoSize = true;
            this.ydMsgLenlb.AutoSize = true;
            this.ltMsgLenlb.AutoSize = true;
            this.dxMsgLenlb.AutoSize = true;
            this.ydJifeiLenlb.AutoSize = true;
            this.ltJifeiLenlb.AutoSize = true;
            this.dxJifeiLenlb.AutoSize = true;
            // 
            // AccountInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(422, 150);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "AccountInfo";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "账户通道信息";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Private, so getInstance is the only way to obtain the form.
        /// </summary>
        private AccountInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates the form on the first call and returns that same object on every later call.
        /// </summary>
        public static AccountInfo getInstance()
        {
            if (instance == null)
            {
                instance = new AccountInfo();
            }
            return instance;
        }

        public void Setydtd(string value) { ydtdlb.Text = value; }
        public void Setlttd(string value) { lttdlb.Text = value; }
        public void Setdxtd(string value) { dxtdlb.Text = value; }
        public void SetydMsgLen(string value) { ydMsgLenlb.Text = value; }
        public void SetltMsgLen(string value) { ltMsgLenlb.Text = value; }
        public void SetdxMsgLen(string value) { dxMsgLenlb.Text = value; }
        public void SetydJifeiLen(string value) { ydJifeiLenlb.Text = value; }
        public void SetltJifeiLen(string value) { ltJifeiLenlb.Text = value; }
        public void SetdxJifeiLen(string value) { dxJifeiLenlb.Text = value; }
    }
}
