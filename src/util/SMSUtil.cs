/*
 * Wraps three remote services for the desktop messaging client: the SOAP `Interface` client, the
 * `SMSWebServiceService` client used by the methods ending in J, and `MmsService` for multimedia
 * sends. Each call builds a fresh client and applies proxy settings from the `Login` singleton. It
 * then authenticates with the username and password of a login record, usually the one held by
 * `MainForm`. A successful login fills the static account fields, which later calls such as
 * `addContact` read, and pushes balance and channel details into the `AboutBalance` and
 * `AccountInfo` singletons. Failures are logged, then either rethrown as a wrapped exception or
 * turned into a return code, depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SMSClient.SMSService;
using SMSClient.model;
using SMSClient.manager;
using System.Windows.Forms;
using SMSClient.JSMSService;
using System.Configuration;
using System.Net;
using SMSClient.MMSService;
using SMSClient.view;
using Ionic.Zip;
using AccountInfo = SMSClient.view.AccountInfo;

namespace SMSClient.util
{
    /// <summary>
    /// Holds only static members, so the account fields below are shared by every caller and are
    /// overwritten by each successful login.
    /// </summary>
    class SMSUtil
    {

        //公司编号
        public static int CompanyID;

        //通道
        public static String[] ChannelName;

        //网关
        public static int[] GateID;
        //短信长度
        public static int[] MsgLen;
        //计费长度
        public static int[] JifeiLen;

        /// <summary>
        /// Set by login from the server's push count, or by `loginJ` from `lastOpenNum`. It is the
        /// base of the low-balance threshold `PushNum / remindrate`.
        /// </summary>
        public static int PushNum;

        /// <summary>
        /// `addContact` uploads contacts only when this equals 1.
        /// </summary>
        public static int GetAddressBook;


        /// <summary>
        /// Leaves the client's default proxy untouched unless the login form enabled a proxy. The
        /// port text goes through `Convert.ToInt32`, so a non-numeric port throws; every caller
        /// invokes this inside its own try, so that surfaces like a network failure.
        /// </summary>
        public static void setProxy(Interface sms)
        {
            if (Login.getInstance().Useproxy)
            {
                WebProxy myProxy = new WebProxy(Login.getInstance().Proxyurl, Convert.ToInt32(Login.getInstance().Proxyport));
                // `Checkuser` chooses between the typed proxy username and password and the
                // default credentials of the current Windows user.
                if (Login.getInstance().Checkuser)
                {
                    myProxy.Credentials = new NetworkCredential(Login.getInstance().Proxyusername, Login.getInstance().Proxypassword);
                }
                else
                {
                    myProxy.UseDefaultCredentials = true;
                }
                sms.Proxy = myProxy;
            }
        }

        /// <summary>
        /// Returns the server's `Result`, where 0 is success; any exception yields 1 instead. The
        /// static account fields, balance display and account details are updated only on a 0
        /// result, so a failed login keeps the previous values.
        /// </summary>
        public static int login(LoginRecord loginRecord)
        {
            Logon_Info info = null;
            try
            {
                Interface sms = new Interface();
                setProxy(sms);
                Header header = new Header();
                header.Account = loginRecord.Username;
                header.PassWord = loginRecord.Password;
                info = sms.Logon(header);
                if (info.Result == 0)
                {
                    CompanyID = info.CompanyID;
                    // Remaining balance is opened minus used; for example, 1000 opened and 950
                    // used gives 50.
                    int balance = info.OpenNum - info.UseNum;
                    ChannelName = info.ChannelName;
                    GateID = info.GateID;
                    MsgLen = info.MsgLen;
                    JifeiLen = info.JifeiLen;
                    PushNum = info.PushNum;
                    GetAddressBook = info.GetAddressBook;
                    AboutBalance.getInstance().setBalance(balance.ToString ());
                    AboutBalance.getInstance().SetLoginUserName(loginRecord.Username);
                    // The three arrays are positional: index 0 feeds the yd setters, 1 the lt
                    // setters and 2 the dx setters. When the server sends fewer than three
                    // entries, `AccountInfo` keeps its previous values for that group.
                    if (ChannelName.Length >= 3)
                    {
                        AccountInfo.getInstance().Setydtd(ChannelName[0]);
                        AccountInfo.getInstance().Setlttd(ChannelName[1]);
                        AccountInfo.getInstance().Setdxtd(ChannelName[2]);
                    }
                    if (MsgLen.Length >= 3)
                    {
                        AccountInfo.getInstance().SetydMsgLen(MsgLen[0] + "字/条");
                        AccountInfo.getInstance().SetltMsgLen(MsgLen[1] + "字/条");
                        AccountInfo.getInstance().SetdxMsgLen(MsgLen[2] + "字/条");
                    }
                    if (JifeiLen.Length >= 3)
                    {
                        AccountInfo.getInstance().SetydJifeiLen(JifeiLen[0] + "字/条");
                        AccountInfo.getInstance().SetltJifeiLen(JifeiLen[1] + "字/条");
                        AccountInfo.getInstance().SetdxJifeiLen(JifeiLen[2] + "字/条");
                    }
                    // Integer division sets the reminder threshold. With `PushNum` 10000 and
                    // `remindrate` 10, the threshold is 1000, so a balance of 50 shows the
                    // warning. A balance of 0 shows nothing, because the balance must be positive.
                    int remindrate = Convert.ToInt32(ConfigurationManager.AppSettings["remindrate"]);
                    if (balance > 0 && balance < PushNum / remindrate)
                    {
                        MessageBox.Show(string.Format("您的短信剩余量为{0}条，请及时充值！", balance),"温馨提示",MessageBoxButtons.OK,MessageBoxIcon.Warning);
                    }
                }
                sms.Dispose();
            }
            catch (Exception e)
            {
                // `info` is still null when creating the client or the `Logon` call threw, so a
                // blank `Logon_Info` is created to carry the failure result of 1.
                if (info == null)
                {
                    info = new Logon_Info();
                }
                info.Result = 1;
                info.Description = e.Message;
            }
            return info.Result;
        }

        /// <summary>
        /// Replaces the local block-word store with the server's list. It deletes all stored words,
        /// then saves each trimmed, non-blank entry. A failed delete or a failed single save is
        /// only logged at debug level and the loop continues. A failure of the remote call itself
        /// is rethrown with a wrapped message.
        /// </summary>
        public static int updateBlockWords(LoginRecord loginRecord)
        {
            object[] blockWordsArr = null;
            try
            {
                Interface sms = new Interface();
                setProxy(sms);
                Header header = new Header();
                header.Account = loginRecord.Username;
                header.PassWord = loginRecord.Password;
                blockWordsArr = sms.GetBlockWords(header);
                try
                {
                    // Deleting first makes the local store mirror the server. If the delete fails,
                    // the new words are added alongside the old ones.
                    BlockWordsManager.deleteAll();
                }
                catch (Exception e)
                {
                    LogUtil.log().Debug(e.Message, e);
                }
                for (int j = 0; j < blockWordsArr.Length; j++)
                {
                    // Null and whitespace-only entries are skipped, and the others are trimmed;
                    // for example, " abc " is stored as "abc".
                    if (blockWordsArr[j] != null && !blockWordsArr[j].ToString().Trim().Equals(""))
                    {
                        BlockWords blockWord = new BlockWords();
                        blockWord.BlockWord = blockWordsArr[j].ToString().Trim();
                        try
                        {
                            BlockWordsManager.save(blockWord);
                        }
                        catch (Exception e)
                        {
                            LogUtil.log().Debug(e.Message, e);
                        }
                    }
                }
                sms.Dispose();
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message);
                throw new Exception("网络异常，关键字更新失败！异常信息:" + e.Message);
            }
            // The count is the length of the server array, including skipped blank entries. Five
            // entries with one blank return 5 while only 4 are saved.
            return blockWordsArr.Length;
        }

        /// <summary>
        /// Authenticates with the current `MainForm` login record and returns the server's result
        /// code unchanged. The stored `LoginRecord` password is not updated here, and network
        /// errors are rethrown with a wrapped message.
        /// </summary>
        public static int changePassword(string newPassword)
        {
            Response response = null;
            LoginRecord loginRecord = MainForm.getInstance().LoginRecord;
            try{
                Interface sms = new Interface();
                setProxy(sms);
                Header header = new Header();
                header.Account = loginRecord.Username;
                header.PassWord = loginRecord.Password;
                response = sms.ChangePassWord(header, newPassword);
                sms.Dispose();
            }catch(Exception e){
                LogUtil.log().Info(e.Message);
                throw new Exception("网络异常，请待会儿再试！异常信息:" + e.Message);
            }
            return response.Result;
        }

        /// <summary>
        /// Queries the account and returns opened minus used when the result is 0. Every other case
        /// returns -911 as a sentinel. Result codes -1, -2, -3 and 1 each show their own warning,
        /// other nonzero codes return -911 silently, and an exception shows the error message and
        /// also returns -911.
        /// </summary>
        public static int getBalance()
        {
            var logindetail = MainForm.getInstance().LoginRecord;
            SMSService.AccountInfo accountInfo = null;
            int balance = -911;
            try
            {
                Interface sms = new Interface();
                setProxy(sms);
                Header header = new Header();
                header.Account = logindetail.Username;
                header.PassWord = logindetail.Password;
                accountInfo = sms.ReqAccountInfo(header);
                int accountResult = accountInfo.Result;
                if (accountResult == 0)
                {
                    balance = accountInfo.OpenNum - accountInfo.UseNum;
                }
                else if (accountResult == -1)
                {
                    MessageBox.Show("您的账号已经不存在了", "温馨提示", MessageBoxButtons.OK,MessageBoxIcon.Warning);
                }
                else if (accountResult == -2)
                {
                    MessageBox.Show("您的登录密码有误，请从新登录一次", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (accountResult == -3)
                {
                    MessageBox.Show("对不起，您的账号已被锁定，请联系我们！", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (accountResult == 1)
                {
                    MessageBox.Show("服务器异常，请待会儿再次重试", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                sms.Dispose();
            }
            catch (Exception e)
            {
                LogUtil.log().Error(e.Message);
                MessageBox.Show("网络异常，请待会儿再试！异常信息:" + e.Message, "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return balance;
            }
            return balance;
        }

        /// <summary>
        /// Submits the content, scheduled time, recipient string and task id through `SubmitSMS`,
        /// and returns the submit's result code. An exception from the submit itself is rethrown
        /// with a wrapped message, so the caller sees no result code in that case.
        /// </summary>
        public static int sendMessage(string content, DateTime time, string nums, string taskId)
        {
            Response response = null;
            try{
                Interface sms = new Interface();
                setProxy(sms);
                Header header = new Header();
                LoginRecord loginRecord = MainForm.getInstance().LoginRecord;
                header.Account = loginRecord.Username;
                header.PassWord = loginRecord.Password;
                response = sms.SubmitSMS(header, content, time, nums, taskId);
                // After submission the balance is queried again, so the shown balance reflects
                // this send. If that query fails after a successful submit, it is only logged and
                // the caller still gets the Result of the submit.
                try
                {
                    SMSService.AccountInfo accountInfo = sms.ReqAccountInfo(header);
                    AboutBalance.getInstance().setBalance((accountInfo.OpenNum - accountInfo.UseNum).ToString());
                }
                catch (Exception ex)
                {
                    LogUtil.log().Info(ex.Message);
                }
                sms.Dispose();
            }catch(Exception e){
                LogUtil.log().Info(e.Message);
                throw new Exception("网络异常，请待会儿再试！异常信息:" + e.Message);
            }
            return response.Result;
        }

        /// <summary>
        /// Downloads received messages and stores each one through `ReceivedsmsManager`, counting
        /// successful saves. Each element is cast to `SmsReceived`. A failed cast or save stops the
        /// loop, but the exception is only logged, so the records saved before it stay saved.
        /// </summary>
        public static int getReceivedsms()
        {
            object[] receivedsmslist = null;
            int saved = 0;
            try
            {
                Interface sms = new Interface();
                setProxy(sms);
                Header header = new Header();
                LoginRecord loginRecord = MainForm.getInstance().LoginRecord;
                header.Account = loginRecord.Username;
                header.PassWord = loginRecord.Password;
                receivedsmslist = sms.GetReceivedSms(header, loginRecord.Username);
                Receivedsms rrecord = null;
                for (int i = 0; i < receivedsmslist.Length; i++)
                {
                    rrecord = new Receivedsms();
                    SmsReceived record = (SmsReceived)receivedsmslist[i];
                    rrecord.SmsContent = record.smsContent;
                    rrecord.Phone = record.phone;
                    rrecord.ReceivedTime = record.ReceivedTime;
                    ReceivedsmsManager.save(rrecord);
                    saved++;
                }
                sms.Dispose();
            }catch(Exception e){
                LogUtil.log().Info(e.Message);
            }
            // On a failure partway through, only the number of records saved is returned. Zero is
            // returned when nothing was fetched.
            if(receivedsmslist!=null){
                return saved;
            }
            return 0;
        }

        /// <summary>
        /// Uploads every local contact to the server address book, but only when the last login set
        /// `GetAddressBook` to 1. Each contact is sent with group id -1. Its `CompanyID` goes into
        /// both `GateID` and `Memo` (as text), and its mobile number into both `Mobile` and
        /// `Phone`. Address, post code, fax and email are sent as empty strings.
        /// </summary>
        public static void addContact()
        {
            if (GetAddressBook == 1)
            {
                try
                {
                    List<Contact> contacts = ContactManager.findContactEntities();
                    Interface sms = new Interface();
                    setProxy(sms);
                    Header header = new Header();
                    LoginRecord loginRecord = MainForm.getInstance().LoginRecord;
                    header.Account = loginRecord.Username;
                    header.PassWord = loginRecord.Password;
                    foreach (Contact contact in contacts)
                    {
                        // A failure on one contact is logged and the loop moves on, so one bad
                        // record does not stop the rest of the upload.
                        try
                        {
                            ContactInfo info = new ContactInfo();
                            info.GrpID = -1;
                            info.Name = contact.Name;
                            info.GateID = contact.CompanyID;
                            info.Mobile = contact.Mobile;
                            info.CompanyName = contact.Company;
                            info.Memo = contact.CompanyID + "";
                            info.Address = "";
                            info.Phone = contact.Mobile;
                            info.PostCode = "";
                            info.Fax = "";
                            info.Email = "";
                            sms.AddContactInfo(header, info);
                        }
                        catch (Exception e)
                        {
                            LogUtil.log().Info(e.Message);
                        }
                    }
                    sms.Dispose();
                }
                catch (Exception e)
                {
                    LogUtil.log().Info(e.Message);
                }
            }
        }
        /// <summary>
        /// Applies the same proxy rules as `setProxy`, for the `SMSWebServiceService` client.
        /// </summary>
        public static void setJProxy(SMSWebServiceService  sms)
        {
            if (Login.getInstance().Useproxy)
            {
                WebProxy myProxy = new WebProxy(Login.getInstance().Proxyurl, Convert.ToInt32(Login.getInstance().Proxyport));
                if (Login.getInstance().Checkuser)
                {
                    myProxy.Credentials = new NetworkCredential(Login.getInstance().Proxyusername, Login.getInstance().Proxypassword);
                }
                else
                {
                    myProxy.UseDefaultCredentials = true;
                }
                sms.Proxy = myProxy;
            }
        }

        /// <summary>
        /// Logs in on the second service with the username, password and a fixed key string, and
        /// returns the server's result, where 0 is success. On success it fills the same static
        /// fields as `login`, and also sets the MMS balance. `GateID` is not assigned here, so it
        /// keeps whatever an earlier login set. Any exception sets the result to 1.
        /// </summary>
        public static int loginJ(LoginRecord loginRecord)
        {
            // Created before the try so that the catch block has an object on which to set the
            // failure result.
            respAccountInfo respAccountInfoObj = new respAccountInfo();
            user userObj;
            gate gateYD;
            gate gateLT;
            gate gateDX;
            try
            {
                SMSWebServiceService sms = new SMSWebServiceService();
                setJProxy(sms);
                respAccountInfoObj = sms.userLogin(loginRecord.Username ,loginRecord.Password, "APP_KEY_PLACEHOLDER");
                if (respAccountInfoObj.result == 0)
                {
                    userObj = respAccountInfoObj.user;
                    CompanyID = userObj.id;
                    gateYD = respAccountInfoObj.ydGate;
                    gateLT = respAccountInfoObj.ltGate;
                    gateDX = respAccountInfoObj.dxGate;
                    int balance = userObj.openNum - userObj.useNum;
                    GetAddressBook = userObj.getAddressBook;
                    PushNum = respAccountInfoObj.lastOpenNum;
                    // The arrays are built from the yd, lt and dx gates in that fixed order, so
                    // they always hold three entries and the length checks below always pass on
                    // this path.
                    ChannelName = new String[] { gateYD.channelName, gateLT.channelName, gateDX.channelName };
                    MsgLen = new int[] {gateYD.msgLength,gateLT.msgLength,gateDX.msgLength };
                    JifeiLen = new int[] {gateYD.chargeLength,gateLT.chargeLength,gateDX.chargeLength  };
                    
                    AboutBalance.getInstance().setBalance(balance.ToString());
                    AboutBalance.getInstance().setMmsBalance(userObj.mmsBalance);
                    AboutBalance.getInstance().SetLoginUserName(loginRecord.Username);
                    if (ChannelName.Length >= 3)
                    {
                        AccountInfo.getInstance().Setydtd(ChannelName[0]);
                        AccountInfo.getInstance().Setlttd(ChannelName[1]);
                        AccountInfo.getInstance().Setdxtd(ChannelName[2]);
                    }
                    if (MsgLen.Length >= 3)
                    {
                        AccountInfo.getInstance().SetydMsgLen(MsgLen[0] + "字/条");
                        AccountInfo.getInstance().SetltMsgLen(MsgLen[1] + "字/条");
                        AccountInfo.getInstance().SetdxMsgLen(MsgLen[2] + "字/条");
                    }
                    if (JifeiLen.Length >= 3)
                    {
                        AccountInfo.getInstance().SetydJifeiLen(JifeiLen[0] + "字/条");
                        AccountInfo.getInstance().SetltJifeiLen(JifeiLen[1] + "字/条");
                        AccountInfo.getInstance().SetdxJifeiLen(JifeiLen[2] + "字/条");
                    }
                    int remindrate = Convert.ToInt32(ConfigurationManager.AppSettings["remindrate"]);
                    // The low-balance threshold works as in `login`, but `PushNum` comes from
                    // `lastOpenNum` here.
                    if (balance > 0 && balance < PushNum/remindrate)
                    {
                        MessageBox.Show(string.Format("您的短信剩余量为{0}条，请及时充值！", balance), "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                sms.Dispose();
            }
            catch (Exception e)
            {
                respAccountInfoObj.result = 1;
                LogUtil.log().Debug(e.Message);
            }
            return respAccountInfoObj.result;
        }


        /// <summary>
        /// Returns the service's integer result directly. A network error is rethrown with a
        /// wrapped message rather than returned.
        /// </summary>
        public static int changeJPassword(string newPassword)
        {
            LoginRecord loginRecord = MainForm.getInstance().LoginRecord;
            int result = 0;
            try
            {
                SMSWebServiceService sms = new SMSWebServiceService();
                setJProxy(sms);
                result = sms.changePassword(loginRecord.Username, loginRecord.Password, newPassword);
                sms.Dispose();
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message);
                throw new Exception("网络异常，请待会儿再试！异常信息:" + e.Message);
            }
            return result;
        }

        /// <summary>
        /// The service returns the balance itself, or a negative code. Codes -1 to -4 each show a
        /// warning but are still returned unchanged, so callers must treat negative values as
        /// errors. An exception shows a message and returns -911.
        /// </summary>
        public static int getJBalance()
        {
            var logindetail =  MainForm.getInstance().LoginRecord;
            int balance = -911;
            try
            { 
                // The using block disposes the client even when a warning box is shown or the call
                // throws.
                using (SMSWebServiceService sms = new SMSWebServiceService())
                {
                    setJProxy(sms);
                    balance = sms.repUserInfo(logindetail.Username, logindetail.Password);
                    if (balance == -1)
                        MessageBox.Show("您的账号已经不存在了", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    else if (balance == -2)
                        MessageBox.Show("您的登录密码有误，请从新登录一次", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    else if (balance == -3)
                        MessageBox.Show("对不起，您的账号已被锁定，请联系我们！", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    else if (balance == -4)
                        MessageBox.Show("对不起，您的账户余额已不足，请充值！", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message);
                MessageBox.Show("网络异常，请待会儿再试！异常信息:" + e.Message, "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return balance;
        }

        /// <summary>
        /// Sends a batch message on the second service and returns its result code. The balance
        /// display is updated from `leftNum` before the result is checked, so any response that
        /// arrives refreshes the shown balance. For results -4 and -5, the `Send` window is hidden
        /// before the warning so that the message box is not left behind it.
        /// </summary>
        public static int sendJMessage(String content, DateTime time, String nums, String taskId, bool isTimingSend)
        {
            LoginRecord loginRecord = MainForm.getInstance().LoginRecord;
            respSubmitSMS rss = null;
            try
            {
                SMSWebServiceService sms = new SMSWebServiceService();
                setJProxy(sms);
                string timeStr = "";
                // For an immediate send, the time argument is ignored and an empty string is sent.
                // For a timed send, it is formatted as 14 digits, year down to seconds, using the
                // invariant culture so local settings cannot change the digits.
                if (isTimingSend)
                {
                   timeStr = time.ToString("yyyyMMddHHmmss", DateTimeFormatInfo.InvariantInfo);
                }
                rss = sms.sendBatchMessage(loginRecord.Username, loginRecord.Password, content, timeStr, nums, taskId);
                AboutBalance.getInstance().setBalance(rss.leftNum.ToString());
                sms.Dispose();
                if (rss.result == -4)
                {
                    Send.getInstance().Hide();
                    MessageBox.Show(string.Format("您的余额为【{0}】,不足发送当前提交短信数！", rss.leftNum), "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                if (rss.result == -5)
                {
                    Send.getInstance().Hide();
                    // For result -5, the text shown is the service's own `msgStr`, not a local
                    // message.
                    MessageBox.Show(rss.msgStr, "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }catch(Exception e){
                LogUtil.log().Info(e.Message);
                throw new Exception("网络异常，请待会儿再试！异常信息:" + e.Message);
            }
            return rss.result;
        }

        /// <summary>
        /// Works like `getReceivedsms`, but the service returns typed `receiveSms` records, so no
        /// cast is needed. An exception partway through is logged and the count of records already
        /// saved is returned; when the fetch itself fails, 0 is returned.
        /// </summary>
        public static int getJReceivedsms()
        {
            receiveSms[] receivedsmslist = null;
            int saved = 0;
            try
            {
                SMSWebServiceService sms = new SMSWebServiceService();
                setJProxy(sms); 
                LoginRecord loginRecord = MainForm.getInstance().LoginRecord;
                receivedsmslist = sms.receivedSms(loginRecord.Username,loginRecord.Password);
                Receivedsms rrecord = null;
                for (int i = 0; i < receivedsmslist.Length; i++)
                {
                    rrecord = new Receivedsms();
                    receiveSms record = receivedsmslist[i];
                    rrecord.SmsContent = record.smsContent;
                    rrecord.Phone = record.phone;
                    rrecord.ReceivedTime = record.receiveTime;
                    ReceivedsmsManager.save(rrecord);
                    saved++;
                }
                sms.Dispose();
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message);
            }
            if (receivedsmslist != null)
            {
                return saved;
            }
            return 0;
        }

        public static int updateJBlockWords(LoginRecord loginRecord)
        {
            return 0;
        }



        /// <summary>
        /// Applies the same proxy rules as `setProxy`, for the `MmsService` client.
        /// </summary>
        public static void setMmsProxy(MmsService sms)
        {
            if (Login.getInstance().Useproxy)
            {
                WebProxy myProxy = new WebProxy(Login.getInstance().Proxyurl, Convert.ToInt32(Login.getInstance().Proxyport));
                if (Login.getInstance().Checkuser)
                {
                    myProxy.Credentials = new NetworkCredential(Login.getInstance().Proxyusername, Login.getInstance().Proxypassword);
                }
                else
                {
                    myProxy.UseDefaultCredentials = true;
                }
                sms.Proxy = myProxy;
            }
        }

        /// <summary>
        /// Submits an MMS whose content is passed as zipped bytes, and returns the service's
        /// result. A network error is rethrown with a wrapped message, so the initial -1 is never
        /// returned. A result of -4 hides the `Send` window and shows the balance the service
        /// reported.
        /// </summary>
        public static int  sendMms(String title,byte[] zipData, DateTime time, String nums, String taskId, bool isTimingSend)
        {

            int result = -1;
            try
            {
                using (MmsService sms = new MmsService())
                {
                    setMmsProxy(sms);
                    LoginRecord loginRecord = MainForm.getInstance().LoginRecord;
                    string timeStr = "";
                    // The timed-send format here is dashed date and colon time, "yyyy-MM-dd
                    // HH:mm:ss", unlike the 14-digit format used by `sendJMessage`. An immediate
                    // send passes an empty string.
                    if (isTimingSend)
                    {
                        timeStr = time.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                    }
                    info info = sms.submitMms(loginRecord.Username, loginRecord.Password, nums, title, zipData, timeStr, taskId);
                    result = info.result;
                    if (result == -4)
                    {
                        Send.getInstance().Hide();
                        MessageBox.Show(string.Format("您的余额为【{0}】,不足发送当前提交短信数！", info.balance), "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }catch(Exception e){
                LogUtil.log().Info(e.Message);
                throw new Exception("网络异常,请待会儿再试！异常信息:" + e.Message);
            }
            return result;
        
        }

    }
}
