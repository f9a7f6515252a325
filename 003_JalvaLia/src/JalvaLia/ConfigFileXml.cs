using System;
using System.IO;
using System.Xml;

namespace JalvaLia
{
    public class ConfigFileXml
    {
        // 检查配置文件是否存在
        static bool checkFile(string filename)
        {
            // create config file
            if (File.Exists(filename))
                return true;

            try
            {
                XmlTextWriter Writer = new XmlTextWriter(filename, null);

                Writer.Formatting = Formatting.Indented;
                Writer.WriteStartDocument(true);
                Writer.WriteStartElement("root"); // 基础节点
                Writer.WriteEndElement();
                Writer.WriteEndDocument();
                Writer.Flush();
                Writer.Close();
            }
            catch // 出现异常情况
            {
                return false;
            }

            return true;
        }

        // 检查键名是否存在,不存在时创建;出现错误时返回-1,已存在0,新创建1
        public static int checkKey(string filename, string key)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filename);

            XmlNode node = null;
            XmlNode basenode = doc.SelectSingleNode("root");
            if (basenode == null) return -1; // 文件格式错误

            XmlElement node2 = null;
            int pBegin = 0, pEnd;
            int orzValue = 0; // 0键已存在,1键为新创建
            string keyName = "";
            while (pBegin < key.Length)
            {
                pEnd = key.IndexOf('/', pBegin);
                if (pEnd < 0) pEnd = key.Length;

                keyName = key.Substring(pBegin, pEnd - pBegin);
                node = doc.SelectSingleNode("root/" + key.Substring(0, pEnd));
                if (node == null)
                {
                    node2 = doc.CreateElement(keyName);
                    basenode.AppendChild(node2);
                    node = node2;

                    orzValue = 1; // 键不存在
                }

                basenode = node;
                pBegin = pEnd + 1;
            }
            doc.Save(filename);

