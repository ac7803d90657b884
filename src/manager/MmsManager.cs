/*
 * Maps Mms objects to and from rows of the mms table through the DbHelperSQL helper, with every
 * method static and no state kept between calls. Writes build an SQL string plus an OleDbParameter
 * array whose order matches the placeholder order, because OleDb binds parameters by position
 * rather than by name. Reads turn a null 发送时间 or 删除时间 into DateTime.MinValue, and the full Update
 * turns DateTime.MinValue back into DBNull, so an empty time survives a read-then-update round
 * trip. A row can be removed outright with Delete or kept but marked with state 3 by DeleteLogic.
 */
using System;
using System.Collections;
using System.Text;

using System.Data;
using System.Data.OleDb;
using SMSClient.model;
using SMSClient.util;

namespace SMSClient.manager
{
    class MmsManager
    {
        /// <summary>
        /// 增加一条数据
        /// </summary>
        /// <param name="mms"></param>
        public static void save(Mms mms)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                // The column list and the values list must stay in the same order, and the
                // parameters array below must follow that same order, since positional binding
                // pairs the n-th parameter with the n-th placeholder.
                strSql.Append("insert into mms([文件名],[标题],[内容],[大小],[帧数],[状态],[创建时间],[发送时间],[删除时间],[所属用户])");
                strSql.Append(" values (@fileName,@title,@mmsFile,@size,@frameNum,@state,@createTime,@sendTime,@deleteTime,@companyID)");
                // The binary parameter's size is taken from MmsFile.Length, so a null MmsFile
                // throws here before any SQL runs and surfaces through the catch below.
                OleDbParameter[] parameters = {
					new OleDbParameter("@fileName", OleDbType.VarChar,255),
					new OleDbParameter("@title", OleDbType.VarChar,255),
					new OleDbParameter("@mmsFile", OleDbType.Binary,mms.MmsFile.Length),
					new OleDbParameter("@size", OleDbType.Numeric,4),
					new OleDbParameter("@frameNum", OleDbType.Integer,4),
					new OleDbParameter("@state", OleDbType.Integer,4),
                    new OleDbParameter("@createTime", OleDbType.Date),				
				    new OleDbParameter("@sendTime", OleDbType.Date),
                    new OleDbParameter("@deleteTime", OleDbType.Date),
                    new OleDbParameter("@companyID",OleDbType.Integer,4)};
                parameters[0].Value = mms.FileName;
                parameters[1].Value = mms.Title;
                parameters[2].Value = mms.MmsFile;
                parameters[3].Value = mms.Size;
                parameters[4].Value = mms.FrameNum;
                parameters[5].Value = mms.State;
                parameters[6].Value = mms.CreateTime;
                parameters[7].Value = mms.SendTime;
                parameters[8].Value = mms.DeleteTime;
                parameters[9].Value = mms.CompanyID;

