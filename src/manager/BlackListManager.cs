/*
 * Loads one company's blacklist rows from the local OLE DB database into BlackList objects. The
 * query opens a fresh connection, reads each matching row by column position, and closes the
 * connection and the reader in finally. Failures are logged and rethrown as a plain Exception
 * carrying only the message.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.OleDb;
using SMSClient.model;
using SMSClient.util;

namespace SMSClient.manager
{
    /// <summary>
    /// 黑名单号码
    /// </summary>
    class BlackListManager
    {
        private static readonly string url = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
        /// <summary>
        /// Captured once when the class's static fields initialize, so a later change to
        /// SMSUtil.CompanyID is not seen by this query.
        /// </summary>
        private static readonly int t_id = SMSUtil.CompanyID;

        /// <summary>
        /// 取当前公司的全部黑名单号码
        /// </summary>
        public static List<BlackList> findBlackListEntities()
        {
            OleDbConnection conn = null;
            OleDbDataReader reader = null;
            List<BlackList> list = new List<BlackList>();
            try
            {
                conn = new OleDbConnection(url);
                conn.Open();
                // OLE DB binds ? placeholders by position, and the parameter name is ignored.
                OleDbCommand cmd = new OleDbCommand("select * from blacklist where t_id=?", conn);
                cmd.Parameters.AddWithValue("@t_id", t_id);
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    BlackList blackList = new BlackList();
                    // The positions follow the table's column order under select *: 0 is the id, 1
                    // the phone, 2 the company id. A NULL phone makes GetString throw, which lands
                    // in the catch below.
                    blackList.Id = reader.GetInt32(0);
                    blackList.Phone = reader.GetString(1);
                    blackList.CompanyID = reader.GetInt32(2);
                    list.Add(blackList);
                }
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message);
                throw new Exception(e.Message);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return list;
        }
    }
}
