/*
 * Keeps a tree of contact groups in the contactgroup table, where each row points to its parent
 * through parent_id and an isLeaf flag records whether it has any children. save and delete keep
 * that flag in step: adding a group clears its parent's flag, and deleting a parent's last child
 * sets it again. The recursive lookup trusts the flag to decide whether to descend, so the flag
 * must stay accurate for the tree to be read in full. delete removes a whole subtree, together
 * with the contact rows filed under each removed group. Each method opens and closes its own
 * connection, and errors are logged and rethrown with only their message.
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
    class ContactGroupManager
    {
        /// <summary>
        /// Unlike the other class, this field is not readonly; it is read from the same
        /// configuration entry.
        /// </summary>
        private static string url = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
        static readonly int t_id = SMSUtil.CompanyID;

        /// <summary>
        /// 添加联系人组
        /// </summary>
        public static void save(ContactGroup contactGroup)
        {
            OleDbConnection conn = null;
            OleDbCommand contactGroupCmd = null;
            OleDbCommand comm = null;
            try
            {
                conn = new OleDbConnection(url);
                // Column order is groupname, parent_id, isLeaf, t_id; String.Format writes the
                // bool as True or False, so Parent_id 5, IsLeaf true and t_id 2 give
                // "values(?,5,True,2)".
                String insertSql = "insert into contactgroup (groupname,parent_id,isLeaf,t_id) values(?,{0},{1},{2})";
                insertSql = String.Format(insertSql, contactGroup.Parent_id, contactGroup.IsLeaf, t_id);
                // The parent now has a child, so its leaf flag is cleared; the update touches only
                // a row in the same company whose id equals Parent_id.
                String updateSql = String.Format("update contactgroup set isLeaf=false where id={0} and t_id={1}", contactGroup.Parent_id, t_id);
                conn.Open();
                // Both commands are attached to one transaction so that the new row and the
                // parent's flag change commit together.
                OleDbTransaction tran = conn.BeginTransaction();
                contactGroupCmd = new OleDbCommand(insertSql, conn);
                contactGroupCmd.Parameters.AddWithValue("@groupname", (object)contactGroup.Groupname ?? "");
                contactGroupCmd.Transaction = tran;
                comm = new OleDbCommand(updateSql, conn);
                comm.Transaction = tran;
                contactGroupCmd.ExecuteNonQuery();
                comm.ExecuteNonQuery();
                tran.Commit();
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message, e);
                throw new Exception(e.Message);
            }
            finally
            {
                close(conn);
            }

        }
        /// <summary>
        /// 修改联系人组
        /// </summary>
        public static void update(ContactGroup contactGroup)
        {
            OleDbConnection conn = null;
            OleDbCommand comm = null;
            try
            {
                conn = new OleDbConnection(url);
                // Only the name changes; the row is matched by id without a company filter.
                String sql = String.Format("update contactgroup set groupname=? where id={0}", contactGroup.Id);
                conn.Open();
                comm = new OleDbCommand(sql, conn);
                comm.Parameters.AddWithValue("@groupname", (object)contactGroup.Groupname ?? "");
                comm.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                LogUtil.log().Info(e.Message, e);
                throw new Exception(e.Message);
            }
            finally
            {
                close(conn);
            }
        }

        /// <summary>
        /// 显示联系人组
        /// </summary>
        public static void findContactGroupEntities(Dictionary<ContactGroup, int> dic, int parent_id,int grade)
        {
            // Depth-first walk that fills dic with each group and its depth: a first call with
            // parent_id 0 and grade 0 stores top-level groups at 0, their children at 1, and so
            // on. A parent is added before its children are read, and each recursive call opens
            // its own connection while the caller's reader is still open.
            OleDbConnection conn = null;
            OleDbDataReader reader = null;
            OleDbCommand comm = null;
            ContactGroup contactGroup = null;
            try
            {
                String sql;
                conn = new OleDbConnection(url);
                // Every level, the root (parent_id 0) included, is filtered by t_id.
                if (parent_id == 0)
                {
                    sql = String.Format("select * from contactgroup where t_id={0} and parent_id={1}", t_id, parent_id);
                }
                else
                {
                    sql = String.Format("select * from contactgroup where t_id={0} and parent_id={1}", t_id, parent_id);
                }
                conn.Open();
                comm = new OleDbCommand(sql, conn);
                reader = comm.ExecuteReader();
                while (reader.Read())
                {
                    contactGroup = new ContactGroup();
                    // The ordinals assume the columns id, groupname, parent_id, isLeaf, t_id in
                    // that order.
                    contactGroup.Id = reader.GetInt32(0);
                    contactGroup.Groupname = reader.GetString(1);
                    contactGroup.Parent_id = reader.GetInt32(2);
                    contactGroup.IsLeaf = reader.GetBoolean(3);
                    contactGroup.CompanyID = reader.GetInt32(4);
                    dic.Add(contactGroup, grade);
                    // The walk descends only into groups flagged as non-leaf, so a group whose
                    // flag is wrongly true hides its children.
                    if (!contactGroup.IsLeaf)
                    {
                        findContactGroupEntities(dic,contactGroup.Id,grade+1);
                    }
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
                if (reader != null)
                    reader.Close();
            }
        }

        /// <summary>
        /// 显示联系人组
        /// </summary>
        public static List<ContactGroup> findContactGroupEntities(int parent_id)
        { 
            OleDbConnection conn = null;
            OleDbDataReader reader = null;
            OleDbCommand comm = null;
            // Returns only the direct children of parent_id, without recursion; it is empty when
            // the parent has none.
            List<ContactGroup> li=new List<ContactGroup>();
            ContactGroup contactGroup = null;
            try
            {
                String sql="";
                conn = new OleDbConnection(url);
                if (parent_id == 0)
                {
                    sql = String.Format("select * from contactgroup where t_id={0} and parent_id={1}", t_id, parent_id);
                }
                else
                {
                    sql = String.Format("select * from contactgroup where t_id={0} and parent_id={1}", t_id, parent_id);
                }
                conn.Open();
                comm = new OleDbCommand(sql, conn);
                reader = comm.ExecuteReader();
                while (reader.Read())
                {
                    contactGroup = new ContactGroup();
                    contactGroup.Id = reader.GetInt32(0);
                    contactGroup.Groupname = reader.GetString(1);
                    contactGroup.Parent_id = reader.GetInt32(2);
                    contactGroup.IsLeaf = reader.GetBoolean(3);
                    contactGroup.CompanyID = reader.GetInt32(4);
                    li.Add(contactGroup);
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
                if (reader != null)
                    reader.Close();
            }
            return li;
        }

        /// <summary>
        /// Deletes a group, its whole subtree and the contacts in each removed group, then sets the
        /// parent's leaf flag if no siblings remain. For example, if parent 5 has children 8 and 9,
        /// deleting 9 leaves a count of 1, so 5 stays non-leaf; deleting 8 afterwards gives 0, and
        /// 5 is marked as a leaf. A null argument runs no statements.
        /// </summary>
        public static void delete(ContactGroup contactGroup)
        {
            OleDbConnection conn = null;
            OleDbCommand comm1 = null;
            OleDbCommand comm2 = null;
            OleDbCommand comm3 = null;
            OleDbCommand comm4 = null;
            OleDbCommand comm5 = null;
            OleDbDataReader reader = null;
            OleDbDataReader reader2 = null;
            OleDbTransaction tran = null;
            try
            {
                conn = new OleDbConnection(url);
                conn.Open();
                tran = conn.BeginTransaction();
                if (contactGroup != null)
                {
                    if (!contactGroup.IsLeaf)
                    {
                        // The children are read inside this call's transaction, but each child is
                        // deleted by a recursive call that opens its own connection and
                        // transaction.
                        comm1 = new OleDbCommand(String.Format("select * from contactgroup where t_id={0} and parent_id={1}", t_id, contactGroup.Id), conn);
                        comm1.Transaction = tran;
                        reader = comm1.ExecuteReader();
                        while (reader.Read())
                        {
                            // The child is re-read by id so that its stored isLeaf flag decides
                            // whether the recursion goes deeper.
                            delete(findContactGroupEntityById(reader.GetInt32(0)));
                        }
                    }
                    // The contact table's column names are used as they stand: rows whose 所属用户
                    // equals the company id and whose 所属组 equals this group are removed.
                    String sql1 = String.Format("delete from contact where 所属用户={0} and 所属组={1}", t_id, contactGroup.Id);
                    String sql2 = String.Format("delete from contactgroup where t_id={0} and id={1}", t_id, contactGroup.Id);
                    comm2 = new OleDbCommand(sql1, conn);
                    comm2.Transaction = tran;
                    comm3 = new OleDbCommand(sql2, conn);
                    comm3.Transaction = tran;
                    // The contacts are removed before the group row itself.
                    comm2.ExecuteNonQuery();
                    comm3.ExecuteNonQuery();

                    // This count runs in the same transaction after the delete, so it already
                    // excludes the group just removed.
                    String sql3 = String.Format("select count(*) from contactgroup where t_id={0} and parent_id = {1}", t_id, contactGroup.Parent_id);
                    comm4 = new OleDbCommand(sql3, conn);
                    comm4.Transaction = tran;
                    reader2 = comm4.ExecuteReader();
                    if (reader2.Read())
                    {
                        int count = reader2.GetInt32(0);
                        if (count <= 0)
                        {
                            comm5 = new OleDbCommand("update contactgroup set isLeaf = true where id = " + contactGroup.Parent_id, conn);
                            comm5.Transaction = tran;
                            comm5.ExecuteNonQuery();
                        }
                    }
                    tran.Commit();
                }
            }
            catch (Exception e)
            {
                // Only this call's transaction is rolled back; subtrees already deleted by
                // recursive calls were committed on their own connections.
                if (tran != null)
                {
                    tran.Rollback();
                }
                LogUtil.log().Info(e.Message, e);
                throw new Exception(e.Message);
            }
            finally
            {
                close(conn);
                if (reader != null)
                {
                    reader.Close();
                }
                if (reader2 != null)
                {
                    reader2.Close();
                }
            }
        }
        /// <summary>
        /// 根据父节点来获取当前结点的信息
        /// </summary>
        public static ContactGroup findContactGroupEntity(int parent_id)
        {
            // Returns the first child row of parent_id within the company, or null when it has
            // none; with several children, which one comes first is left to the database.
            OleDbConnection conn = null;
            OleDbDataReader reader = null;
            OleDbCommand comm = null;
            ContactGroup contactGroup = null;
            try
            {
                String sql;
                conn = new OleDbConnection(url);
                sql = String.Format("select * from contactgroup where t_id={0} and parent_id={1}", t_id, parent_id);
                conn.Open();
                comm = new OleDbCommand(sql, conn);
                reader = comm.ExecuteReader();
                if (reader.Read())
                {
                    contactGroup = new ContactGroup();
                    contactGroup.Id = reader.GetInt32(0);
                    contactGroup.Groupname = reader.GetString(1);
                    contactGroup.Parent_id = reader.GetInt32(2);
                    contactGroup.IsLeaf = reader.GetBoolean(3);
                    contactGroup.CompanyID = reader.GetInt32(4);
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
                if (reader != null)
                    reader.Close();
            }
            return contactGroup;
        }

        /// <summary>
        /// 根据id来获取当前结点的信息
        /// </summary>
        public static ContactGroup findContactGroupEntityById(int id)
        {
            OleDbConnection conn = null;
            OleDbDataReader reader = null;
            OleDbCommand comm = null;
            ContactGroup contactGroup = null;
            try
            {
                String sql;
                conn = new OleDbConnection(url);
                // Looks the group up by id alone, without the company filter, and returns null
                // when no row matches.
                sql = "select * from contactgroup where id=" + id;
                conn.Open();
                comm = new OleDbCommand(sql, conn);
                reader = comm.ExecuteReader();
                if (reader.Read())
                {
                    contactGroup = new ContactGroup();
                    contactGroup.Id = reader.GetInt32(0);
                    contactGroup.Groupname = reader.GetString(1);
                    contactGroup.Parent_id = reader.GetInt32(2);
                    contactGroup.IsLeaf = reader.GetBoolean(3);
                    contactGroup.CompanyID = reader.GetInt32(4);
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
                if (reader != null)
                    reader.Close();
            }
            return contactGroup;
        }

        /// <summary>
        /// Reports whether a group with this name already exists under the same parent and company;
        /// the same name under a different parent does not count.
        /// </summary>
        public static bool isExist(string groupName, int parent_id)
        {
            OleDbConnection conn = null;
            OleDbDataReader reader = null;
            OleDbCommand comm = null;
            int count=0;
            try
            {
                String sql;
                conn = new OleDbConnection(url);
                sql = String.Format("select count(*) from contactgroup where groupname=? and parent_id={0} and t_id={1}", parent_id,t_id);
                conn.Open();
                comm = new OleDbCommand(sql, conn);
                // A null name is compared as an empty string.
                comm.Parameters.AddWithValue("@groupname", (object)groupName ?? "");
                reader = comm.ExecuteReader();
                if (reader.Read())
                {
                    count=reader.GetInt32(0);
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
            // Any positive count means the name is taken; a count of 0 means it is free.
            if (count==0)
            {
                return false;
            }
            return true;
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
