/*
 * Main window kept as a single instance, shown by Login after a successful login. Its menu items
 * swap a view into the content panel, open the MMS list window for a category, or show the balance
 * and account dialogs. The balance call picks the old-system or new-system API from Login's
 * whichserver field. Closing this window exits the application.
 */
using System;
using System.Windows.Forms;
using SMSClient.model;
using SMSClient.util;

namespace SMSClient.view
{
    /// <summary>
    /// 主窗口：菜单打开各个功能，内容区一次放一个功能界面；关闭主窗口即退出程序
    /// </summary>
    public class MainForm : Form
    {
        private static MainForm instance = null;

        #region ui

        private MenuStrip menuStrip1;
        private ToolStripMenuItem smsmi;
        private ToolStripMenuItem mmsmi;
        private ToolStripMenuItem sendmmsmi;
        private ToolStripMenuItem sentmmsmi;
        private ToolStripMenuItem illegalmmsmi;
        private ToolStripMenuItem draftmmsmi;
        private ToolStripMenuItem accountmi;
        private ToolStripMenuItem balancemi;
        private ToolStripMenuItem accountinfomi;
        private ToolStripMenuItem wapadminmi;
        private Panel contentpanel;

        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.smsmi = new System.Windows.Forms.ToolStripMenuItem();
            this.mmsmi = new System.Windows.Forms.ToolStripMenuItem();
            this.sendmmsmi = new System.Windows.Forms.ToolStripMenuItem();
            this.sentmmsmi = new System.Windows.Forms.ToolStripMenuItem();
            this.illegalmmsmi = new System.Windows.Forms.ToolStripMenuItem();
            this.draftmmsmi = new System.Windows.Forms.ToolStripMenuItem();
            this.accountmi = new System.Windows.Forms.ToolStripMenuItem();
            this.balancemi = new System.Windows.Forms.ToolStripMenuItem();
            this.accountinfomi = new System.Windows.Forms.ToolStripMenuItem();
            this.wapadminmi = new System.Windows.Forms.ToolStripMenuItem();
            this.contentpanel = new System.Windows.Forms.Panel();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smsmi,
            this.mmsmi,
            this.accountmi,
            this.wapadminmi});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(760, 24);
            // 
            // smsmi
            // 
            this.smsmi.Name = "smsmi";
            this.smsmi.Text = "发送短信";
            this.smsmi.Click += new System.EventHandler(this.smsmi_Click);
            // 
            // mmsmi
            // 
            this.mmsmi.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sendmmsmi,
            this.sentmmsmi,
            this.illegalmmsmi,
            this.draftmmsmi});
            this.mmsmi.Name = "mmsmi";
            this.mmsmi.Text = "彩信";
            // 
            // sendmmsmi
            // 
            this.sendmmsmi.Name = "sendmmsmi";
            this.sendmmsmi.Text = "发送彩信";
            this.sendmmsmi.Click += new System.EventHandler(this.sendmmsmi_Click);
            // 
            // sentmmsmi
            // 
            this.sentmmsmi.Name = "sentmmsmi";
            this.sentmmsmi.Tag = 1;
            this.sentmmsmi.Text = "已发彩信";
            this.sentmmsmi.Click += new System.EventHandler(this.mmslist_Click);
            // 
            // illegalmmsmi
            // 
            this.illegalmmsmi.Name = "illegalmmsmi";
            this.illegalmmsmi.Tag = 2;
            this.illegalmmsmi.Text = "非法彩信";
            this.illegalmmsmi.Click += new System.EventHandler(this.mmslist_Click);
            // 
            // draftmmsmi
            // 
            this.draftmmsmi.Name = "draftmmsmi";
            this.draftmmsmi.Tag = 3;
            this.draftmmsmi.Text = "草稿箱";
            this.draftmmsmi.Click += new System.EventHandler(this.mmslist_Click);
            // 
            // accountmi
            // 
            this.accountmi.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.balancemi,
            this.accountinfomi});
            this.accountmi.Name = "accountmi";
            this.accountmi.Text = "账户";
            // 
            // balancemi
            // 
            this.balancemi.Name = "balancemi";
            this.balancemi.Text = "账户余额";
            this.balancemi.Click += new System.EventHandler(this.balancemi_Click);
            // 
            // accountinfomi
            // 
            this.accountinfomi.Name = "accountinfomi";
            this.accountinfomi.Text = "通道信息";
            this.accountinfomi.Click += new System.EventHandler(this.accountinfomi_Click);
            // 
            // wapadminmi
            // 
            this.wapadminmi.Name = "wapadminmi";
            this.wapadminmi.Text = "WAP管理";
            this.wapadminmi.Click += new System.EventHandler(this.wapadminmi_Click);
            // 
            // contentpanel
            // 
            this.contentpanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentpanel.Name = "contentpanel";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(760, 520);
            this.Controls.Add(this.contentpanel);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "短信客户端";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private MainForm()
        {
            InitializeComponent();
        }

        public static MainForm getInstance()
        {
            if (instance == null)
            {
                instance = new MainForm();
            }
            return instance;
        }

        /// <summary>
        /// Set by Login after a successful login; null before that.
        /// </summary>
        private LoginRecord loginRecord;

        /// <summary>
        /// 当前登录的账号
        /// </summary>
        public LoginRecord LoginRecord
        {
            get { return loginRecord; }
            set { loginRecord = value; }
        }

        /// <summary>
        /// 在内容区显示一个功能界面
        /// </summary>
        private void show(Control control)
        {
            // Removed views are not disposed, so the singleton views keep their state when shown
            // again. WapAdmin is created fresh each time.
            contentpanel.Controls.Clear();
            control.Dock = DockStyle.Fill;
            contentpanel.Controls.Add(control);
        }

        public void showWapAdmin()
        {
            show(new WapAdmin());
        }

        public void showSendMms()
        {
            show(SendMms.getInstance());
        }

        private void smsmi_Click(object sender, EventArgs e)
        {
            show(SendMessage.getInstance());
        }

        private void sendmmsmi_Click(object sender, EventArgs e)
        {
            showSendMms();
        }

        private void mmslist_Click(object sender, EventArgs e)
        {
            try
            {
                // The menu item's Tag (1 sent, 2 illegal, 3 drafts, set in InitializeComponent) is
                // unboxed as int to pick the list. A Tag of any other type makes the cast throw
                // into the catch below.
                new MmsDataInfoRecord((int)((ToolStripItem)sender).Tag).Show(this);
            }
            catch (Exception ex)
            {
                LogUtil.log().Info(ex.Message);
                MessageBox.Show(this, "打开彩信列表失败！异常信息:" + ex.Message, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void balancemi_Click(object sender, EventArgs e)
        {
            int balance = Login.getInstance().whichserver == 0 ? SMSUtil.getBalance() : SMSUtil.getJBalance();
            // A negative balance skips the update, so the dialog shows whatever value it held
            // before.
            if (balance >= 0)
            {
                AboutBalance.getInstance().setBalance(balance.ToString());
            }
            AboutBalance.getInstance().ShowDialog(this);
        }

        private void accountinfomi_Click(object sender, EventArgs e)
        {
            AccountInfo.getInstance().ShowDialog(this);
        }

        private void wapadminmi_Click(object sender, EventArgs e)
        {
            showWapAdmin();
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Needed because Login is only hidden. Application.Exit closes every open form and
            // ends the message loop.
            Application.Exit();
        }
    }
}
