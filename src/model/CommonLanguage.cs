/*
 * Plain data holder for a stored phrase: its Id, the Sms text, a Category_id and the owning
 * CompanyID. Each is a simple get/set property with no checks.
 */
namespace SMSClient.model
{
    /// <summary>
    /// 常用短语
    /// </summary>
    public class CommonLanguage
    {
        private int id;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        private string sms;

        public string Sms
        {
            get { return sms; }
            set { sms = value; }
        }

        private int category_id;

        public int Category_id
        {
            get { return category_id; }
            set { category_id = value; }
        }

        private int companyID;

        public int CompanyID
        {
            get { return companyID; }
            set { companyID = value; }
        }
    }
}
