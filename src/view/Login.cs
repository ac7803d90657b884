/*
 * Login dialog kept as a single instance. The constructor prefills it from the stored login
 * record. Clicking login builds a LoginRecord and calls the old-system or new-system login
 * according to the server choice. On success it hands the record to MainForm, saves a copy that
 * keeps the password only when remembered, refreshes block words and contacts, then hides itself
 * and shows MainForm. The chosen server index stays in the public whichserver field for MainForm
 * to read later, and the proxy and user-check settings are read from the app config on every
 * property access.
 */
using System;
using System.Windows.Forms;
using SMSClient.manager;
using SMSClient.model;
using SMSClient.util;

namespace SMSClient.view
{
    /// <summary>
    /// 登录窗口：账号、密码、记住密码和服务器选择（0 为老系统，1 为新系统）；代理设置取自配置文件
    /// </summary>
    public class Login : Form
    {
        private static Login instance = null;

        #region ui

        private Label label1;
        private Label label2;
        private Label label3;
        private TextBox usernametb;
        private TextBox passwordtb;
        private ComboBox servercb;
        private CheckBox remembercb;
        private Button loginbtn;
        private Button exitbtn;

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.usernametb = new System.Windows.Forms.TextBox();
            this.passwordtb = new System.Windows.Forms.TextBox();
            this.servercb = new System.Windows.Forms.ComboBox();
            this.remembercb = new System.Windows.Forms.CheckBox();
            this.loginbtn = new System.Windows.Forms.Button();
            this.exitbtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(40, 28);
            this.label1.Name = "label1";
            this.label1.Text = "账  号：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(40, 62);
            this.label2.Name = "label2";
            this.label2.Text = "密  码：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(40, 96);
            this.label3.Name = "label3";
            this.label3.Text = "服务器：";
            // 
            // usernametb
            // 
            this.usernametb.Location = new System.Drawing.Point(110, 25);
            this.usernametb.Name = "usernametb";
            this.usernametb.Size = new System.Drawing.Size(170, 21);
            this.usernametb.TabIndex = 0;
            // 
            // passwordtb
            // 
            this.passwordtb.Location = new System.Drawing.Point(110, 59);
            this.passwordtb.Name = "passwordtb";
            this.passwordtb.PasswordChar = '*';
            this.passwordtb.Size = new System.Drawing.Size(170, 21);
            this.passwordtb.TabIndex = 1;
            // 
            // servercb
            // 
            this.servercb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.servercb.Items.AddRange(new object[] { "老系统", "新系统" });
            this.servercb.Location = new System.Drawing.Point(110, 93);
            this.servercb.Name = "servercb";
            this.servercb.Size = new System.Drawing.Size(170, 20);
            this.servercb.TabIndex = 2;
            // 
            // remembercb
            // 
            this.remembercb.AutoSize = true;
            this.remembercb.Location = new System.Drawing.Point(110, 125);
            this.remembercb.Name = "remembercb";
            this.remembercb.TabIndex = 3;
            this.remembercb.Text = "记住密码";
            // 
            // loginbtn
            // 
            this.loginbtn.Location = new System.Drawing.Point(80, 158);
            this.loginbtn.Name = "loginbtn";
            this.loginbtn.Size = new System.Drawing.Size(75, 25);
            this.loginbtn.TabIndex = 4;
            this.loginbtn.Text = "登录";
            this.loginbtn.Click += new System.EventHandler(this.loginbtn_Click);
            // 
            // exitbtn
            // 
            this.exitbtn.Location = new System.Drawing.Point(180, 158);
            this.exitbtn.Name = "exitbtn";
            this.exitbtn.Size = new System.Drawing.Size(75, 25);
            this.exitbtn.TabIndex = 5;
            this.exitbtn.Text = "退出";
            this.exitbtn.Click += new System.EventHandler(this.exitbtn_Click);
            // 
            // Login
            // 
            this.AcceptButton = this.loginbtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(340, 205);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.usernametb);
            this.Controls.Add(this.passwordtb);
            this.Controls.Add(this.servercb);
            this.Controls.Add(this.remembercb);
            this.Controls.Add(this.loginbtn);
            this.Controls.Add(this.exitbtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "Login";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "短信客户端登录";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Login()
        {
            InitializeComponent();
            // Defaults to the old system. It changes below only when the record says server 2.
            servercb.SelectedIndex = 0;
            try
            {
                LoginRecord record = LoginRecordManager.findLoginRecordEntity();
                if (record != null)
                {
                    usernametb.Text = record.Username;
                    remembercb.Checked = record.Remember;
                    if (record.Remember)
                    {
                        passwordtb.Text = record.Password;
                    }
                    // 登录记录中 1 为主服务器（老系统），2 为备份服务器（新系统）
                    if (record.WhichServer == 2)
                    {
                        servercb.SelectedIndex = 1;
                    }
                }
            }
            catch (Exception e)
            {
                // A missing or unreadable record only leaves the fields blank; the dialog still
                // opens.
                LogUtil.log().Info(e.Message);
            }
        }

        public static Login getInstance()
        {
            if (instance == null)
            {
                instance = new Login();
            }
            return instance;
        }

        /// <summary>
        /// 0 通过 SMSUtil.login 登录，1 通过 SMSUtil.loginJ 登录
        /// </summary>
        public int whichserver;

        public bool Useproxy
        {
            // Only the exact string "1" enables this. Any other value or a missing key gives
            // false.
            get { return "1".Equals(OperateAppConfig.GetConfigString("useproxy")); }
        }

        public string Proxyurl
        {
            get { return OperateAppConfig.GetConfigString("proxyurl"); }
        }

        public string Proxyport
        {
            get { return OperateAppConfig.GetConfigString("proxyport"); }
        }

        public bool Checkuser
        {
            get { return "1".Equals(OperateAppConfig.GetConfigString("checkuser")); }
        }

        public string Proxyusername
        {
            get { return OperateAppConfig.GetConfigString("proxyusername"); }
        }

        public string Proxypassword
        {
            get { return OperateAppConfig.GetConfigString("proxypassword"); }
        }

        private void loginbtn_Click(object sender, EventArgs e)
        {
            // The username is trimmed for this check but the password is not, so a password made
            // only of spaces passes.
            if (usernametb.Text.Trim().Equals("") || passwordtb.Text.Equals(""))
            {
                MessageBox.Show(this, "请输入账号和密码", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            LoginRecord loginRecord = new LoginRecord();
            loginRecord.Username = usernametb.Text.Trim();
            loginRecord.Password = passwordtb.Text;
            loginRecord.Remember = remembercb.Checked;
            whichserver = servercb.SelectedIndex;
            // Stored 1-based: index 0 becomes 1 and index 1 becomes 2, the mapping the constructor
            // reverses.
            loginRecord.WhichServer = whichserver + 1;
            int result = whichserver == 0 ? SMSUtil.login(loginRecord) : SMSUtil.loginJ(loginRecord);
            // 0 means success. Any other return is reported as a generic failure.
            if (result != 0)
            {
                MessageBox.Show(this, "登录失败，请检查账号、密码和网络！", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // MainForm keeps the full record, password included, even when the password is not
            // remembered.
            MainForm.getInstance().LoginRecord = loginRecord;
            try
            {
                // 不记住密码时只保存账号和服务器
                LoginRecord saved = new LoginRecord();
                saved.Username = loginRecord.Username;
                saved.Password = loginRecord.Remember ? loginRecord.Password : "";
                saved.Remember = loginRecord.Remember;
                saved.WhichServer = loginRecord.WhichServer;
                LoginRecordManager.update(saved);
                if (whichserver == 0)
                {
                    SMSUtil.updateBlockWords(loginRecord);
                }
                else
                {
                    SMSUtil.updateJBlockWords(loginRecord);
                }
                SMSUtil.addContact();
            }
            catch (Exception ex)
            {
                // Failures while saving the record or refreshing block words and contacts are only
                // logged, and login still proceeds.
                LogUtil.log().Info(ex.Message);
            }
            Hide();
            MainForm.getInstance().Show();
        }

        private void exitbtn_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
