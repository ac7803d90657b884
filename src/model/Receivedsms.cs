/*
 * Holds one received text message along with a local Id and CompanyID. Phone, content and time
 * mirror the fields of the SmsReceived and receiveSms service types, so a received item can be
 * copied across field by field.
 */
using System;

namespace SMSClient.model
{
    /// <summary>
    /// 接收到的短信
    /// </summary>
    public class Receivedsms
    {
        private int id;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        private string phone;

        public string Phone
        {
            get { return phone; }
            set { phone = value; }
        }

        private string smsContent;

        public string SmsContent
        {
            get { return smsContent; }
            set { smsContent = value; }
        }

        private DateTime receivedTime;

        public DateTime ReceivedTime
        {
            get { return receivedTime; }
            set { receivedTime = value; }
        }

        private int companyID;

        public int CompanyID
        {
            get { return companyID; }
            set { companyID = value; }
        }
    }
}
