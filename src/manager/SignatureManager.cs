/*
 * Reads and writes one signature text per company in a signature table over OLE DB, using the
 * "ConnectionString" connection string from configuration and a company id taken once from
 * SMSUtil.CompanyID. update checks whether a row for that company exists, then either updates its
 * content or inserts a new row. findSignatureEntity loads the matching row into a Signature. Each
 * method opens its own connection and closes it in a finally block.
 */
using System;
using System.Configuration;
using System.Data.OleDb;
using SMSClient.model;
using SMSClient.util;

namespace SMSClient.manager {
  class SignatureManager {
    private static string url = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    /// <summary>
    /// Static readonly, so the company id is read once when the class is first used.
    /// </summary>
    private static readonly int t_id = SMSUtil.CompanyID;
    /// <summary>
    /// Accepts null, because the finally blocks call it even when the connection was never created.
    /// </summary>
    public static void close(OleDbConnection conn) {
      if (conn != null) {
        conn.Close();
      }
    }
    public static void update(Signature signature) {
      OleDbConnection conn = null;
      OleDbCommand cmd = null;
      OleDbCommand cmd1 = null;
      OleDbCommand cmd2 = null;
      OleDbDataReader reader = null;
      try {
        conn = new OleDbConnection(url);
        string query = "select count(*) from signature where t_id=" + t_id;
        conn.Open();
        cmd = new OleDbCommand(query, conn);
        reader = cmd.ExecuteReader();
        if (reader.Read()) {
          int count = reader.GetInt32(0);
          // A count of 0 means an insert. Any larger count sends one update that rewrites content
          // on every row with this company id.
          if (count > 0) {
            query = string.Format("update signature set content=? where t_id={0}", t_id);
            cmd1 = new OleDbCommand(query, conn);
            // The "?" placeholder is bound by position, so "@content" is only a label. A null
            // Content is stored as an empty string.
            cmd1.Parameters.AddWithValue("@content", signature.Content ?? string.Empty);
            cmd1.ExecuteNonQuery();
          } else {

            query = string.Format(
              "insert into signature(content,t_id) values(?,{0})",
              t_id);
            cmd2 = new OleDbCommand(query, conn);
            cmd2.Parameters.AddWithValue("@content", signature.Content ?? string.Empty);
            cmd2.ExecuteNonQuery();
          }
        }
      } catch (Exception e) {
        // Errors are only logged, so the caller is not told whether the write happened.
        LogUtil.log().Info(e.Message);
      } finally {
        close(conn);
      }     
    }
    /// <summary>
    /// 查找当前公司签名信息
    /// </summary>
    /// <returns>Signature</returns>
    public static Signature findSignatureEntity() {
      OleDbConnection conn = null;
      OleDbDataReader reader = null;
      OleDbCommand cmd = null;
      Signature signature = null;
      try {
        conn = new OleDbConnection(url);
        string query = "select * from signature where t_id=" + t_id;
        conn.Open();
        cmd = new OleDbCommand(query, conn);
        reader = cmd.ExecuteReader();
        if (reader.Read()) {
          signature = new Signature();
          // Columns 0 and 2 are read by position and content by name, so this depends on the
          // table's column order.
          signature.Id = reader.GetInt32(0);
          signature.Content = reader["content"].ToString();
          signature.CompanyID = reader.GetInt32(2);
        }
      } catch (Exception e) {
        LogUtil.log().Info(e.Message);
        // The error is rethrown as a plain Exception carrying only the message, so callers see
        // read failures here.
        throw new Exception(e.Message);
      } finally {
        close(conn);
        if (reader != null) {
          reader.Close();
        }
      }
      // Null when no row exists for this company.
      return signature;
    }
  }
}
