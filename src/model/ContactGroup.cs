/*
 * Plain data holder for a contact group with an Id, a name, Parent_id, an IsLeaf flag and
 * CompanyID. The properties are independent get/set pairs, so nothing here keeps IsLeaf or
 * Parent_id consistent with other groups.
 */
namespace SMSClient.model
{
    /// <summary>
    /// 联系人组
    /// </summary>
    public class ContactGroup
    {
        private int id;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        private string groupname;

        public string Groupname
        {
            get { return groupname; }
            set { groupname = value; }
        }

        private int parent_id;

        public int Parent_id
        {
            get { return parent_id; }
            set { parent_id = value; }
        }

        private bool isLeaf;

        public bool IsLeaf
        {
            get { return isLeaf; }
            set { isLeaf = value; }
        }

        private int companyID;

        public int CompanyID
        {
            get { return companyID; }
            set { companyID = value; }
        }
    }
}
