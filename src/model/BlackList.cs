/*
 * Holds one blacklist row; BlackListManager fills Id, Phone and CompanyID from columns 0, 1 and 2
 * of the blacklist table.
 */
namespace SMSClient.model
{
    /// <summary>
    /// 黑名单号码
    /// </summary>
    public class BlackList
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

        private int companyID;

        public int CompanyID
        {
            get { return companyID; }
            set { companyID = value; }
        }
    }
}
