/*
 * Runs SQL against the local OLE DB database named by the ConnectionString setting. Every method
 * opens its own connection: ExecuteReader hands it to the returned reader, while ExecuteSql, the
 * query methods and update close it before returning. Query and QueryDataSet share one private
 * fill routine that attaches the connection to a prepared command. Any failure is logged and
 * rethrown as a plain Exception carrying only the message.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.OleDb;

namespace SMSClient.util
{
    /// <summary>
    /// 数据库访问基础类：每次调用打开自己的连接，出错时记录日志并抛出只带消息的异常
    /// </summary>
    class DbHelperSQL
    {
        private static readonly string connectionString = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();

        /// <summary>
        /// 执行查询，返回读取器（调用者负责关闭）
        /// </summary>
        public static OleDbDataReader ExecuteReader(string sql)
        {
            OleDbConnection conn = new OleDbConnection(connectionString);
            try
            {
                conn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, conn);
                // CloseConnection ties the connection's life to the reader: closing the reader
                // closes the connection, and a reader that is never closed keeps it open.
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception e)
            {
                // Only the failure path closes here, because on success the connection belongs to
                // the returned reader.
                conn.Close();
                LogUtil.log().Info(e.Message);
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        public static int ExecuteSql(string sql)
        {
            // An empty array routes to the params overload, so both forms share one code path.
            return ExecuteSql(sql, new OleDbParameter[0]);
        }

        /// <summary>
        /// 执行带参数的SQL语句，参数按位置绑定，返回影响的记录数
        /// </summary>
        public static int ExecuteSql(string sql, params OleDbParameter[] parameters)
        {
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                try
                {
                    conn.Open();
                    OleDbCommand cmd = new OleDbCommand(sql, conn);
                    foreach (OleDbParameter parameter in parameters)
                    {
                        // Parameters bind to ? placeholders by position, so their order must match
                        // the SQL.
                        cmd.Parameters.Add(parameter);
                    }
                    return cmd.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    LogUtil.log().Info(e.Message);
                    throw new Exception(e.Message);
                }
            }
        }

        /// <summary>
        /// 执行查询，结果放入数据集的指定表
        /// </summary>
        public static DataSet Query(string sql, string table)
        {
            return fill(new OleDbCommand(sql), table);
        }

        /// <summary>
        /// 执行带参数的查询，返回数据集
        /// </summary>
        public static DataSet QueryDataSet(string sql, params OleDbParameter[] parameters)
        {
            OleDbCommand cmd = new OleDbCommand(sql);
            foreach (OleDbParameter parameter in parameters)
            {
                cmd.Parameters.Add(parameter);
            }
            return fill(cmd, "ds");
        }

        /// <summary>
        /// Commands arrive without a connection; this attaches a fresh one, and the using block
        /// closes it even when Fill throws.
        /// </summary>
        private static DataSet fill(OleDbCommand cmd, string table)
        {
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                DataSet ds = new DataSet();
                try
                {
                    conn.Open();
                    cmd.Connection = conn;
                    new OleDbDataAdapter(cmd).Fill(ds, table);
                }
                catch (Exception e)
                {
                    LogUtil.log().Info(e.Message);
                    throw new Exception(e.Message);
                }
                return ds;
            }
        }

        /// <summary>
        /// 把数据集中指定表的改动（增、删、改）写回数据库，sql 为取出这些行的查询
        /// </summary>
        public static void update(DataSet ds, string sql, string table)
        {
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                try
                {
                    conn.Open();
                    OleDbDataAdapter adapter = new OleDbDataAdapter(sql, conn);
                    // The builder is never stored. Creating it hooks it to the adapter, which then
                    // generates insert, update and delete commands from the select; the update and
                    // delete commands need the select to return a primary key or unique column.
                    new OleDbCommandBuilder(adapter);
                    // Each Added, Modified or Deleted row in the named table runs its command, so
                    // rows marked deleted by DataGridViewUtil.clearSelectedRows become deletes
                    // here.
                    adapter.Update(ds, table);
                }
                catch (Exception e)
                {
                    LogUtil.log().Info(e.Message);
                    throw new Exception(e.Message);
                }
            }
        }
    }
}