            return orzValue;
        }

        // 存储配置文件字符串
        public static bool writeString(string filename, string key, string value)
        {
            if (!checkFile(filename)) return false;
            if (checkKey(filename, key) < 0) return false;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filename);
            XmlNode node = doc.SelectSingleNode("root/" + key);
            if (node == null) return false;

            node.InnerText = value;
            doc.Save(filename);
            return true;
        }

        // 存储配置文件字符串
        public static bool writeString(string filename, string key, string subKey, string value)
        {
            if (!checkFile(filename)) return false;
            if (checkKey(filename, key) < 0) return false;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filename);
            XmlNode node = doc.SelectSingleNode("root/" + key);
            if (node == null) return false;

            (node as XmlElement).SetAttribute(subKey, value);
            doc.Save(filename);
            return true;
        }
        // 存储数值数据
        public static bool writeInt32(string filename, string key, int value)
        {
            return writeString(filename, key, Convert.ToString(value));
        }
        public static bool writeInt32(string filename, string key, string subKey, int value)
        {
            return writeString(filename, key, subKey, Convert.ToString(value));
        }

        // 读取配置文件字符串
        public static string readString(string filename, string key, string defaultValue)
        {
            if (!checkFile(filename)) return defaultValue;

            int val = checkKey(filename, key);
            if (val < 0) return defaultValue; // 文件格式错误,键孤立

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filename);
            XmlNode node = doc.SelectSingleNode("root/" + key);
            if (node == null) return string.Empty;

            if (val == 1) // 创建了键时, 保存默认字符串
                node.InnerText = defaultValue;

            string ret = node.InnerText;
            doc.Save(filename);
            return ret;
        }

        // 读取配置文件字符串
        public static string readString(string filename, string key, string subKey, string defaultValue)
        {
            if (!checkFile(filename)) return defaultValue; 
            if (checkKey(filename, key) < 0) return defaultValue; // 文件格式错误,键孤立

            string ret;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filename);
            XmlNode node = doc.SelectSingleNode("root/" + key);

            ret = readString(node, subKey, defaultValue);
            doc.Save(filename);

            return ret;
        }

        // 读取数值数据
        public static int readInt32(string filename, string key, int defaultValue)
        {
            int value;
            try
            {
                value = Convert.ToInt32(readString(filename, key, Convert.ToString(defaultValue)));
            }
            catch
            {
                value = 0;
            }
            return value;
        }
        public static int readInt32(string filename, string key, string subKey, int defaultValue)
        {
            int value;
            try
            {
                value = Convert.ToInt32(readString(filename, key, subKey, Convert.ToString(defaultValue)));
            }
            catch
            {
                value = 0;
            }
            return value;
        }




        // 创建节点(关联|独立)
        // 创建成功返回节点对象,失败返回空指针
        public static XmlNode create(XmlDocument doc, string key)
        {
            XmlNode node1 = null;
            XmlElement node2 = null;

            key = StringFunc.deleteFrontChar(key, '/');
            key = StringFunc.deleteRearChar(key, '/');

            string[] sp = key.Split('/');
            for (int idx = 0; idx < sp.Length; idx++)
            {
                string key2 = "";
                for (int ii = 0; ii <= idx; ii++)
                {
                    key2 += "/" + sp[ii];
                }

                if (doc.SelectSingleNode(key2) != null)
                {
                    node1 = doc.SelectSingleNode(key2);
                    continue;
                }

                // 创建节点
                node2 = doc.CreateElement(sp[idx]);
                if (idx == 0) // 根节点
                {
                    node1 = doc.AppendChild(node2);
                }
                else // 子节点
                {
                    node1 = node1.AppendChild(node2);
                }
            }

            return node1;
        }
        public static XmlNode create(XmlDocument doc, XmlNode node, string key)
        {
            XmlElement node2 = null;
            node2 = doc.CreateElement(key);
            return node.AppendChild(node2);
        }

        // 读取节点对象的内容
        public static string readString(XmlNode node, string defaultValue)
        {
            if (node == null) return string.Empty;

            string ret;
            if (StringFunc.copy(node.InnerXml, 0, "<![CDATA[".Length).Equals("<![CDATA["))
            {
                ret = node.InnerText.Replace("&amp;", "&");
            }
            else
            {
                ret = node.InnerText;
            }

            return ret;
        }
        public static string readString(XmlNode node, string subKey, string defaultValue)
        {
            if (node == null) return string.Empty;
            if ((node as XmlElement).Attributes.GetNamedItem(subKey) == null)
            {
                (node as XmlElement).SetAttribute(subKey, defaultValue);
            }

            string value = (node as XmlElement).GetAttribute(subKey);
            return value;
        }
        public static bool writeString(XmlNode node, string value)
        {
            if (node == null) return false;
            node.InnerText = value;
            return true;
        }
        public static bool writeString(XmlNode node, string subKey, string value)
        {
            if (node == null) return false;
            (node as XmlElement).SetAttribute(subKey, value);
            return true;
        }

        // 读取整形节点
        public static int readInt32(XmlNode node, int defaultValue)
        {
            int value;
            try
            {
                value = Convert.ToInt32(readString(node, Convert.ToString(defaultValue)));
            }
            catch
            {
                value = defaultValue;
            }
            return value;
        }
        public static int readInt32(XmlNode node, string subKey, int defaultValue)
        {
            int value;
            try
            {
                value = Convert.ToInt32(readString(node, subKey, Convert.ToString(defaultValue)));
            }
            catch
            {
                value = defaultValue;
            }
            return value;
        }
        public static bool writeInt32(XmlNode node, int value)
        {
            return writeString(node, Convert.ToString(value));
        }
        public static bool writeInt32(XmlNode node, string subKey, int value)
        {
            return writeString(node, subKey, Convert.ToString(value));
        }

        // 读取十六进制的数值数据
        public static int readHex(XmlNode node, int defaultValue)
        {
            int value;
            try
            {
                value = Convert.ToInt32(readString(node, Convert.ToString(defaultValue)), 16);
            }
            catch
            {
                value = defaultValue;
            }
            return value;
        }
        public static int readHex(XmlNode node, string subKey, int defaultValue)
        {
            int value;
            try
            {
                value = Convert.ToInt32(readString(node, subKey, Convert.ToString(defaultValue)), 16);
            }
            catch
            {
                value = defaultValue;
            }
            return value;
        }
        public static bool writeHex(XmlNode node, int value)
        {
            return writeString(node, string.Format("{0:X}", value));
        }
        public static bool writeHex(XmlNode node, string subKey, int value)
        {
            return writeString(node, subKey, string.Format("{0:X}", value));
        }

        // 创建一个属性对象
        public static void appendAttr(XmlDocument doc, XmlNode node, string key, string value)
        {
            XmlAttribute attr = doc.CreateAttribute(key);
            attr.Value = value;
            node.Attributes.Append(attr);
        }

        // 编码为CDATA
        public static string getCData(string value) { return "<![CDATA[" + value.Replace("]]>", "]]]]><![CDATA[>") + "]]>"; }
        // 换行统一为\r\n后编码为CDATA
        public static string getCDataText(string value) { return getCData(value.Replace("\r\n", "\n").Replace("\n", "\r\n")); }
        // 含有<或>时自动编码为CDATA
        public static string getDDataTextAuto(string value)
        {
            value = value.Replace("&", "&amp;");
            if (value.IndexOf('<') >= 0)
            {
                return getCDataText(value);
            }
            else if (value.IndexOf('>') >= 0)
            {
                return getCDataText(value);
            }
            return value;
        }
    }
}
