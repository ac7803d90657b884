/*
 * Finds the installed Excel executable through the Windows App Paths registry entries and turns
 * its file version into a year label. version asks GetComponentPath for the path, then
 * GetMajorVersion reads the major part of that file's version. A missing path or unreadable file
 * gives 0, which falls through to "Error".
 */
using Microsoft.Win32;
using System.Diagnostics;
using SMSClient.util;
using System.IO;

namespace SMSClient.util
{
    class GetOfficeVersion
    {
        public enum OfficeComponent
        {
            Word,
            Excel,
            PowerPoint,
            Outlook
        }

        const string RegKey = "Software\\Microsoft\\Windows\\CurrentVersion\\App Paths";

        /// <summary>
        /// 检测Excel版本
        /// </summary>
        /// <returns></returns>
        public static string version()
        {
            string excelPath = GetComponentPath(OfficeComponent.Excel);    // 注册表获取
            // GetMajorVersion is called again for each comparison, reading the file each time. Any
            // major version other than 14, 12 or 11 returns "Error".
            if (GetMajorVersion(excelPath) == 14)
                return "2010";
            else if (GetMajorVersion(excelPath) == 12)
                return "2007";
            else if (GetMajorVersion(excelPath) == 11)
                return "2003";
            else
                return "Error";
        }

        //获取办公组件路径
        //通过注册表的方法（适用于2000-2003以及2007-2010）
        static string GetComponentPath(OfficeComponent _component)
        {
            string _path = string.Empty;
            string componentExeName = string.Empty;
            switch (_component)
            {
                case OfficeComponent.Word:
                    componentExeName = "winword.exe";
                    break;
                case OfficeComponent.Excel:
                    componentExeName = "excel.exe";
                    break;
                case OfficeComponent.PowerPoint:
                    componentExeName = "powerpnt.exe";
                    break;
                case OfficeComponent.Outlook:
                    componentExeName = "outlook.exe";
                    break;
                default:
                    break;
            }
            // The per-user key is tried first, and the machine-wide key only when the per-user
            // lookup gave no path. Registry errors are swallowed and leave the path empty.
            RegistryKey _regKey = Registry.CurrentUser;
            try
            {
                _regKey = _regKey.OpenSubKey(RegKey + "\\" + componentExeName, false);
                //read default value
                if (_regKey != null)
                {
                    // The default, unnamed value of the App Paths entry holds the full path of the
                    // executable.
                    _path = _regKey.GetValue(string.Empty).ToString();
                }
            }
            catch { }
            if (_regKey != null)
                _regKey.Close();
            _regKey = Registry.LocalMachine;
            if (string.IsNullOrEmpty(_path))
            {
                try
                {
                    _regKey = _regKey.OpenSubKey(RegKey + "\\" + componentExeName, false);
                    if (_regKey != null)
                    {
                        _path = _regKey.GetValue(string.Empty).ToString();
                    }
                }
                catch { }
            }
            if (_regKey != null)
                _regKey.Close();
            return _path;
        }

        //得到主版本号，如Microsoft Office 2010(14)，Microsoft Office 2007(12)，Microsoft Office 2003(11)
        static int GetMajorVersion(string _path)
        {
            int _majorVersion = 0;
            // An empty or missing path makes File.Exists false, so 0 is returned without reading
            // version info.
            if (File.Exists(_path))
            {
                try
                {
                    FileVersionInfo _fileInfo = FileVersionInfo.GetVersionInfo(_path);
                    _majorVersion = _fileInfo.FileMajorPart;
                }
                catch { }
            }
            return _majorVersion;
        }
    }
}
