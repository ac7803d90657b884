/*
 * Plain data holder for one MMS send record: when it was sent, the recipient count, the title, the
 * success and failure counts, the task id, the company and a file name. Each member is a simple
 * get/set property over a private field, with no validation.
 */
using System;

namespace SMSClient.model
{
    /// <summary>
    /// 彩信发送记录
    /// </summary>
    public class MmsRecord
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

        /// <summary>
        /// Count, SuccessCount and FailCount are set separately; nothing here requires the two
        /// outcome counts to add up to Count.
        /// </summary>
        private int count;

        public int Count
        {
            get { return count; }
            set { count = value; }
        }

        private string title;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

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

        private int companyId;

        public int CompanyId
        {
            get { return companyId; }
            set { companyId = value; }
        }

        private string fileName;

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
    }
}
