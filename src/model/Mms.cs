/*
 * Holds one multimedia message record as a plain data object. Each public property reads and
 * writes its own private field directly, with no validation or derived values, so callers must
 * fill the fields and keep them consistent. The frame list is the only member given a non-default
 * starting value, and no call order is required.
 */
using System;
using System.Collections;

#region 文件注释
///////////////////////////////////////////////////////////////////// 
// 文件: Mms.cs 
// 说明: 彩信表实体类. 
//////////////////////////////////////////////////////////////////////
#endregion

namespace SMSClient.model
{
    /// <summary>
    /// 彩信表实体类
    /// </summary>
    public class Mms
    {
        /// <summary>
        /// Leaves every field at its default: zero for the numbers, null for the strings and byte
        /// array, and DateTime.MinValue for the three times.
        /// </summary>
        public Mms() { }
        #region 成员变量
        private int _ID;
        private string _FileName;
        private string _Title;
        private byte[] _MmsFile;
        /// <summary>
        /// Size is stored on its own and nothing here sets it from MmsFile.Length. For example, a
        /// 2048-byte file leaves Size at 0 until it is assigned.
        /// </summary>
        private long _Size;
        /// <summary>
        /// FrameNum is not tied to MmsFrames.Count, so the two can disagree if only one is updated.
        /// </summary>
        private int _FrameNum;
        private int _State;
        private DateTime _CreateTime;
        private DateTime _SendTime;
        private DateTime _DeleteTime;
        private int _CompanyID;
        #endregion;


        #region 对应数据库字段
        /// <summary>
        /// ID, 主键
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// 彩信文件名
        /// </summary>
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }
        /// <summary>
        /// 彩信标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        /// <summary>
        /// 彩信文件
        /// </summary>
        public byte[] MmsFile
        {
            // The getter returns the same array reference, so a caller that edits its bytes
            // changes this object's content.
            get { return _MmsFile; }
            set { _MmsFile = value; }
        }
        /// <summary>
        /// 彩信大小
        /// </summary>
        public long Size
        {
            get { return _Size; }
            set { _Size = value; }
        }
        /// <summary>
        /// 彩信帧数
        /// </summary>
        public int FrameNum
        {
            get { return _FrameNum; }
            set { _FrameNum = value; }
        }
        /// <summary>
        /// 状态
        /// </summary>
        public int State
        {
            get { return _State; }
            set { _State = value; }
        }
        /// <summary>
        /// 建立时间
        /// </summary>
        public DateTime CreateTime
        {
            get { return _CreateTime; }
            set { _CreateTime = value; }
        }
        /// <summary>
        /// 发送时间
        /// </summary>
        public DateTime SendTime
        {
            get { return _SendTime; }
            set { _SendTime = value; }
        }
        /// <summary>
        /// 删除时间
        /// </summary>
        public DateTime DeleteTime
        {
            get { return _DeleteTime; }
            set { _DeleteTime = value; }
        }
        /// <summary>
        /// 外键，公司id
        /// </summary>
        public int CompanyID
        {
            get { return _CompanyID; }
            set { _CompanyID = value; }
        }
        #endregion

        /// <summary>
        /// 存放彩信帧列表
        /// </summary>
        private ArrayList _mmsFrames = new ArrayList();
        /// <summary>
        /// 彩信帧列表属性
        /// </summary>
        public ArrayList MmsFrames
        {
            // The list starts empty rather than null, but the setter accepts null. Its items are
            // untyped, so readers must cast each element.
            get { return _mmsFrames; }
            set { _mmsFrames = value; }
        }
    }
}
