/*
 * Reads and writes contact rows in an OLE DB database, limited to the company id held in t_id, and
 * manages the extra user-defined columns that follow the fixed ones. Most queries are built as SQL
 * text with string formatting: escape doubles single quotes in text values and columnName brackets
 * identifiers. Only the mobile number in save is bound as a command parameter. Some methods open
 * their own OleDbConnection and close it in finally, while others pass SQL to DbHelperSQL. Several
 * methods log failures, and all rethrow them as a plain Exception carrying only the original
 * message.
 */
using System;
using System.Data.OleDb;
using System.Collections;
using SMSClient.model;
using System.Collections.Generic;
using SMSClient.util;
using System.Configuration;
using System.Data;
using System.Text;
using System.Globalization;

namespace SMSClient.manager
{
    class ContactManager
    {

        /// <summary>
        /// Read once, when the class is first used. If the configuration has no "ConnectionString"
        /// entry, ToString on the null lookup throws and the type fails to initialise.
        /// </summary>
        static readonly String url = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();

        /// <summary>
        /// Day offset for the birthday searches. It is copied once at class initialisation, so
        /// later changes to DatabaseManager.birthdaynotify are not seen here.
        /// </summary>
        private static readonly int birthdaynotify = DatabaseManager.birthdaynotify;

        /// <summary>
        /// Company id, also copied once. Every query here except findContactEntity and delete
        /// filters 所属用户 by it, and save writes it as the owner of new rows.
        /// </summary>
        private static readonly int t_id = SMSUtil.CompanyID;

