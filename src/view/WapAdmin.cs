/*
 * Shows a web administration page inside the application through a WebBrowser docked across this
 * user control. On construction it reads the logged-in account and password from MainForm's login
 * record, picks "new" or "old" from Login's server choice, and loads the configured wapadminurl.
 * The account travels in the query string and the password in a POST body; refresh reloads the
 * browser's current page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SMSClient.util;
using System.Configuration;
using System.Text;

namespace SMSClient.view
{
    public class WapAdmin : UserControl
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(713, 468);
            this.webBrowser1.TabIndex = 0;
            // 
            // WapAdmin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.webBrowser1);
            this.Name = "WapAdmin";
            this.Size = new System.Drawing.Size(713, 468);
            this.ResumeLayout(false);

        }
        private static readonly String wapadminurl = ConfigurationManager.AppSettings["wapadminurl"];
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.WebBrowser webBrowser1;

        public WapAdmin()
        {
            InitializeComponent();
            this.Dock = DockStyle.Fill;
            // MainForm and Login instances with a login record must exist before this control is
            // created.
            String account = MainForm.getInstance().LoginRecord.Username;
            String password = MainForm.getInstance().LoginRecord.Password;
            String whichsystem = "old";
            if (Login.getInstance().whichserver == 1)
            {
                whichsystem = "new";
            }
            // Both values are percent-encoded and a null becomes empty, e.g. account "a b" is sent
            // as "a%20b".
            String finalurl = wapadminurl + "/?account=" + Uri.EscapeDataString(account ?? "") + "&whichsystem=" + whichsystem;
            // 密码放在POST表单里提交，不出现在网址、浏览记录和服务器日志中
            webBrowser1.Navigate(new Uri(finalurl), null, Encoding.UTF8.GetBytes("password=" + Uri.EscapeDataString(password ?? "")),
                    "Content-Type: application/x-www-form-urlencoded\r\n");
        }
        public void refresh()
        {
            webBrowser1.Refresh();
        }
    }
}
