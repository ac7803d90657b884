/*
 * Holds one contact's details as settable properties with backing fields and no checks. The values
 * come from whatever code fills them, and CompanyID ties the contact to a company the same way
 * t_id does for signatures elsewhere.
 */
using System;

namespace SMSClient.model
{
    public class Contact
    {
        private int _id;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _mobile;

        public string Mobile
        {
            get { return _mobile; }
            set { _mobile = value; }
        }
        private string _company;

        public string Company
        {
            get { return _company; }
            set { _company = value; }
        }
        private string _position;

        public string Position
        {
            get { return _position; }
            set { _position = value; }
        }
        private string _sex;

        public string Sex
        {
            get { return _sex; }
            set { _sex = value; }
        }
        private int _contactgroup;

        /// <summary>
        /// Stored as an int, and 0 until set, so an unassigned contact and group number 0 look the
        /// same.
        /// </summary>
        public int Contactgroup
        {
            get { return _contactgroup; }
            set { _contactgroup = value; }
        }
        private string _other;

        public string Other
        {
            get { return _other; }
            set { _other = value; }
        }
        private DateTime _birthday;

        /// <summary>
        /// DateTime is a value type, so a contact with no birthday set reports DateTime.MinValue
        /// instead of null.
        /// </summary>
        public DateTime Birthday
        {
            get { return _birthday; }
            set { _birthday = value; }
        }

        private int _CompanyID;

        public int CompanyID
        {
            get { return _CompanyID; }
            set { _CompanyID = value; }
        }
    }
}