        public static void close(OleDbConnection conn)
        {
            if (conn != null)
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a '...' SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null stays null, which string.Format renders as an empty literal ''.
        /// </summary>
        private static String escape(String value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Removes every closing bracket and wraps the rest in brackets, so a name with spaces or
        /// Chinese characters stays one identifier, e.g. "a]b c" becomes "[ab c]".
        /// </summary>
        private static String columnName(String columnname)
        {
            return "[" + columnname.Replace("]", "") + "]";
        }


        /// <summary>
        /// 拿自定义数据的列名
        /// </summary>
        public static ArrayList getcolumn()
        {
            // Only the names of columns at position 11 and later are collected; the first eleven
            // are skipped.
            OleDbDataReader dr = DbHelperSQL.ExecuteReader("select * from contact");
            ArrayList list = new ArrayList();
            for (int i = 11; i < dr.FieldCount; i++)
            {
                list.Add(dr.GetName(i));
            }
            dr.Dispose();
            return list;
        }

        /// <summary>
        /// 拿自定义数据的列名
        /// </summary>
        public static String getcolumnstr()
        {
            // Covers the same column range as getcolumn, joined by commas with no trailing comma,
            // e.g. x and y give "x,y". With no custom columns the result is the empty string,
            // which save tests for.
            OleDbDataReader dr = DbHelperSQL.ExecuteReader("select * from contact");
            StringBuilder sb = new StringBuilder();
            for (int i = 11; i < dr.FieldCount; i++)
            {
                sb.Append(dr.GetName(i));
                if (i < dr.FieldCount - 1)
                {
                    sb.Append(",");
                }
            }
            dr.Dispose();
            return sb.ToString();
        }

        /// <summary>
        /// 增加自定义数据列
        /// </summary>
        public static void addcolumn(String columnname)
        {
            try
            {
                // Adds the column as Access type note. Any failure, including a duplicate name,
                // reaches the caller only as the fixed busy message.
                DbHelperSQL.ExecuteSql(String.Format("alter table contact add column {0} note",columnName(columnname)));
            }
            catch (Exception)
            {
                throw new Exception("系统忙，请待会儿再试！");
            }
        }

        /// <summary>
        /// 删除自定义数据列
        /// </summary>
        public static void delcolumn(String columnname)
        {
            try
            {
                DbHelperSQL.ExecuteSql("alter table contact drop column " + columnName(columnname));
            }
            catch (Exception)
            {
                throw new Exception("系统忙，请待会儿再试！");
            }
        }


        public static void save(Contact contact, String costomerfieldsvalue)
        {
            OleDbConnection conn = null;
            OleDbCommand sqlcmd = null;
            try
            {
                conn = new OleDbConnection(url);
                string sql = null;
 
                // Custom values are written only when the table has custom columns and the caller
                // passed a non-empty value string. Otherwise the shorter insert leaves custom
                // columns unset.
                if (!String.Empty.Equals(getcolumnstr()) && costomerfieldsvalue!=null && !costomerfieldsvalue.Equals(""))
                {
                    // Format index {1} is never referenced, because the mobile number goes in
                    // through the ? placeholder. Dates use the Jet #...# literal with
                    // InvariantCulture, so the separators ignore the machine locale.
                    // costomerfieldsvalue is inserted as given between one pair of quotes. For
                    // several custom columns it must already hold the separators in getcolumnstr
                    // order, e.g. a','b yields 'a','b'.
                    sql = string.Format(CultureInfo.InvariantCulture,
                    "insert into contact (姓名,手机号码,性别,生日,公司,职位,所属组,备注,所属用户," + getcolumnstr() + ") values('{0}',?,'{2}',#{3:yyyy-MM-dd HH:mm:ss}#,'{4}','{5}',{6},'{7}',{8},'{9}')", 
                    escape(contact.Name),contact.Mobile, escape(contact.Sex), contact.Birthday, escape(contact.Company), escape(contact.Position), contact.Contactgroup, escape(contact.Other),t_id,costomerfieldsvalue);
                }
                else
                {
                    sql = string.Format(CultureInfo.InvariantCulture,
                    "insert into contact (姓名,手机号码,性别,生日,公司,职位,所属组,备注,所属用户) values('{0}',?,'{2}',#{3:yyyy-MM-dd HH:mm:ss}#,'{4}','{5}',{6},'{7}',{8})", 
                    escape(contact.Name), contact.Mobile, escape(contact.Sex),contact.Birthday, escape(contact.Company), escape(contact.Position), contact.Contactgroup, escape(contact.Other),t_id);
                }
                conn.Open();
                sqlcmd = new OleDbCommand(sql, conn);
                // OLE DB binds parameters by position, so this value fills the only ?. A null
                // mobile is stored as an empty string.
                sqlcmd.Parameters.AddWithValue("@mobile", (object)contact.Mobile ?? "");
                sqlcmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                close(conn);
            }
        }
        /// <summary>
        /// contactgroupid 0 returns every group of this company; any other value limits the result
        /// to that group.
        /// </summary>
        public static DataSet getContact(int contactgroupid)
        {
            string sql = string.Format("select * from contact where 所属用户={0}",t_id);
            if(contactgroupid!=0)
            {
                sql = sql+" and 所属组="+contactgroupid;
            }

            return DbHelperSQL.Query(sql, "contact");
        }

        /// <summary>
        /// Builds the same select as getContact for the given group and passes it, with the edited
        /// DataSet, to DbHelperSQL.update. The query therefore matches the one that loaded the data
        /// when the same group id is used.
        /// </summary>
        public static void update(DataSet ds,int contactgroupid)
        {
            try
            {
                string sql = string.Format("select * from contact where 所属用户={0}", t_id);
                if (contactgroupid != 0)
                {
                    sql = sql + " and 所属组=" + contactgroupid;
                }
                DbHelperSQL.update(ds, sql, "contact");
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// An empty keyword returns all of this company's contacts. A null keyword throws on Equals
        /// and reaches the caller as a plain Exception.
        /// </summary>
        public static DataSet search(string keywords)
        {
            try
            {
                string sql = "select * from contact where 所属用户=" + t_id;
                if (!keywords.Equals(""))
                {
                    // The same escaped keyword fills every {0} and is matched as a substring of
                    // name, mobile, company, position, sex or note, e.g. "13" finds any mobile
                    // containing 13.
                    sql += string.Format(" and (姓名 like '%{0}%' or 手机号码 like '%{0}%' or 公司 like '%{0}%' or 职位 like '%{0}%' or 性别 like '%{0}%' or 备注 like '%{0}%')",escape(keywords));
                }

                return DbHelperSQL.Query(sql, "contact");
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            
        }

        /// <summary>
        /// Returns Contact objects instead of a DataSet. searchStyle 0 selects by upcoming
        /// birthday; any other value selects by birthday range.
        /// </summary>
        public static List<Contact> findContactEntities(DateTime fromTime, DateTime toTime,int searchStyle)
        {
            OleDbConnection conn = null;
            OleDbDataReader dr = null;
            OleDbCommand sqlcmd = null;

            List<Contact> list = new List<Contact>();
            Contact entity = null;
            try
            {
                conn = new OleDbConnection(url);
                string sql = "select * from contact where 所属用户=" + t_id;
                if (searchStyle == 0)//按生日发送
                {
                    // date()+N is today plus N days in Jet SQL, and only day and month are
                    // compared, so the birth year is ignored. With birthdaynotify 3, contacts
                    // whose birthday falls three days after today match. fromTime and toTime are
                    // unused in this mode.
                    sql += string.Format(" and day(生日)=day(date()+{0}) and  month(生日)=month(date()+{0}) ",birthdaynotify); 
                }
                else
                {
                    sql += string.Format(CultureInfo.InvariantCulture, " and  生日 between #{0:yyyy-MM-dd HH:mm:ss}# and #{1:yyyy-MM-dd HH:mm:ss}#", fromTime,toTime);
                }
                conn.Open();
                sqlcmd = new OleDbCommand(sql, conn);
                dr = sqlcmd.ExecuteReader();
               
                while (dr.Read())
                {
                    entity = new Contact();
                    entity.Id =Convert.ToInt32( dr["编号"].ToString());
                    // Appending "" turns a DBNull value into an empty string.
                    entity.Name = dr["姓名"]+"";
                    entity.Mobile = dr["手机号码"] + "";
                    entity.Company = dr["公司"] + "";
                    entity.Position = dr["职位"] + "";
                    entity.Sex = dr["性别"] + "";
                    // A DBNull group becomes an empty string, and Convert.ToInt32 throws on it,
                    // which aborts the whole read.
                    entity.Contactgroup = Convert.ToInt32(dr["所属组"].ToString());
                    entity.Other = dr["备注"] + "";
                    // A present column never yields C# null. DBNull.ToString() is empty, so the
                    // Trim check is what catches a missing birthday, which then gets the fixed
                    // default date.
                    if (dr["生日"] != null && dr["生日"].ToString().Trim() != "")
                    {
                        entity.Birthday = Convert.ToDateTime(dr["生日"].ToString());
                    }
                    else
                    {
                        entity.Birthday = Convert.ToDateTime("1977-1-1");
                    }
                    
                    entity.CompanyID = Convert.ToInt32(dr["所属用户"].ToString());
                    list.Add(entity);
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
                if (dr != null)
                {
                    dr.Close();
                }
            }

            return list;
        }

        /// <summary>
        /// Returns only this company's rows still flagged isupload=0, then sets the flag to 1 on
        /// all such rows. Each contact is therefore handed out once, and later calls return only
        /// rows added or reset since.
        /// </summary>
        public static List<Contact> findContactEntities()
        {
            OleDbConnection conn = null;
            OleDbDataReader dr = null;
            OleDbCommand sqlcmd = null;
            List<Contact> list = new List<Contact>();
            Contact entity = null;
            try
            {
                conn = new OleDbConnection(url);
                string sql = string.Format("select * from contact where 所属用户={0} and isupload=0", t_id);
                conn.Open();
                sqlcmd = new OleDbCommand(sql, conn);
                dr = sqlcmd.ExecuteReader();

                while (dr.Read())
                {
                    entity = new Contact();
                    entity.Id = Convert.ToInt32(dr["编号"].ToString());
                    entity.Name = dr["姓名"] + "";
                    entity.Mobile = dr["手机号码"] + "";
                    entity.Company = dr["公司"] + "";
                    entity.Position = dr["职位"] + "";
                    entity.Sex = dr["性别"] + "";
                    entity.Contactgroup = Convert.ToInt32(dr["所属组"].ToString());
                    entity.Other = dr["备注"] + "";
                    if (dr["生日"] != null && dr["生日"].ToString().Trim() != "")
                    {
                        entity.Birthday = Convert.ToDateTime(dr["生日"].ToString());
                    }
                    else
                    {
                        entity.Birthday = Convert.ToDateTime("1977-1-1");
                    }
                    
                    entity.CompanyID = Convert.ToInt32(dr["所属用户"].ToString());
                    list.Add(entity);
                }
                // Runs through DbHelperSQL after the reader loop, outside this connection. If
                // reading throws, this line is skipped, so the flags stay 0 and the rows come back
                // on the next call.
                DbHelperSQL.ExecuteSql(string.Format("update contact set isupload=1 where 所属用户={0} and isupload=0",t_id));
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message);
                throw new Exception(e.Message);
            }
            finally
            {
                close(conn);
                if (dr != null)
                {
                    dr.Close();
                }
            }

            return list;
        }

        /// <summary>
        /// DataSet form of findContactEntities(DateTime, DateTime, int), with the same two modes
        /// and the same day offset.
        /// </summary>
        public static DataSet search(DateTime fromTime, DateTime toTime, int searchStyle)
        {
            try
            {
                string sql = "select * from contact where 所属用户=" + t_id;
                if (searchStyle == 0)//按生日发送
                {
                    sql += string.Format(" and day(生日)=day(date()+{0}) and  month(生日)=month(date()+{0}) ", birthdaynotify);
                }
                else
                {
                    sql += string.Format(CultureInfo.InvariantCulture, " and  生日 between #{0:yyyy-MM-dd HH:mm:ss}# and #{1:yyyy-MM-dd HH:mm:ss}#", fromTime, toTime);
                }

                return DbHelperSQL.Query(sql, "contact");
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message);
                throw new Exception(e.Message);
            }
            
        }

        /// <summary>
        /// Builds one IN list, e.g. ids 3, 7, 9 give "delete from contact where 编号 in(3,7,9)". The
        /// counter is compared with ids.Count so no trailing comma is written. Rows are matched by
        /// id alone, without the company filter.
        /// </summary>
        public static void delete(List<Int32> ids)
        {
            OleDbConnection conn = null;
            OleDbCommand sqlcmd = null;
            try
            {
                conn = new OleDbConnection(url);
                StringBuilder sb = new StringBuilder();
                sb.Append("delete from contact where 编号 in(");
                int i = 0;
                foreach (int id in ids)
                {
                    i++;
                    sb.Append(id);
                    if (i < ids.Count)
                    {
                        sb.Append(",");
                    }
                }
                sb.Append(")");
                conn.Open();
                sqlcmd = new OleDbCommand(sb.ToString(), conn);
                sqlcmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message,e);
                throw new Exception(e.Message);
            }
            finally
            {
                close(conn);
            }
        }

        /// <summary>
        /// Looks up one contact by 编号 without the company filter. Returns null when no row matches
        /// and maps columns the same way findContactEntities does.
        /// </summary>
        public static Contact findContactEntity(int id)
        {
            OleDbConnection conn = null;
            OleDbDataReader dr = null;
            OleDbCommand sqlcmd = null;
            Contact entity = null;
            try
            {
                conn = new OleDbConnection(url);
                string sql = "select * from contact where 编号=" + id;
                conn.Open();
                sqlcmd = new OleDbCommand(sql, conn);
                dr = sqlcmd.ExecuteReader();
                if (dr.Read())
                {
                    entity = new Contact();
                    entity.Id = Convert.ToInt32(dr["编号"].ToString());
                    entity.Name = dr["姓名"] + "";
                    entity.Mobile = dr["手机号码"] + "";
                    entity.Company = dr["公司"] + "";
                    entity.Position = dr["职位"] + "";
                    entity.Sex = dr["性别"] + "";
                    entity.Contactgroup = Convert.ToInt32(dr["所属组"].ToString());
                    entity.Other = dr["备注"] + "";
                    if (dr["生日"] != null && dr["生日"].ToString().Trim() != "")
                    {
                        entity.Birthday = Convert.ToDateTime(dr["生日"].ToString());
                    }
                    else
                    {
                        entity.Birthday = Convert.ToDateTime("1977-1-1");
                    }
                    
                    entity.CompanyID = Convert.ToInt32(dr["所属用户"].ToString());
                }
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message, e);
                throw new Exception(e.Message);
            }
            finally
            {
                close(conn);
                if (dr != null)
                {
                    dr.Close();
                }
            }
            return entity;
        }
    }
}
