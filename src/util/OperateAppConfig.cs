#region Namespaces

using System.Configuration;
using System.Xml;
using System.Windows.Forms;
using System.Data.OleDb;

#endregion

namespace SMSClient.util
{
	/// <summary>
	/// 配置文件类
	/// </summary>
	class OperateAppConfig
	{
        /// <summary>
        /// 获取指定键的配置值
        /// </summary>
        /// <param name="key">AppSettings节下的键名</param>
        /// <returns>配置的 AppSettings 节中的指定值。</returns>
        public static string GetConfigString(string key)
        {
            // Returns null when the key is absent.
            return ConfigurationSettings.AppSettings[key];
        }

        /// <summary>
        /// 写AppSettings节点项，不支持立即生效
        /// </summary>
        /// <param name="AppKey">关键字</param>
        /// <param name="AppValue">值</param>
        public static void SetValue(string AppKey, string AppValue)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(Application.ExecutablePath + ".config");

            // 查找<appSettings>节点
            XmlNode xNode;
            XmlElement xElem;
            // The config file must already contain an appSettings element.
            xNode = xDoc.SelectSingleNode("//appSettings");

            // The XPath is relative, so it matches only an add element with this key under
            // appSettings.
            xElem = (XmlElement)xNode.SelectSingleNode(string.Format("add[@key='{0}']", AppKey));
            if (xElem != null) xElem.SetAttribute("value", AppValue);
            else
            {
                xElem = xDoc.CreateElement("add");
                xElem.SetAttribute("key", AppKey);
                xElem.SetAttribute("value", AppValue);
                // A new key becomes the last child of appSettings.
                xNode.AppendChild(xElem);
            }
            xDoc.Save(Application.ExecutablePath + ".config");
        }
    }
}
