/*
 * Stores, lists, searches and deletes received SMS rows in the receivedsms table, scoped to the
 * company id read from SMSUtil.CompanyID when the class is first used. Each method opens its own
 * OleDb connection and closes it in finally. Any failure becomes a logged, rethrown Exception
 * holding only the message. The reading methods map columns by ordinal 0 to 4 (id, phone, content,
 * time, company), so they depend on that table layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SMSClient.model;
using System.Data;
using System.Data.OleDb;
using SMSClient.util;
using System.Configuration;
using SMSClient.manager;
using System.Data.SqlClient;

namespace SMSClient.manager
{
    class ReceivedsmsManager
    {
        private static string url = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
        /// <summary>
        /// Fixed for the life of the process; every insert and query below uses this value, so rows
        /// of other companies are neither read nor written.
        /// </summary>
        private static readonly int t_id = SMSUtil.CompanyID;

        /// <summary>
        /// A null phone or content is stored as an empty string. The time is bound as an OleDb
        /// Date, so the provider receives a date value rather than text. Parameters bind by
        /// position in the order of the ? marks.
        /// </summary>
        public static void save(Receivedsms receivedsms)
        {
            OleDbConnection conn = null;
            OleDbCommand cmd = null;
            try
            {
                conn = new OleDbConnection(url);
                string sql = "insert into receivedsms (phone,smsContent,receivedTime,t_id) values (?,?,?,?)";
                Console.WriteLine(sql);
                conn.Open();
                cmd = new OleDbCommand(sql, conn);
                cmd.Parameters.AddWithValue("@phone", (object)receivedsms.Phone ?? "");
                cmd.Parameters.AddWithValue("@smsContent", (object)receivedsms.SmsContent ?? "");
                cmd.Parameters.Add("@receivedTime", OleDbType.Date).Value = receivedsms.ReceivedTime;
                cmd.Parameters.AddWithValue("@t_id", t_id);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                LogUtil.log().Info(ex.Message);
                throw new Exception(ex.Message);
            }
            finally
            {
                close(conn);
            }
        }

        public static List<Receivedsms> findReceivedsmsEntities()
        {
            OleDbConnection conn = null;
            OleDbDataReader reader = null;
            OleDbCommand cmd = null;
            List<Receivedsms> list = new List<Receivedsms>();
            Receivedsms s = null;
            try
            {
                conn = new OleDbConnection(url);
                // t_id is an int taken from SMSUtil, so it is concatenated straight into the SQL
                // instead of being bound as a parameter.
                String sql = "select * from receivedsms where t_id="+ t_id;
                conn.Open();
                cmd = new OleDbCommand(sql, conn);
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    s = new Receivedsms();
                    s.Id = reader.GetInt32(0);
                    s.Phone = reader.GetString(1);
                    s.SmsContent = reader.GetString(2);
                    s.ReceivedTime = reader.GetDateTime(3);
                    s.CompanyID = reader.GetInt32(4);
                    list.Add(s);
                }
            }
            catch (Exception ex)
            {
                LogUtil.log().Info(ex.Message,ex);
                throw new Exception(ex.Message);
            }
            finally
            {
                close(conn);
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return list;
        }

        /// <summary>
        /// keywords must be non-null, because Equals is called on it before the try, so a null
        /// throws without being logged. An empty string skips the text filter, and fromTime and
        /// toTime are used only when control is 1.
        /// </summary>
        public static List<Receivedsms> findReceivedsmsEntities(string keywords, DateTime fromTime, DateTime toTime, int control)
        {
            OleDbConnection conn = null;
            OleDbDataReader reader = null;
            OleDbCommand cmd = null;
            List<Receivedsms> list = new List<Receivedsms>();
            Receivedsms s = null;
            String sql = "select * from receivedsms where t_id="+t_id;
            // With keywords "138" and control 1, the SQL ends in "and (phone like ? or smsContent
            // like ?) and (receivedTime between ? and ?)" and the parameters are "%138%", "%138%",
            // fromTime, toTime.
            if (!keywords.Equals(""))
            {
                sql += " and (phone like ? or smsContent like ?)";
            }
            if (control==1)
            {
                sql += " and (receivedTime between ? and ?)";
            }
            try
            {
                conn = new OleDbConnection(url);
                conn.Open();
                cmd = new OleDbCommand(sql, conn);
                // OleDb ignores parameter names and fills ? marks in the order parameters are
                // added. These two blocks must therefore keep the same order and conditions as the
                // SQL building above.
                if (!keywords.Equals(""))
                {
                    // Wrapping the keyword in % matches it anywhere in the phone or the content.
                    cmd.Parameters.AddWithValue("@phone", "%" + keywords + "%");
                    cmd.Parameters.AddWithValue("@smsContent", "%" + keywords + "%");
                }
                if (control == 1)
                {
                    cmd.Parameters.Add("@fromTime", OleDbType.Date).Value = fromTime;
                    cmd.Parameters.Add("@toTime", OleDbType.Date).Value = toTime;
                }
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    s = new Receivedsms();
                    s.Id = reader.GetInt32(0);
                    s.Phone = reader.GetString(1);
                    s.SmsContent = reader.GetString(2);
                    s.ReceivedTime = reader.GetDateTime(3);
                    s.CompanyID = reader.GetInt32(4);
                    list.Add(s);
                }
            }
            catch (Exception ex)
            {
                LogUtil.log().Info(ex.Message);
                throw new Exception(ex.Message);
            }
            finally
            {
                close(conn);
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return list;
        }

        /// <summary>
        /// The ids are joined into an IN list; e.g. [3, 7, 9] gives "delete from receivedsms where
        /// id in(3,7,9)". Errors, including one from an empty list giving "in()", are logged and
        /// rethrown.
        /// </summary>
        public static void delete(List<int> ids)
        {
            OleDbConnection conn = null;
            OleDbCommand cmd = null;
            try
            {
                conn = new OleDbConnection(url);
                StringBuilder sb = new StringBuilder();
                sb.Append("delete from receivedsms where id in(");
                int index = 0;
                // index counts the ids appended so far, so a comma follows every id except the
                // last.
                foreach (int _id in ids)
                {
                    index++;
                    sb.Append(_id);
                    if (index < ids.Count)
                    {
                        sb.Append(",");
                    }
                }
                sb.Append(")");
                conn.Open();
                cmd = new OleDbCommand(sb.ToString(), conn);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                LogUtil.log().Info(ex.Message);
                throw new Exception(ex.Message);
            }
            finally
            {
                close(conn);
            }
        }

        /// <summary>
        /// Closing is skipped for a connection that was never created, as when the constructor
        /// threw.
        /// </summary>
        public static void close(OleDbConnection conn)
        {
            if (conn != null)
            {
                conn.Close();
            }
        }
    }
}
