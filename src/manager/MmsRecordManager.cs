/*
 * Stores, lists and deletes rows of the mmsrecord table through OleDb, limited to one company id
 * taken at startup. Each method opens its own connection from the configured connection string,
 * runs one statement, and closes the connection in a finally block through close. Saving binds
 * values by position; both finders map each row to an MmsRecord by column ordinal, and the second
 * adds optional keyword and time filters. Any failure is logged and rethrown as a plain Exception
 * that carries only the original message.
 */
using SMSClient.model;
using SMSClient.util;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Text;
using System.Configuration;
using System.Globalization;

namespace SMSClient.manager
{
    class MmsRecordManager
    {
        /// <summary>
        /// Read once when the class is first used; if the "ConnectionString" entry is missing,
        /// ToString on null throws and the type fails to initialize.
        /// </summary>
        private static readonly string url = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
        /// <summary>
        /// Copied once at type initialization, so every statement here filters or writes this same
        /// company id.
        /// </summary>
        private static readonly int companyId = SMSUtil.CompanyID;
        /// <summary>
        /// Accepts null because callers reach it from finally even when the connection was never
        /// created.
        /// </summary>
        public static void close(OleDbConnection conn)
        {
            if (conn != null)
            {
                conn.Close();
            }
        }

        public static void save(MmsRecord mmsRecord)
        {
            OleDbConnection conn = null;
            OleDbCommand cmd = null;
            try
            {
                conn = new OleDbConnection(url);
                // OleDb binds "?" placeholders by position, not by name, so the parameters below
                // must be added in exactly this column order.
                string sql = "INSERT INTO mmsrecord ([time], [count], [title], [successCount],[failCount],[taskId],[companyId],[fileName]) VALUES  (?,?,?,?,?,?,?,?)";
                conn.Open();
                cmd = new OleDbCommand(sql, conn);
                // Time is bound with an explicit OleDbType.Date, while the other values take types
                // inferred by AddWithValue.
                cmd.Parameters.Add("?", OleDbType.Date).Value = mmsRecord.Time;
                cmd.Parameters.AddWithValue("?", mmsRecord.Count);
                // Null strings are stored as empty strings rather than database nulls.
                cmd.Parameters.AddWithValue("?", mmsRecord.Title ?? "");
                cmd.Parameters.AddWithValue("?", mmsRecord.SuccessCount);
                cmd.Parameters.AddWithValue("?", mmsRecord.FailCount);
                cmd.Parameters.AddWithValue("?", mmsRecord.TaskId ?? "");
                cmd.Parameters.AddWithValue("?", companyId);
                cmd.Parameters.AddWithValue("?", mmsRecord.FileName ?? "");
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message);
                // Logged and then rethrown, as the find and delete methods do.
                throw new Exception(e.Message);
            }
            finally
            {
                close(conn);
            }
        }

