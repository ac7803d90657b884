/*
 * Keeps one company's block words in the local OLE DB database: deleteAll removes every row for
 * that company, and save inserts one word. Each call opens and closes its own connection, so a
 * delete followed by many saves is not one transaction. Errors are logged and rethrown as a plain
 * Exception with only the message.
 */
using System;
using System.Configuration;
using System.Data.OleDb;
using SMSClient.model;
using SMSClient.util;

namespace SMSClient.manager
{
    /// <summary>
    /// 屏蔽关键字：登录时从平台取回，存在本地
    /// </summary>
    class BlockWordsManager
    {
        private static readonly string url = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
        /// <summary>
        /// Read once at type initialization, so both methods act on the company id that held at
        /// that moment.
        /// </summary>
        private static readonly int t_id = SMSUtil.CompanyID;

        /// <summary>
        /// Tolerates null so that finally blocks can call it even when the connection was never
        /// constructed.
        /// </summary>
        public static void close(OleDbConnection conn)
        {
            if (conn != null)
            {
                conn.Close();
            }
        }

        /// <summary>
        /// 删除当前公司的全部屏蔽关键字
        /// </summary>
        public static void deleteAll()
        {
            OleDbConnection conn = null;
            try
            {
                conn = new OleDbConnection(url);
                conn.Open();
                OleDbCommand cmd = new OleDbCommand("delete from blockwords where t_id=?", conn);
                cmd.Parameters.AddWithValue("@t_id", t_id);
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message);
                throw new Exception(e.Message);
            }
            finally
            {
                close(conn);
            }
        }

        /// <summary>
        /// 保存一个屏蔽关键字
        /// </summary>
        public static void save(BlockWords blockWords)
        {
            OleDbConnection conn = null;
            try
            {
                conn = new OleDbConnection(url);
                conn.Open();
                OleDbCommand cmd = new OleDbCommand("insert into blockwords (blockWord,t_id) values(?,?)", conn);
                // A null word is stored as an empty string instead of binding null. Values bind by
                // position: the word first, then the company id.
                cmd.Parameters.AddWithValue("@blockWord", (object)blockWords.BlockWord ?? "");
                cmd.Parameters.AddWithValue("@t_id", t_id);
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message);
                throw new Exception(e.Message);
            }
            finally
            {
                close(conn);
            }
        }
    }
}
