/*
 * Plain data holder for one SMS send record: the send time, the number of phone numbers, the
 * message text, the success and failure counts, the task id and the company. Each member is a
 * simple get/set property with no validation.
 */
using System;

namespace SMSClient.model
{
    /// <summary>
    /// 短信发送记录
    /// </summary>
    public class SmsRecord
    {
        private int id;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        private DateTime time;

        public DateTime Time
        {
            get { return time; }
            set { time = value; }
        }

        private int phoneNumCount;

        public int PhoneNumCount
        {
            get { return phoneNumCount; }
            set { phoneNumCount = value; }
        }

        private string sms;

        public string Sms
        {
            get { return sms; }
            set { sms = value; }
        }

        /// <summary>
        /// SuccessCount and FailCount are independent of PhoneNumCount; nothing here keeps their
        /// sum equal to it.
        /// </summary>
        private int successCount;

        public int SuccessCount
        {
            get { return successCount; }
            set { successCount = value; }
        }

        private int failCount;

        public int FailCount
        {
            get { return failCount; }
            set { failCount = value; }
        }

        private string taskId;

        public string TaskId
        {
            get { return taskId; }
            set { taskId = value; }
        }

        private int companyID;

        public int CompanyID
        {
            get { return companyID; }
            set { companyID = value; }
        }
    }
}
