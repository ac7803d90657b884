using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SMSClient.model;
using SMSClient.util;
using SMSClient.view;
using SmsPlatform;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SMSClient.Tests
{
    /// <summary>
    /// Set up once a run, before any manager reads the company id: a new local database, the
    /// platform stand-in on the port of the program's service settings (over a copy of its data
    /// files), and the folders the program writes beside itself.
    /// </summary>
    static class TestHost
    {
        public const int CompanyId = 1001;
        public static readonly string PlatformData = Path.Combine(Path.GetTempPath(), "smsplatform-" + Guid.NewGuid().ToString("N"));
        public static readonly List<string> Messages = new List<string>();
        public static DialogResult Answer = DialogResult.OK;

        static TestHost()
        {
            // In the test runner's own AppDomain, Mono's System.Web runtime (started by the SOAP
            // clients) swaps in a web configuration system that has none of the settings; keep the
            // application configuration as the program, run as an exe, has it.
            FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object appConfig = configSystem.GetValue(null);
            RuntimeHelpers.RunClassConstructor(typeof(System.Web.HttpRuntime).TypeHandle);
            configSystem.SetValue(null, appConfig);
            SMSUtil.CompanyID = CompanyId;
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "smsclient.mdb"));
            Directory.CreateDirectory(PlatformData);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data")))
            {
                File.Copy(file, Path.Combine(PlatformData, Path.GetFileName(file)));
            }
            Platform.Start(new Uri(ConfigurationManager.AppSettings["SMSClient_SMSService_Interface"]).Port, PlatformData);
            foreach (string folder in new[] { "work", "temp", "sendRecord" })
            {
                Directory.CreateDirectory(Path.Combine(Application.StartupPath, folder));
                Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder));
            }
        }

        public static void Init() { }

        /// <summary>
        /// Runs program code; each message box it shows is answered with Answer and its text kept
        /// in Messages. Another modal dialog is handed to OnDialog once (its title kept), else closed.
        /// </summary>
        public static void Run(Action action)
        {
            Messages.Clear();
            List<Form> seen = new List<Form>();
            using (Timer timer = new Timer { Interval = 30 })
            {
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).Except(seen).ToList())
                    {
                        seen.Add(form);
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        Action<Form> dialog = OnDialog;
                        OnDialog = null;
                        Messages.Add(text == null ? form.Text : (string)text.GetValue(form));
                        if (text == null && dialog != null)
                        {
                            form.BeginInvoke(dialog, form);
                        }
                        else
                        {
                            form.DialogResult = Answer;
                        }
                    }
                };
                timer.Start();
                action();
            }
        }

        public static Action<Form> OnDialog;

        /// <summary>Calls a form's own event handler, as its button or menu item does.</summary>
        public static void Click(object form, string handler, object sender = null)
        {
            Run(() => Handle(form, handler, sender));
        }

        public static void Handle(object form, string handler, object sender = null)
        {
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { sender, EventArgs.Empty });
        }

        public static T Get<T>(object form, string field)
        {
            return (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>Logs in on server 0 (login) or 1 (loginJ) and keeps the login, as the Login form does.</summary>
        public static void LoginAs(int server, string account = "demo", string password = "demo123")
        {
            LoginRecord record = new LoginRecord { Username = account, Password = password, WhichServer = server + 1 };
            Login.getInstance().whichserver = server;
            int result = 1;
            Run(() => result = server == 0 ? SMSUtil.login(record) : SMSUtil.loginJ(record));
            Assert.Equal(0, result);
            MainForm.getInstance().LoginRecord = record;
        }

        public static void AddToBlacklist(string phone, int companyId)
        {
            DataSet ds = DbHelperSQL.Query("select * from blacklist", "blacklist");
            ds.Tables[0].Rows.Add(null, phone, companyId);
            DbHelperSQL.update(ds, "select * from blacklist", "blacklist");
        }

        public static string[] SentLog()
        {
            string path = Path.Combine(PlatformData, "sent.log");
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        /// <summary>Sets one column of the account demo in the stand-in's accounts.txt; returns the old value.</summary>
        public static int SetDemo(int column, int value)
        {
            string path = Path.Combine(PlatformData, "accounts.txt");
            string[] lines = File.ReadAllLines(path);
            int i = Array.FindIndex(lines, l => l.StartsWith("demo\t"));
            string[] demo = lines[i].Split('\t');
            int old = int.Parse(demo[column]);
            demo[column] = value.ToString();
            lines[i] = string.Join("\t", demo);
            File.WriteAllLines(path, lines);
            return old;
        }

        /// <summary>Runs a call with the thread's culture set to name (e.g. a day-first one).</summary>
        public static T InCulture<T>(string name, Func<T> call)
        {
            CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo(name);
            try
            {
                return call();
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>The balance the stand-in holds for the account demo.</summary>
        public static int Balance()
        {
            string[] demo = File.ReadAllLines(Path.Combine(PlatformData, "accounts.txt")).First(l => l.StartsWith("demo\t")).Split('\t');
            return int.Parse(demo[3]) - int.Parse(demo[4]);
        }
    }
}