        public static List<MmsRecord> findMmsRecordEntities()
        {
            OleDbConnection conn = null;
            OleDbDataReader reader = null;
            OleDbCommand cmd = null;
            List<MmsRecord> mmsRecords = new List<MmsRecord>();
            MmsRecord mmsRecord = null;
            try
            {
                conn = new OleDbConnection(url);
                // companyId is an int, so formatting it inline puts only digits into the SQL.
                string sql = string.Format("select * from mmsrecord where companyId={0} order by id desc",companyId);
                conn.Open();
                cmd = new OleDbCommand(sql, conn);
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    mmsRecord = new MmsRecord();
                    // Columns are read by ordinal from "select *", so this mapping depends on the
                    // table's column order matching id, time, count, title, successCount,
                    // failCount, taskId, companyId, fileName.
                    mmsRecord.Id = reader.GetInt32(0);
                    mmsRecord.Time = reader.GetDateTime(1);
                    mmsRecord.Count = reader.GetInt32(2);
                    mmsRecord.Title = reader.GetString(3);
                    mmsRecord.SuccessCount = reader.GetInt32(4);
                    mmsRecord.FailCount = reader.GetInt32(5);
                    mmsRecord.TaskId = reader.GetString(6);
                    mmsRecord.CompanyId = reader.GetInt32(7);
                    mmsRecord.FileName = reader.GetString(8);
                    mmsRecords.Add(mmsRecord);
                }
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message);
                // Callers see a new Exception with only the message; the original exception type
                // and stack trace are not kept.
                throw new Exception(e.Message);
            }
            finally
            {
                close(conn);
                if (reader != null)
                {
                    reader.Close();
                }
            }
            // Empty when the company has no rows; newest ids come first because of the descending
            // order.
            return mmsRecords;
        }

        public static List<MmsRecord> findMmsRecordEntities(string keywords, DateTime fromTime, DateTime toTime,int control)
        {
            OleDbConnection conn = null;
            OleDbDataReader reader = null;
            OleDbCommand cmd = null;
            List<MmsRecord> mmsRecords = new List<MmsRecord>();
            MmsRecord mmsRecord = null;
            string sql = "select * from mmsrecord where companyId=" + companyId;
            // keywords must not be null, since Equals is called on it; an empty string skips the
            // keyword filter.
            if (!keywords.Equals(""))
            {
                // One keyword is matched against four columns, so four placeholders are filled
                // with the same pattern below.
                sql += " and ([count] like ? or title like ? or successCount like ? or failCount like ?)";
            }
            // Only control equal to 1 applies the time range; any other value ignores fromTime and
            // toTime.
            if (control == 1)
            {
                // Dates are written inline as #yyyy-MM-dd HH:mm:ss# literals with invariant
                // culture, and BETWEEN includes both ends of the range.
                sql += string.Format(CultureInfo.InvariantCulture, " and ([time] between #{0:yyyy-MM-dd HH:mm:ss}# and #{1:yyyy-MM-dd HH:mm:ss}#)", fromTime, toTime);
            }
            try
            {
                conn = new OleDbConnection(url);
                conn.Open();
                cmd = new OleDbCommand(sql, conn);
                if (!keywords.Equals(""))
                {
                    // For keywords "abc" the pattern is "%abc%", matching the text anywhere in the
                    // column.
                    string pattern = "%" + keywords + "%";
                    cmd.Parameters.AddWithValue("?", pattern);
                    cmd.Parameters.AddWithValue("?", pattern);
                    cmd.Parameters.AddWithValue("?", pattern);
                    cmd.Parameters.AddWithValue("?", pattern);
                }
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    mmsRecord = new MmsRecord();
                    mmsRecord.Id = reader.GetInt32(0);
                    mmsRecord.Time = reader.GetDateTime(1);
                    mmsRecord.Count = reader.GetInt32(2);
                    mmsRecord.Title = reader.GetString(3);
                    mmsRecord.SuccessCount = reader.GetInt32(4);
                    mmsRecord.FailCount = reader.GetInt32(5);
                    mmsRecord.TaskId = reader.GetString(6);
                    mmsRecord.CompanyId = reader.GetInt32(7);
                    mmsRecord.FileName = reader.GetString(8);
                    mmsRecords.Add(mmsRecord);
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
                {
                    reader.Close();
                }
            }
            return mmsRecords;
        }
        /// <summary>
        /// Puts every id inline in one statement; for example, ids 3, 7 and 9 give "delete from
        /// mmsrecord where id in(3,7,9)". Failures are logged and rethrown.
        /// </summary>
        public static void delete(List<int> ids)
        {
            OleDbConnection conn = null;
            OleDbCommand cmd = null;
            try
            {
                conn = new OleDbConnection(url);
                StringBuilder sb = new StringBuilder();
                sb.Append("delete from mmsrecord where id in(");
                int i = 0;
                foreach (int id in ids)
                {
                    i++;
                    sb.Append(id);
                    // The comma goes after every id but the last; an empty list produces "delete
                    // from mmsrecord where id in()".
                    if (i < ids.Count)
                    {
                        sb.Append(",");
                    }
                }
                sb.Append(")");
                conn.Open();
                cmd = new OleDbCommand(sb.ToString(), conn);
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
