/*
 * Holds one saved login entry: account, password, a remember flag and the chosen server, with no
 * checks on any value.
 */
namespace SMSClient.model
{
    public class LoginRecord
    {
        private int id;//序列号
        private string username;//账号
        private string password;//密码
        private bool remember;//是否记住密码
        private int whichServer;//1:主服务器，2：备份服务器

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public bool Remember
        {
            get { return remember; }
            set { remember = value; }
        }

        /// <summary>
        /// Defaults to 0, which is neither of the two values listed on the field, so callers must
        /// set it.
        /// </summary>
        public int WhichServer
        {
            get { return whichServer; }
            set { whichServer = value; }
        }

    }
}
