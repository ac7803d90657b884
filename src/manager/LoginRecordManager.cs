/*
 * Reads and writes the saved login settings in the loginrecord table. Each call opens its own
 * OleDb connection from the "ConnectionString" entry and closes it in a finally block. Failures
 * are logged and rethrown as a plain Exception that carries only the message.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using SMSClient.model;
using SMSClient.util;
using System.Configuration;

namespace SMSClient.manager
{
    class LoginRecordManager
    {
        private static string url = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
        public static void close(OleDbConnection conn)
        {
            if (conn != null)
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Parameters are bound by position, so their order must match the four ? marks. With no
        /// WHERE clause, every row of loginrecord gets the same values. A null username or password
        /// is stored as an empty string.
        /// </summary>
        public static void update(LoginRecord loginRecord)
        {
            OleDbConnection conn = null;
            OleDbCommand cmd = null;
            try
            {
                conn = new OleDbConnection(url);
                String sql = "update loginrecord set username=?, [password]=?,remember=?,whichserver=?";
                conn.Open();
                cmd = new OleDbCommand(sql, conn);
                cmd.Parameters.AddWithValue("@username", (object)loginRecord.Username ?? "");
                cmd.Parameters.AddWithValue("@password", (object)loginRecord.Password ?? "");
                cmd.Parameters.AddWithValue("@remember", loginRecord.Remember);
                cmd.Parameters.AddWithValue("@whichserver", loginRecord.WhichServer);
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
        /// Only the first row is read, and an empty table yields null. Id and remember are read by
        /// ordinal 0 and 3, so the table's column order must stay as it is.
        /// </summary>
        public static LoginRecord findLoginRecordEntity()
        {
            OleDbConnection conn = null;
            OleDbDataReader reader = null;
            OleDbCommand cmd = null;
            LoginRecord log = null;
            try
            {
                conn = new OleDbConnection(url);
                String sql = "select * from loginrecord";
                conn.Open();
                cmd = new OleDbCommand(sql, conn);
                reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    log = new LoginRecord();
                    log.Id = reader.GetInt32(0);// for index id column
                    log.Username = reader["username"].ToString();
                    log.Password = reader["password"].ToString();
                    log.Remember = reader.GetBoolean(3);//for index remember column
                    // whichserver goes through ToString and Convert.ToInt32, so a non-numeric
                    // value throws, and the catch below logs and rethrows it.
                    log.WhichServer = Convert.ToInt32(reader["whichserver"].ToString());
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
            return log;
        }
    }
}
