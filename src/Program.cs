/*
 * Turns on visual styles and GDI-based text rendering before any form exists, then runs the
 * message loop on the login form until it closes.
 */
using System;
using System.Windows.Forms;
using SMSClient.view;

namespace SMSClient
{
    static class Program
    {
        /// <summary>
        /// 程序入口：先显示登录窗口，登录成功后打开主窗口
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(Login.getInstance());
        }
    }
}
