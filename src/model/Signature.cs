/*
 * Plain data holder for a message signature: an Id, its Content text and the owning CompanyID,
 * with no checks on any value.
 */
namespace SMSClient.model
{
    /// <summary>
    /// 短信签名
    /// </summary>
    public class Signature
    {
        private int id;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        private string content;

        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        private int companyID;

        public int CompanyID
        {
            get { return companyID; }
            set { companyID = value; }
        }
    }
}
