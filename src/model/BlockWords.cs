/*
 * Holds one entry with an id, a word and a company id, each exposed as a get/set property over a
 * private field with no checks.
 */
using System;

namespace SMSClient.model
{
    public class BlockWords
    {
        private int id;
        private String blockWord;
        private int companyID;

        public int Id
        {
            get { return id; }
            set { this.id = value; }
        }

        public String BlockWord
        {
            get { return blockWord; }
            set { this.blockWord = value; }
        }

        public int CompanyID
        {
            get { return companyID; }
            set { this.companyID = value; }
        }
    }
}
