/*
 * Stores, edits, searches and bulk-deletes short reusable message texts in the commonlanguage
 * table through OLE DB, using the connection string named "ConnectionString" from the application
 * configuration. Every public method opens its own connection, runs one statement and closes the
 * connection in its finally block, so calls share no open state and can come in any order. Inserts
 * and both lookups are tied to the company id held in t_id, while update and delete match rows by
 * id alone. Any failure is logged by message and rethrown as a plain Exception carrying only that
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using SMSClient.model;
using SMSClient.util;
using System.Data;
using System.Configuration;

namespace SMSClient.manager
{
    /// <summary>
    /// 常用短语record类
    /// </summary>
    class CommonLanguageManager
    {

        /// <summary>
        /// Read once when the class is first used; a missing "ConnectionString" entry makes that
        /// first use fail before any method runs.
        /// </summary>
        private static readonly string url = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
        /// <summary>
        /// Captured once at type initialization, so a later change to SMSUtil.CompanyID is not seen
        /// by this class.
        /// </summary>
        static readonly int t_id = SMSUtil.CompanyID;

        /// <summary>
        /// 添加常用短语
        /// </summary>
        public static void save(CommonLanguage cl)
        {
            OleDbConnection conn = null;
            OleDbCommand comm = null;
            try
            {
                conn = new OleDbConnection(url);
                // OLE DB binds "?" placeholders by position, not by name, so the "@sms" name below
                // is only a label and the single parameter fills the first placeholder.
                String sql = String.Format("insert into commonlanguage (sms,category_id,t_id) values(?,{0},{1})", cl.Category_id,t_id);
                conn.Open();
                comm = new OleDbCommand(sql, conn);
                // A null Sms is stored as an empty string.
                comm.Parameters.AddWithValue("@sms", (object)cl.Sms ?? "");
                comm.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                // The rethrown exception keeps the message but not the original exception type or
                // stack trace.
                LogUtil.log().Info(e.Message);
                throw new Exception(e.Message);
            }
            finally
            {
                close(conn);
            }
        }
        /// <summary>
        /// 修改常用短语
        /// </summary>
        public static void update(CommonLanguage cl)
        {
            OleDbConnection conn = null;
            OleDbCommand comm = null;
            try
            {
                conn = new OleDbConnection(url);
                // The row is matched by id only; t_id is neither checked nor changed.
                String sql = String.Format("update commonlanguage set sms=?,category_id={0} where id={1}", cl.Category_id, cl.Id);
                conn.Open();
                comm = new OleDbCommand(sql, conn);
                comm.Parameters.AddWithValue("@sms", (object)cl.Sms ?? "");
                comm.ExecuteNonQuery();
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
        /// 根据种类显示常用短语
        /// </summary>
        public static List<CommonLanguage> findCommonLanguageEntities(int category_id)
        {
            OleDbConnection conn = null;
            OleDbDataReader reader = null;
            OleDbCommand comm = null;
            List<CommonLanguage> commonlanguages = new List<CommonLanguage>();
            CommonLanguage cl=null;
            try
            {
                String sql;
                conn = new OleDbConnection(url);
                sql = "select * from commonlanguage where t_id="+t_id;
                // -911 means "every category": for example, 3 gives "... where t_id=N and
                // category_id=3", while -911 leaves only the company filter.
                if (category_id!=-911)
                {
                    sql +=" and category_id="+category_id;
                }
                conn.Open();
                comm = new OleDbCommand(sql, conn);
                reader = comm.ExecuteReader();
                while (reader.Read())
                {
                    cl = new CommonLanguage();
                    // The ordinals assume select * returns id, sms, category_id, t_id in that
                    // order; a NULL sms would make GetString throw.
                    cl.Id = reader.GetInt32(0);
                    cl.Sms = reader.GetString(1);
                    cl.Category_id = reader.GetInt32(2);
                    cl.CompanyID=reader.GetInt32(3);
                    commonlanguages.Add(cl);
                }
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message);
                throw new Exception(e.Message);
            }
            finally
            {
                close(conn);
                if (reader != null)
                    reader.Close();
            }
            return commonlanguages;
        }

        /// <summary>
        /// 根据关键字显示常用短语
        /// </summary>
        public static List<CommonLanguage> findCommonLanguageEntities(string keywords)
        {
            OleDbConnection conn = null;
            OleDbDataReader reader = null;
            OleDbCommand comm = null;
            List<CommonLanguage> commonlanguages = new List<CommonLanguage>();
            CommonLanguage cl = null;
            try
            {
                String sql;
                conn = new OleDbConnection(url);
                sql = String.Format("select * from commonlanguage where t_id={0} and sms like ?",t_id) ;
                conn.Open();
                comm = new OleDbCommand(sql, conn);
                // The keywords are wrapped for a contains match, so "hi" becomes "%hi%"; null
                // keywords give "%%".
                comm.Parameters.AddWithValue("@keywords", "%" + keywords + "%");
                reader = comm.ExecuteReader();
                while (reader.Read())
                {
                    cl = new CommonLanguage();
                    cl.Id = reader.GetInt32(0);
                    cl.Sms = reader.GetString(1);
                    cl.Category_id = reader.GetInt32(2);
                    cl.CompanyID = reader.GetInt32(3);
                    commonlanguages.Add(cl);
                }
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message);
                throw new Exception(e.Message);
            }
            finally
            {
                close(conn);
                if (reader != null)
                    reader.Close();
            }
            return commonlanguages;
        }
        /// <summary>
        /// 批量删除常用短语
        /// </summary>
        public static void delete(List<int> ids)
        {
            OleDbConnection conn = null;
            OleDbCommand comm = null;
            try
            {
                conn = new OleDbConnection(url);
                StringBuilder sql = new StringBuilder();
                sql.Append("delete from commonlanguage where id in(");
                // i counts the ids already written so that a comma goes between ids but not after
                // the last one; for example, [4, 7] yields "delete from commonlanguage where id
                // in(4,7)".
                int i=0;
                foreach (int id in ids)
                {
                    i++;
                    sql.Append(id);
                    if (i < ids.Count)
                    {
                        sql.Append(",");
                    }
                }
                sql.Append(")");
                conn.Open();
                comm = new OleDbCommand(sql.ToString(), conn);
                comm.ExecuteNonQuery();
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
        /// 关闭数据库连接
        /// </summary>
        public static void close(OleDbConnection conn)
        {
            // The null check lets finally blocks call this even when the connection was never
            // created.
            if (conn != null)
            {
                conn.Close();
            }
        }
    }
}
