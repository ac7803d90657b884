/*
 * Stores and reads rows of the smsrecord table for the current company through an OleDb connection
 * that each method opens and closes itself. Both find methods return only rows whose t_id equals
 * the company id captured when the class is first used, and save stamps that same id on each new
 * row. save, both find methods and delete log the message of any failure inside their try block at
 * Info level, rethrow it as a plain Exception, and close the connection in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Configuration;
using SMSClient.util;
using SMSClient.model;

namespace SMSClient.manager
{
    /// <summary>
    /// 短信记录管理。
    /// </summary>
    class SmsRecordManager
    {
        /// <summary>
        /// Read once when the class is first used; a missing ConnectionString entry makes ToString
        /// throw on null, which surfaces as a TypeInitializationException on the first call into
        /// this class.
        /// </summary>
        private static readonly String url = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();

        /// <summary>
        /// Captured once at type initialization, so later changes to SMSUtil.CompanyID are not seen
        /// by this class for the rest of the process.
        /// </summary>
        private static readonly int t_id = SMSUtil.CompanyID;

        //关闭数据库
        public static void close(OleDbConnection conn)
        {
            // The null check lets finally blocks call this even when creating the connection
            // failed before conn was assigned.
            if (conn != null)
            {
                conn.Close();
            }
        }

        /// <summary>
        /// 保存一个短信任务的记录
        /// </summary>
        /// <param name="smsRecord"></param>
        public static void save(SmsRecord smsRecord)
        {
            OleDbConnection conn = null;
            OleDbCommand command = null;

            try
            {
                conn = new OleDbConnection(url);
                // The ? placeholders are bound by position, so the parameters added below must
                // follow the column order of this list.
                String SQL = "INSERT INTO smsrecord ([time], phoneNumCount, sms, successCount,failCount,taskId,t_id) VALUES "
                        + " (?,?,?,?,?,?,?)";
                conn.Open();
                command = new OleDbCommand(SQL, conn);
                command.Parameters.Add(new OleDbParameter("@time", OleDbType.Date) { Value = smsRecord.Time });
                command.Parameters.AddWithValue("@phoneNumCount", smsRecord.PhoneNumCount);
                // A null Sms or TaskId is stored as an empty string rather than a null column,
                // which keeps the GetString reads in the find methods from meeting DBNull.
                command.Parameters.AddWithValue("@sms", smsRecord.Sms ?? "");
                command.Parameters.AddWithValue("@successCount", smsRecord.SuccessCount);
                command.Parameters.AddWithValue("@failCount", smsRecord.FailCount);
                command.Parameters.AddWithValue("@taskId", smsRecord.TaskId ?? "");
                command.Parameters.AddWithValue("@t_id", t_id);
                command.ExecuteNonQuery();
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
        /// 取得所有短信记录
        /// </summary>        
        public static List<SmsRecord> findSmsRecordEntities()
        {
            OleDbConnection conn = null;
            OleDbDataReader dr = null;
            OleDbCommand command = null;
            List<SmsRecord> list = new List<SmsRecord>();
            SmsRecord smsRecord = null;
            // t_id is an int, so concatenating it puts only digits into the SQL; the highest id
            // comes first.
            String SQL = "select * from smsrecord where t_id=" + t_id + " order by id desc";

            try
            {
                conn = new OleDbConnection(url);
                conn.Open();
                command = new OleDbCommand(SQL, conn);
                dr = command.ExecuteReader();
                while (dr.Read())
                {
                    smsRecord = new SmsRecord();
                    // Columns are read by ordinal, so the table's column order must be id, time,
                    // phoneNumCount, sms, successCount, failCount, taskId, t_id; a null sms or
                    // taskId makes GetString throw.
                    smsRecord.Id = dr.GetInt32(0);
                    smsRecord.Time = dr.GetDateTime(1);
                    smsRecord.PhoneNumCount = dr.GetInt32(2);
                    smsRecord.Sms = dr.GetString(3);
                    smsRecord.SuccessCount = dr.GetInt32(4);
                    smsRecord.FailCount = dr.GetInt32(5);
                    smsRecord.TaskId = dr.GetString(6);
                    smsRecord.CompanyID = dr.GetInt32(7);
                    list.Add(smsRecord);
                }
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message);
                throw new Exception(e.Message);
            }
            finally
            {
                //关闭数据库
                close(conn);
                if (dr != null)
                {
                    dr.Close();
                }
            }
            return list;
        }

        /// <summary>
        /// 按条件、按时间查询短信
        /// </summary>        
        public static List<SmsRecord> findSmsRecordEntities(String keywords, DateTime fromTime, DateTime toTime, int control)
        {
            OleDbConnection conn = null;
            OleDbDataReader dr = null;
            OleDbCommand command = null;
            List<SmsRecord> list = new List<SmsRecord>();
            SmsRecord smsRecord = null;
            String SQL = "select * from smsrecord where t_id=" + t_id;
            List<OleDbParameter> parameters = new List<OleDbParameter>();

            //关键字的查询
            if (!keywords.Equals(""))
            {
                // Each ? needs its own parameter under positional binding, so the same pattern is
                // added four times; e.g. keywords "12" binds "%12%" to all four, matching rows
                // where any of those four columns contains 12.
                SQL = SQL + " and (phoneNumCount like ? or sms like ? or successCount like ? or failCount like ?)";
                for (int i = 0; i < 4; i++)
                {
                    parameters.Add(new OleDbParameter("@keywords" + i, OleDbType.VarWChar) { Value = "%" + keywords + "%" });
                }
            }
            // Only control 1 applies the date range; any other value ignores fromTime and toTime.
            // BETWEEN includes both ends, and the date parameters are added after the keyword
            // ones, matching their placeholder order in SQL.
            if (control == 1)
            {
                SQL = SQL + " and ([time] between ? and ?)";
                parameters.Add(new OleDbParameter("@fromTime", OleDbType.Date) { Value = fromTime });
                parameters.Add(new OleDbParameter("@toTime", OleDbType.Date) { Value = toTime });
            }
            try
            {
                conn = new OleDbConnection(url);
                conn.Open();
                command = new OleDbCommand(SQL, conn);
                command.Parameters.AddRange(parameters.ToArray());
                dr = command.ExecuteReader();
                while (dr.Read())
                {
                    smsRecord = new SmsRecord();
                    smsRecord.Id = dr.GetInt32(0);
                    smsRecord.Time = dr.GetDateTime(1);
                    smsRecord.PhoneNumCount = dr.GetInt32(2);
                    smsRecord.Sms = dr.GetString(3);
                    smsRecord.SuccessCount = dr.GetInt32(4);
                    smsRecord.FailCount = dr.GetInt32(5);
                    smsRecord.TaskId = dr.GetString(6);
                    smsRecord.CompanyID = dr.GetInt32(7);
                    list.Add(smsRecord);
                }
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message);
                throw new Exception(e.Message);
            }
            finally
            {
                //关闭数据库
                close(conn);
                if (dr != null)
                {
                    dr.Close();
                }
            }
            return list;
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="ids"></param>
        public static void delete(List<int> ids)
        {
            OleDbConnection conn = null;
            OleDbCommand command = null;
            try
            {
                conn = new OleDbConnection(url);
                StringBuilder strSql = new StringBuilder();//拼接SQL语句
                // Ids are ints written straight into the statement, and the counter adds a comma
                // after every id but the last, e.g. ids {4, 7} give "delete from smsrecord where
                // id in(4,7)"; an empty list gives "in()". No t_id filter is applied here.
                strSql.Append("delete from smsrecord where id in(");
                int i = 0;
                foreach (int id in ids)
                {
                    i++;
                    strSql.Append(id);
                    if (i < ids.Count)
                    {
                        strSql.Append(",");
                    }
                }
                strSql.Append(")");
                conn.Open();
                command = new OleDbCommand(strSql.ToString(), conn);
                command.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message);
                throw new Exception(e.Message);
            }
            finally
            {
                //关闭数据库
                close(conn);
            }
        }
    }
}
