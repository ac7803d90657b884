/*
 * Reads two integer settings once, at type initialization; text that is not numeric makes
 * Convert.ToInt32 throw, surfacing as a type initialization error.
 */
using System;
using SMSClient.util;

namespace SMSClient.manager
{
    /// <summary>
    /// 本地设置：生日提醒提前的天数，导入号码时是否按 phoneReg 过滤（1 为过滤）
    /// </summary>
    class DatabaseManager
    {
        public static readonly int birthdaynotify = Convert.ToInt32(OperateAppConfig.GetConfigString("birthdaynotify"));

        public static readonly int filterPhone = Convert.ToInt32(OperateAppConfig.GetConfigString("filterPhone"));
    }
}
