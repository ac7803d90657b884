// STAND-IN for the SMS/MMS platform's servers, which can't be had here. A small SOAP 1.1 server on
// HttpListener, bound to 127.0.0.1, answering the operations that SMSClient's three web service
// clients call (/SMSService, /JSMSService, /MMSService), with the clients' own types and
// XmlSerializer. It does the work on plain files in its data folder: accounts.txt (accounts,
// passwords, balances, channels, lengths), blockwords.txt, inbox.txt (received messages, handed
// out once), addressbook.txt (uploaded contacts) and sent.log (every accepted SMS and MMS).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using SMSClient.JSMSService;
using SMSClient.MMSService;
using SMSClient.SMSService;
using AccountInfo = SMSClient.SMSService.AccountInfo;

namespace SmsPlatform
{
    public class Platform
    {
        private const string Ns = "http://tempuri.org/";
        private static readonly Dictionary<string, Type> services = new Dictionary<string, Type>
        {
            { "/SMSService", typeof(Interface) },
            { "/JSMSService", typeof(SMSWebServiceService) },
            { "/MMSService", typeof(MmsService) },
        };

        private readonly string data;

        public Platform(string data)
        {
            this.data = data;
        }

        public static void Main()
        {
            string port = ConfigurationManager.AppSettings["port"];
            Start(Convert.ToInt32(port), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"));
            Console.WriteLine("SMS platform stand-in listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Serves the platform on 127.0.0.1:port from a background thread.</summary>
        public static HttpListener Start(int port, string data)
        {
            Platform platform = new Platform(data);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        platform.Handle(listener.GetContext());
                    }
                    catch (Exception)
                    {
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return listener;
        }

        private void Handle(HttpListenerContext context)
        {
            StringBuilder body = new StringBuilder();
            try
            {
                XmlDocument request = new XmlDocument();
                request.Load(context.Request.InputStream);
                XmlElement call = (XmlElement)request.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/")[0].FirstChild;
                MethodInfo operation = services[context.Request.Url.AbsolutePath].GetMethod(call.LocalName);
                ParameterInfo[] parameters = operation.GetParameters();
                object[] args = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    XmlElement element = call[parameters[i].Name, Ns];
                    args[i] = element == null ? null : Serializer(parameters[i].ParameterType, parameters[i].Name).Deserialize(new XmlNodeReader(element));
                }
                object result;
                lock (this)
                {
                    result = GetType().GetMethod(call.LocalName).Invoke(this, args);
                }
                using (XmlWriter writer = XmlWriter.Create(body, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    writer.WriteStartElement(call.LocalName + "Response", Ns);
                    Serializer(operation.ReturnType, call.LocalName + "Result").Serialize(writer, result);
                    writer.WriteEndElement();
                }
            }
            catch (Exception e)
            {
                Exception error = e.InnerException ?? e;
                context.Response.StatusCode = 500;
                body.Clear().Append("<soap:Fault><faultcode>soap:Server</faultcode><faultstring>")
                    .Append(System.Security.SecurityElement.Escape(error.Message)).Append("</faultstring></soap:Fault>");
            }
            byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" "
                + "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>" + body + "</soap:Body></soap:Envelope>");
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static XmlSerializer Serializer(Type type, string element)
        {
            return new XmlSerializer(type, null, new Type[] { typeof(SmsReceived) }, new XmlRootAttribute(element) { Namespace = Ns }, Ns);
        }

        #region data files

        private class Account
        {
            public string[] Fields;
            public string Name { get { return Fields[0]; } }
            public string Password { get { return Fields[1]; } set { Fields[1] = value; } }
            public int CompanyId { get { return Int(2); } }
            public int OpenNum { get { return Int(3); } }
            public int UseNum { get { return Int(4); } set { Fields[4] = value.ToString(); } }
            public int MmsBalance { get { return Int(5); } set { Fields[5] = value.ToString(); } }
            public int GetAddressBook { get { return Int(6); } }
            public bool Locked { get { return Fields[7] == "1"; } }
            public string[] Channels { get { return Fields[8].Split(','); } }
            public int[] MsgLen { get { return Fields[9].Split(',').Select(int.Parse).ToArray(); } }
            public int[] JifeiLen { get { return Fields[10].Split(',').Select(int.Parse).ToArray(); } }
            public int PushNum { get { return Int(11); } }
            public int Balance { get { return OpenNum - UseNum; } }
            private int Int(int i) { return int.Parse(Fields[i]); }
        }

        private string File(string name)
        {
            return Path.Combine(data, name);
        }

        private List<string[]> Read(string name)
        {
            string path = File(name);
            if (!System.IO.File.Exists(path))
            {
                return new List<string[]>();
            }
            return System.IO.File.ReadAllLines(path).Where(l => l.Trim() != "" && !l.StartsWith("#")).Select(l => l.Split('\t')).ToList();
        }

        private void Write(string name, IEnumerable<string[]> rows)
        {
            string header = System.IO.File.ReadAllLines(File(name)).FirstOrDefault(l => l.StartsWith("#"));
            System.IO.File.WriteAllLines(File(name), new[] { header }.Where(h => h != null).Concat(rows.Select(r => string.Join("\t", r))));
        }

        private void Append(string name, params object[] fields)
        {
            System.IO.File.AppendAllText(File(name), string.Join("\t", fields.Select(f => Convert.ToString(f).Replace("\t", " ").Replace("\r", " ").Replace("\n", " "))) + Environment.NewLine);
        }

        /// <summary>The account, and 0, or -1 unknown account, -2 wrong password, -3 locked.</summary>
        private int Auth(string name, string password, out Account account)
        {
            List<string[]> rows = Read("accounts.txt");
            string[] fields = rows.FirstOrDefault(r => r[0] == name);
            account = fields == null ? null : new Account { Fields = fields };
            if (account == null)
            {
                return -1;
            }
            return account.Password != password ? -2 : account.Locked ? -3 : 0;
        }

        private void Save(Account account)
        {
            Write("accounts.txt", Read("accounts.txt").Select(r => r[0] == account.Name ? account.Fields : r));
        }

        /// <summary>
        /// Refuses a block word (-5) or a charge over the balance (-4); else charges each number
        /// ceil(length / billing length) messages, logs the send and answers 0.
        /// </summary>
        private respSubmitSMS Submit(string service, string name, string password, string content, object time, string nums, string taskId)
        {
            Account account;
            respSubmitSMS response = new respSubmitSMS();
            response.result = Auth(name, password, out account);
            if (response.result != 0)
            {
                return response;
            }
            response.leftNum = account.Balance;
            string word = Read("blockwords.txt").Select(r => r[0]).FirstOrDefault(w => content.Contains(w));
            if (word != null)
            {
                response.result = -5;
                response.msgStr = "短信内容含有屏蔽词【" + word + "】，请修改后再发送！";
                return response;
            }
            string[] numbers = nums.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            int jifeiLen = account.JifeiLen[0];
            int charge = numbers.Length * ((content.Length + jifeiLen - 1) / jifeiLen);
            if (charge > account.Balance)
            {
                response.result = -4;
                return response;
            }
            account.UseNum += charge;
            Save(account);
            Append("sent.log", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), service, name, taskId, time, numbers.Length, charge, nums, content);
            response.leftNum = account.Balance;
            return response;
        }

        /// <summary>The account's received messages, removed from the inbox as they are handed out.</summary>
        private List<string[]> TakeInbox(string name)
        {
            List<string[]> inbox = Read("inbox.txt");
            Write("inbox.txt", inbox.Where(r => r[0] != name));
            return inbox.Where(r => r[0] == name).ToList();
        }

        private static DateTime Time(string text)
        {
            return DateTime.ParseExact(text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        #endregion

        #region SMSService.Interface

        public Logon_Info Logon(Header header)
        {
            Account account;
            Logon_Info info = new Logon_Info();
            info.Result = Auth(header.Account, header.PassWord, out account);
            if (info.Result == 0)
            {
                info.CompanyID = account.CompanyId;
                info.OpenNum = account.OpenNum;
                info.UseNum = account.UseNum;
                info.ChannelName = account.Channels;
                info.GateID = new int[] { 1, 2, 3 };
                info.MsgLen = account.MsgLen;
                info.JifeiLen = account.JifeiLen;
                info.PushNum = account.PushNum;
                info.GetAddressBook = account.GetAddressBook;
            }
            return info;
        }

        public object[] GetBlockWords(Header header)
        {
            Account account;
            if (Auth(header.Account, header.PassWord, out account) != 0)
            {
                return new object[0];
            }
            return Read("blockwords.txt").Select(r => (object)r[0]).ToArray();
        }

        public Response ChangePassWord(Header header, string newPassword)
        {
            return new Response { Result = changePassword(header.Account, header.PassWord, newPassword) };
        }

        public AccountInfo ReqAccountInfo(Header header)
        {
            Account account;
            AccountInfo info = new AccountInfo();
            info.Result = Auth(header.Account, header.PassWord, out account);
            if (info.Result == 0)
            {
                info.OpenNum = account.OpenNum;
                info.UseNum = account.UseNum;
            }
            return info;
        }

        public Response SubmitSMS(Header header, string content, DateTime time, string nums, string taskId)
        {
            return new Response { Result = Submit("SMSService", header.Account, header.PassWord, content, time.ToString("yyyy-MM-dd HH:mm:ss"), nums, taskId).result };
        }

        public object[] GetReceivedSms(Header header, string account)
        {
            Account found;
            if (Auth(header.Account, header.PassWord, out found) != 0)
            {
                return new object[0];
            }
            return TakeInbox(account).Select(r => (object)new SmsReceived { phone = r[1], ReceivedTime = Time(r[2]), smsContent = r[3] }).ToArray();
        }

        public Response AddContactInfo(Header header, ContactInfo info)
        {
            Account account;
            Response response = new Response { Result = Auth(header.Account, header.PassWord, out account) };
            if (response.Result == 0)
            {
                Append("addressbook.txt", header.Account, info.Name, info.Mobile, info.CompanyName, info.Memo);
            }
            return response;
        }

        #endregion

        #region JSMSService.SMSWebServiceService

        public respAccountInfo userLogin(string account, string password, string appKey)
        {
            Account found;
            respAccountInfo info = new respAccountInfo();
            info.result = Auth(account, password, out found);
            if (info.result == 0)
            {
                info.user = new user { id = found.CompanyId, openNum = found.OpenNum, useNum = found.UseNum, getAddressBook = found.GetAddressBook, mmsBalance = found.MmsBalance };
                info.ydGate = new gate { channelName = found.Channels[0], msgLength = found.MsgLen[0], chargeLength = found.JifeiLen[0] };
                info.ltGate = new gate { channelName = found.Channels[1], msgLength = found.MsgLen[1], chargeLength = found.JifeiLen[1] };
                info.dxGate = new gate { channelName = found.Channels[2], msgLength = found.MsgLen[2], chargeLength = found.JifeiLen[2] };
                info.lastOpenNum = found.PushNum;
            }
            return info;
        }

        public int changePassword(string account, string password, string newPassword)
        {
            Account found;
            int result = Auth(account, password, out found);
            if (result == 0)
            {
                found.Password = newPassword;
                Save(found);
            }
            return result;
        }

        public int repUserInfo(string account, string password)
        {
            Account found;
            int result = Auth(account, password, out found);
            return result == 0 ? found.Balance : result;
        }

        public respSubmitSMS sendBatchMessage(string account, string password, string content, string time, string nums, string taskId)
        {
            return Submit("JSMSService", account, password, content, time, nums, taskId);
        }

        public receiveSms[] receivedSms(string account, string password)
        {
            Account found;
            if (Auth(account, password, out found) != 0)
            {
                return new receiveSms[0];
            }
            return TakeInbox(account).Select(r => new receiveSms { phone = r[1], receiveTime = Time(r[2]), smsContent = r[3] }).ToArray();
        }

        #endregion

        #region MMSService.MmsService

        /// <summary>Charges one MMS a number from the MMS balance; -4 with the balance when short.</summary>
        public info submitMms(string account, string password, string nums, string title, byte[] zip, string time, string taskId)
        {
            Account found;
            info info = new info();
            info.result = Auth(account, password, out found);
            if (info.result != 0)
            {
                return info;
            }
            string[] numbers = nums.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            info.balance = found.MmsBalance;
            if (numbers.Length > found.MmsBalance)
            {
                info.result = -4;
                return info;
            }
            found.MmsBalance -= numbers.Length;
            Save(found);
            Append("sent.log", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "MMSService", account, taskId, time, numbers.Length, numbers.Length, nums, title + " (" + zip.Length + " bytes)");
            info.balance = found.MmsBalance;
            return info;
        }

        #endregion
    }
}