                DbHelperSQL.ExecuteSql(strSql.ToString(), parameters);
            }
            catch (Exception e)
            {
                // Failures reach the caller as a plain Exception carrying only the original
                // message; the original exception type and stack trace are not kept.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        /// <param name="id"></param>
        public static void Delete(int id)
        {
            // Removes the row itself, unlike DeleteLogic, which leaves the row and its content in
            // the table.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from mms");
            strSql.Append(" where 编号=@id");
            OleDbParameter[] parameters = {
					new OleDbParameter("@id", OleDbType.Integer,4)			};
            parameters[0].Value = id;

            DbHelperSQL.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 删除一条mms记录,将它的状态设置为3，即为不可见。
        /// </summary>
        /// <param name="id"></param>
        public static void DeleteLogic(int id)
        {
            StringBuilder strSql = new StringBuilder();
            // Only 状态 changes; the row and its binary content stay, so GetModel still returns it,
            // and GetMms returns it unless the caller's condition excludes state 3.
            strSql.Append("update mms set 状态=3");
            strSql.Append(" where 编号=@id");
            OleDbParameter[] parameters = {
					new OleDbParameter("@id", OleDbType.Integer,4)			};
            parameters[0].Value = id;

            DbHelperSQL.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        /// <param name="mms"></param>
        /// <returns></returns>
        public static int Update(Mms mms)
        {
            // Rewrites every column except 文件名 and 所属用户, so the file name and owning user set at
            // save time are kept; the row is found by mms.ID, which the GetModel overloads fill.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update mms set ");
            // Column order here must match the parameters array, with @id last because the WHERE
            // clause comes after the SET list.
            strSql.Append("标题=@title,内容=@mmsFile,大小=@size,帧数=@frameNum,状态=@state,创建时间=@createTime,发送时间=@sendTime,删除时间=@deleteTime ");
            strSql.Append(" where 编号=@id");
            // No try/catch wraps this method, so exceptions from ExecuteSql, or a
            // NullReferenceException from a null MmsFile, reach the caller with their own type.
            OleDbParameter[] parameters = {
					new OleDbParameter("@title",OleDbType.VarChar,255),
					new OleDbParameter("@mmsFile",OleDbType.Binary,mms.MmsFile.Length),
					new OleDbParameter("@size", OleDbType.Numeric,4),
					new OleDbParameter("@frameNum", OleDbType.Integer,4),
					new OleDbParameter("@state", OleDbType.Integer,4),
					new OleDbParameter("@createTime", OleDbType.Date),
                    new OleDbParameter("@sendTime",OleDbType.Date),
                    new OleDbParameter("@deleteTime",OleDbType.Date),
					new OleDbParameter("@id", OleDbType.Integer,4)};

            parameters[0].Value = mms.Title;
            parameters[1].Value = mms.MmsFile;
            parameters[2].Value = mms.Size;
            parameters[3].Value = mms.FrameNum;
            parameters[4].Value = mms.State;
            parameters[5].Value = mms.CreateTime;
            //未设置的时间（库中原为空）仍存为空
            parameters[6].Value = mms.SendTime == DateTime.MinValue ? (object)DBNull.Value : mms.SendTime;
            parameters[7].Value = mms.DeleteTime == DateTime.MinValue ? (object)DBNull.Value : mms.DeleteTime;
            parameters[8].Value = mms.ID;

            return DbHelperSQL.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 更新文件状态
        /// </summary>
        /// <param name="state"></param>
        /// <param name="fileName"></param>
        public static int Update(int state, string fileName)
        {
            // Updates every row with this 文件名 to the given state and stamps 发送时间 with the local
            // time of the call, not a time supplied by the caller.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update mms set ");
            strSql.Append("状态=@state,发送时间=@sendTime ");
            strSql.Append(" where 文件名=@fileName");
            OleDbParameter[] parameters = {
					new OleDbParameter("@state", OleDbType.Integer,4),
                    new OleDbParameter("@sendTime",OleDbType.Date),
                    new OleDbParameter("@fileName",OleDbType.VarChar,255)};

            parameters[0].Value = state;
            parameters[1].Value = DateTime.Now;
            parameters[2].Value = fileName;

            return DbHelperSQL.ExecuteSql(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 查询一条数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Mms GetModel(int id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from mms ");
            strSql.Append(" where 编号=@id");
            OleDbParameter[] parameters = {
					new OleDbParameter("@id", OleDbType.Integer,4)			};
            parameters[0].Value = id;

            Mms model = new Mms();
            DataSet ds = DbHelperSQL.QueryDataSet(strSql.ToString(), parameters);
            // ID is set from the argument before the lookup; when no row matches, this model is
            // discarded and null is returned instead.
            model.ID = id;
            if (ds.Tables[0].Rows.Count > 0)
            {
                model.FileName = ds.Tables[0].Rows[0]["文件名"].ToString();
                model.Title = ds.Tables[0].Rows[0]["标题"].ToString();
                // The cast needs a byte array in 内容; a null content column (DBNull) throws
                // InvalidCastException.
                model.MmsFile = (byte[])ds.Tables[0].Rows[0]["内容"];
                // Numbers and dates are read by converting to text and parsing back, so a null 大小,
                // 帧数, 状态, 创建时间 or 所属用户 makes the parse throw; only the two optional times are
                // checked for DBNull.
                model.Size = long.Parse(ds.Tables[0].Rows[0]["大小"].ToString());
                model.FrameNum = int.Parse(ds.Tables[0].Rows[0]["帧数"].ToString());
                model.State = int.Parse(ds.Tables[0].Rows[0]["状态"].ToString());
                model.CreateTime = DateTime.Parse(ds.Tables[0].Rows[0]["创建时间"].ToString());
                // A null column becomes DateTime.MinValue, the marker that Update maps back to
                // DBNull.
                model.SendTime = Convert.IsDBNull(ds.Tables[0].Rows[0]["发送时间"]) ? DateTime.MinValue : DateTime.Parse(ds.Tables[0].Rows[0]["发送时间"].ToString());
                model.DeleteTime = Convert.IsDBNull(ds.Tables[0].Rows[0]["删除时间"]) ? DateTime.MinValue : DateTime.Parse(ds.Tables[0].Rows[0]["删除时间"].ToString());
                model.CompanyID = Int32.Parse(ds.Tables[0].Rows[0]["所属用户"].ToString());
                return model;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 根据文件名查询
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static Mms GetModel(string fileName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from mms ");
            strSql.Append(" where 文件名=@fileName");
            OleDbParameter[] parameters = {
					new OleDbParameter("@fileName", OleDbType.VarChar,255)			};
            parameters[0].Value = fileName;

            Mms model = new Mms();
            DataSet ds = DbHelperSQL.QueryDataSet(strSql.ToString(), parameters);
            // If several rows share the file name, only the first returned row is used; the query
            // has no ORDER BY, so which row that is rests with the database.
            if (ds.Tables[0].Rows.Count > 0)
            {
                // Here ID comes from the 编号 column, whereas the id overload copies its argument.
                model.ID = Int32.Parse(ds.Tables[0].Rows[0]["编号"].ToString());
                model.FileName = ds.Tables[0].Rows[0]["文件名"].ToString();
                model.Title = ds.Tables[0].Rows[0]["标题"].ToString();
                model.MmsFile = (byte[])ds.Tables[0].Rows[0]["内容"];
                model.Size = long.Parse(ds.Tables[0].Rows[0]["大小"].ToString());
                model.FrameNum = int.Parse(ds.Tables[0].Rows[0]["帧数"].ToString());
                model.State = int.Parse(ds.Tables[0].Rows[0]["状态"].ToString());
                model.CreateTime = DateTime.Parse(ds.Tables[0].Rows[0]["创建时间"].ToString());
                model.SendTime = Convert.IsDBNull(ds.Tables[0].Rows[0]["发送时间"]) ? DateTime.MinValue : DateTime.Parse(ds.Tables[0].Rows[0]["发送时间"].ToString());
                model.DeleteTime = Convert.IsDBNull(ds.Tables[0].Rows[0]["删除时间"]) ? DateTime.MinValue : DateTime.Parse(ds.Tables[0].Rows[0]["删除时间"].ToString());
                model.CompanyID = Int32.Parse(ds.Tables[0].Rows[0]["所属用户"].ToString());
                return model;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 带条件的查询增强灵活性
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public static DataSet GetMms(string condition)
        {
            string strSql = "select * from mms";
            // A null, empty or whitespace-only condition returns the whole table; otherwise the
            // condition is appended verbatim after WHERE and must be a complete predicate, e.g.
            // 状态<>3 gives "select * from mms where 状态<>3".
            if (condition != null && !condition.Trim().Equals(""))
            {
                strSql = strSql + " where " + condition;
            }
            DataSet mms = null;
            try
            {
                mms = DbHelperSQL.Query(strSql, "mms");
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            return mms;
        }

        /// <summary>
        /// 取得fileName
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public static ArrayList GetArrayList(string Condition)
        {
            ArrayList mmsArraylist = new ArrayList();
            OleDbDataReader dr = null;
            string strSql = "select * from mms ";
            // Condition is trimmed without a null check, so null throws NullReferenceException; an
            // empty or blank string returns every row.
            if (Condition.Trim() != "")
            {
                strSql = strSql + " where " + Condition;
            }
            // Rows are read through a forward-only data reader, one Mms per row, into an untyped
            // ArrayList whose items callers cast back to Mms.
            dr = DbHelperSQL.ExecuteReader(strSql);
            while (dr.Read())
            {
                Mms mms = new Mms();
                mms.ID = Convert.ToInt32(dr["编号"]);
                mms.FileName = dr["文件名"].ToString();
                mms.Title = dr["标题"].ToString();
                mms.MmsFile = (byte[])dr["内容"];
                // 大小 is parsed as int here, so a value above Int32.MaxValue throws
                // OverflowException, although the GetModel overloads parse the same column as
                // long.
                mms.Size = int.Parse(dr["大小"].ToString());
                mms.FrameNum = int.Parse(dr["帧数"].ToString());
                mms.State = int.Parse(dr["状态"].ToString());
                mms.CreateTime = DateTime.Parse(dr["创建时间"].ToString());
                mms.SendTime = Convert.IsDBNull(dr["发送时间"]) ? DateTime.MinValue : DateTime.Parse(dr["发送时间"].ToString());
                mms.DeleteTime = Convert.IsDBNull(dr["删除时间"]) ? DateTime.MinValue : DateTime.Parse(dr["删除时间"].ToString());
                mms.CompanyID = Int32.Parse(dr["所属用户"].ToString());
                mmsArraylist.Add(mms);
            }
            dr.Close();
            return mmsArraylist;
        }
    }
}
