/*
 * Reads and writes settings in XML files whose document element is named by rootName, addressing
 * each value with a '/'-separated key below that element. The file-based methods call checkFile to
 * create a missing file with an empty root, then checkKey to create any missing elements along the
 * key, then load the file again to read or set a node's text or an attribute and save it back, so
 * even reads can change the file. The XmlNode overloads do the same reads and writes on a node the
 * caller holds and leave saving to the caller. getCData and getDDataTextAuto prepare text for
 * CDATA storage, and readString(XmlNode, string) undoes the ampersand escaping when it finds
 * CDATA.
 */
using System;
using System.Xml;
using System.IO;

namespace JalvaLia
{
    // 文件存储为UTF-8,最好存储为UTF-8 ，这样不会乱码。

    /// <summary>
    /// 本类主要用于XML文件的读取写入清空等
    /// </summary>
    public class ConfigFileXml
    {
        /// <summary>
        /// Every method here matches against this name, so changing it makes files whose root has
        /// the old name fail checkKey with -1.
        /// </summary>
        public static string rootName = "root";// XML的根节点名，这是静态变量，一旦写入不需要再改，并且程序中使用的地方很多，为了方便，这个没有改为key-value的结构
        private static bool checkFile(string filename)
        {
            // An existing file counts as valid without its contents being checked; otherwise a new
            // document holding only an empty root element is written, and false is returned if
            // writing throws.
            if (System.IO.File.Exists(filename))
            {//目标文件已经存在
                return true;
            }
            else
            {//目标文件不存在
                // File.Create()这个函数会让文件一直保持 Open状态,后果是无法对文件进行后续操作(删除会提示文件正在使用),只
                // 能使用程序强行关闭
                try
                {
                    //建新文件
                    XmlTextWriter textWriter = new XmlTextWriter(filename, null);

                    //写入Xml文件
                    textWriter.Formatting = Formatting.Indented;
                    // Passing true writes standalone="yes" in the XML declaration.
                    textWriter.WriteStartDocument(true);
                    textWriter.WriteStartElement(ConfigFileXml.rootName);
                    textWriter.WriteEndElement();
                    textWriter.WriteEndDocument();

                    textWriter.Flush();
                    // Closing releases the file so the Load in checkKey can open it afterwards.
                    textWriter.Close();
                }
                catch
                {
                    return false;
                }
                return true;
            }
        }
        // 根据指定的key值判断其节点是否存在,存在返回0,否则创建节点并返回1,出错返回-1
        public static int checkKey(string filename, string key)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // Load exceptions, such as a missing or malformed file, are not caught here and reach
            // the caller.
            xmlDoc.Load(filename);
            XmlNode node = null;
            // Selecting from the document matches only when the document element is named
            // rootName; any other root gives -1.
            XmlNode xmlRootNode = xmlDoc.SelectSingleNode(ConfigFileXml.rootName);
            if (xmlRootNode == null) return -1;
            XmlElement xmlNewElem = null;
            int i = 0, j, rtn = 0;
            string tmp = "";
            // Walks the key one segment at a time: j ends the current segment, and the whole
            // prefix up to j is looked up below the root. For key "A/B" with only root/A present,
            // A is found, root/A/B is missing, so B is created under A and the result is 1. An
            // empty key skips the loop and returns 0.
            while (i < key.Length)
            {
                j = key.IndexOf('/', i);
                if (j < 0)
                {
                    j = key.Length;
                }
                tmp = key.Substring(i, j - i);
                node = xmlDoc.SelectSingleNode(ConfigFileXml.rootName + "/" + key.Substring(0, j));
                if (node == null)
                {
                    xmlNewElem = xmlDoc.CreateElement(tmp);
                    xmlRootNode.AppendChild(xmlNewElem);
                    node = xmlNewElem;
                    rtn = 1;
                }
                xmlRootNode = node;
                i = j + 1;
            }
            // The file is saved even when nothing was created.
            xmlDoc.Save(filename);
            return rtn;
        }
        public static XmlNode createPath(XmlDocument xmlDoc, string path)
        {
            XmlNode xmlRootNode = null;
            XmlNode node = null;
            // Unlike checkKey, the path is rooted at the document itself, so the first segment is
            // the document element; a missing first segment is appended to the document, which
            // XmlDocument only accepts while it has no root element.
            path = StringFunc.deleteFrontChar(path, '/');
            path = StringFunc.deleteRearChar(path, '/');
            string[] s_value = path.Split('/');
            if (s_value.Length <= 0) return null;
            path = "";
            for (int i = 0; i < s_value.Length; i++)
            {
                path = path + "/" + s_value[i];
                // Each pass extends the absolute XPath by one segment, so "a/b" probes /a and then
                // /a/b and creates whichever is missing under the previous node.
                xmlRootNode = xmlDoc.SelectSingleNode(path);
                if (xmlRootNode == null)
                {
                    xmlRootNode = xmlDoc.CreateElement(s_value[i]);
                    if (node == null)
                    {
                        xmlDoc.AppendChild(xmlRootNode);
                    }
                    else
                    {
                        node.AppendChild(xmlRootNode);
                    }
                }
                node = xmlRootNode;
            }
            return xmlRootNode;
        }

        // key为/分开的路径表达式
        /// <summary>
        /// 保存初始化文件中指定参数
        /// </summary>
        /// <param name="key">章节</param>
        /// <param name="value">要存的值</param>
        /// <remarks>
        /// 实例：
        ///     writeString("Section/Section1/SectionA","hi");
        /// </remarks>
        public static bool writeString(string filename, string key, string value)
        {
            // checkKey loads and saves the file, and it is loaded again below, so each write reads
            // and saves the file twice.
            if (!checkFile(filename)) return false;
            if (checkKey(filename, key) < 0) return false;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filename);
            // The key is relative to the root element, so "Section/Section1" selects
            // root/Section/Section1.
            XmlNode node = xmlDoc.SelectSingleNode(ConfigFileXml.rootName + "/" + key);
            if (node == null) return false;
            node.InnerText = value;
            xmlDoc.Save(filename);
            return true;
        }//end of WriteString

        // writeString的重载函数，当修改节点的属性时使用，以免属性名和节点名冲突
        public static bool writeString(string filename, string key, string subKey, string value)
        {
            if (!checkFile(filename)) return false;
            if (checkKey(filename, key) < 0) return false;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filename);
            XmlNode node = xmlDoc.SelectSingleNode(ConfigFileXml.rootName + "/" + key);
            if (node == null) return false;
            ((node as XmlElement)).SetAttribute(subKey, value);
            xmlDoc.Save(filename);
            return true;
        }//end of WriteString
        public static bool writeInt32(string filename, string key, int value)
        {
            // Stores the decimal text of value.
            return writeString(filename, key, System.Convert.ToString(value));
        }
        public static bool writeInt32(string filename, string key, string subKey, int value)
        {
            return writeString(filename, key, subKey, System.Convert.ToString(value));
        }
        //end of WriteInt32
        /// <summary>
        /// 读取初始化文件中的指定参数
        /// </summary>
        /// <param name="key">章节号</param>
        /// <param name="defaultValue">缺省值</param>
        /// <returns>读出值</returns>
        /// <remarks>
        /// 实例：
        /// readString("Section1/SectionA","hi");
        /// </remarks>
        public static string readString(string filename, string key, string defaultValue)
        {
            if (!checkFile(filename)) return defaultValue;
            // rt is 1 when checkKey had to create part of the key; once a segment is missing every
            // later one is created too, so the leaf is then new and empty.
            int rt = checkKey(filename, key);
            if (rt < 0) return defaultValue;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filename);
            XmlNode node = xmlDoc.SelectSingleNode(ConfigFileXml.rootName + "/" + key);
            if (node == null) return defaultValue;
            // A newly created node gets defaultValue as its text and the save below stores it, so
            // the next read finds it; an existing empty node returns empty text, not defaultValue.
            if (rt == 1) node.InnerText = defaultValue;
            string value = node.InnerText;
            xmlDoc.Save(filename);
            return value;
        }

        // readString的重载函数，读取节点的属性
        public static string readString(string filename, string key, string subKey,
            string defaultValue)
        {
            if (!checkFile(filename)) return defaultValue;
            if (checkKey(filename, key) < 0) return defaultValue;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filename);
            XmlNode node = xmlDoc.SelectSingleNode(ConfigFileXml.rootName + "/" + key);
            // The XmlNode overload adds the attribute with defaultValue when it is missing, and
            // the save here makes that addition permanent.
            string value = readString(node, subKey, defaultValue);
            xmlDoc.Save(filename);
            return value;
        }//end of ReadString
        public static int readInt32(string filename, string key, int defaultValue)
        {
            int rt;
            try
            {
                // Any exception inside, including a failed file load or text that is not a decimal
                // Int32, gives defaultValue.
                rt = System.Convert.ToInt32(readString(filename, key, System.Convert.ToString(defaultValue)));
            }
            catch
            {
                rt = defaultValue;
            }
            return rt;
        }
        public static int readInt32(string filename, string key, string subKey, int defaultValue)
        {
            int rt;
            try
            {
                rt = System.Convert.ToInt32(readString(filename, key, subKey, System.Convert.ToString(defaultValue)));
            }
            catch
            {
                rt = defaultValue;
            }
            return rt;
        }
        //end of ReadInt32
        public static XmlNode create(System.Xml.XmlDocument doc, string key)
        {
            // Builds the same absolute path as createPath but rebuilds the prefix string from the
            // first segment on each pass; a missing first segment is appended to the document
            // itself.
            XmlNode xmlRootNode = null;
            XmlElement xmlNewElem = null;
            key = StringFunc.deleteFrontChar(key, '/');
            key = StringFunc.deleteRearChar(key, '/');
            string[] s_value = key.Split('/');
            for (int i = 0; i < s_value.Length; i++)
            {
                string s_path = "";
                for (int j = 0; j <= i; j++)
                {
                    s_path = s_path + "/" + s_value[j];
                }
                if (doc.SelectSingleNode(s_path) != null)
                {
                    xmlRootNode = doc.SelectSingleNode(s_path);
                }
                else
                {
                    xmlNewElem = doc.CreateElement(s_value[i]);
                    if (i == 0)
                    {
                        xmlRootNode = doc.AppendChild(xmlNewElem);
                    }
                    else
                    {
                        xmlRootNode = xmlRootNode.AppendChild(xmlNewElem);
                    }
                }
            }
            return xmlRootNode;
        }
        public static XmlNode create(System.Xml.XmlDocument doc, XmlNode node, string key)
        {
            XmlElement xmlNewElem = null;
            // Always appends a new child named key, even when a child with that name already
            // exists.
            xmlNewElem = doc.CreateElement(key);
            return node.AppendChild(xmlNewElem);
        }
        public static string readString(XmlNode node, string defaultValue)
        {
            if (node == null) return defaultValue;
            string value;

            // Only text whose inner XML begins with a CDATA section has "&amp;" turned back into
            // "&", reversing the escaping getDDataTextAuto applies before wrapping text in CDATA.
            if (StringFunc.copy(node.InnerXml, 0, "<![CDATA[".Length).Equals("<![CDATA["))
            {
                value = node.InnerText.Replace("&amp;", "&");
            }
            else
            {
                value = node.InnerText;
            }
            return value;
        }
        public static string readString(XmlNode node, string subKey, string defaultValue)
        {
            if (node == null) return defaultValue;
            // A missing attribute is added with defaultValue, so reading changes the node.
            if (((node as XmlElement)).Attributes.GetNamedItem(subKey) == null)
            {
                ((node as XmlElement)).SetAttribute(subKey, defaultValue);
            }
            string value = ((node as XmlElement)).GetAttribute(subKey);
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
            ((node as XmlElement)).SetAttribute(subKey, value);
            return true;
        }
        //end of ReadString
        public static int readInt32(XmlNode node, int defaultValue)
        {
            int rt;
            try
            {
                rt = System.Convert.ToInt32(readString(node, System.Convert.ToString(defaultValue)));
            }
            catch
            {
                rt = defaultValue;
            }
            return rt;
        }
        public static int readInt32(XmlNode node, string subKey, int defaultValue)
        {
            int rt;
            try
            {
                rt = System.Convert.ToInt32(readString(node, subKey, System.Convert.ToString(defaultValue)));
            }
            catch
            {
                rt = defaultValue;
            }
            return rt;
        }
        public static bool writeInt32(XmlNode node, int value)
        {
            return writeString(node, System.Convert.ToString(value));
        }
        public static bool writeInt32(XmlNode node, string subKey, int value)
        {
            return writeString(node, subKey, System.Convert.ToString(value));
        }
        //end of ReadInt32
        public static int readHex(XmlNode node, int defaultValue)
        {
            int rt;
            try
            {
                // The text is parsed as base 16, and text Convert.ToInt32 cannot read in base 16
                // yields defaultValue.
                rt = System.Convert.ToInt32(readString(node, System.Convert.ToString(defaultValue)), 16);
            }
            catch
            {
                rt = defaultValue;
            }
            return rt;
        }
        public static int readHex(XmlNode node, string subKey, int defaultValue)
        {
            int rt;
            try
            {
                rt = System.Convert.ToInt32(readString(node, subKey, System.Convert.ToString(defaultValue)), 16);
            }
            catch
            {
                rt = defaultValue;
            }
            return rt;
        }
        public static bool writeHex(XmlNode node, int value)
        {
            // Writes upper-case hex with no prefix: 255 becomes "FF" and -1 becomes "FFFFFFFF",
            // which readHex reads back as -1.
            return writeString(node, String.Format("{0:X}", value));
        }
        public static bool writeHex(XmlNode node, string subKey, int value)
        {
            return writeString(node, subKey, String.Format("{0:X}", value));
        }
        public static void appendAttr(XmlDocument doc, XmlNode node, string key, string value)
        {
            XmlAttribute attr = doc.CreateAttribute(key);
            attr.Value = value;
            node.Attributes.Append(attr);
        }
        public static string getCData(string value)
        {
            // A CDATA section cannot contain "]]>", so each occurrence is split across two
            // sections: "a]]>b" becomes <![CDATA[a]]]]><![CDATA[>b]]>.
            return "<![CDATA[" + value.Replace("]]>", "]]]]><![CDATA[>") + "]]>";
        }

        public static string getCDataText(string value)
        {
            // CRLF is first turned into LF and then every LF into CRLF, so all line breaks end up
            // as CRLF without doubling existing ones.
            return getCData(value.Replace("\r\n", "\n").Replace("\n", "\r\n"));
        }
        public static string getDDataTextAuto(string value)
        {
            // Ampersands are escaped in every case; text containing '<' or '>' is then wrapped in
            // CDATA, and other text is returned with only that escaping.
            value = value.Replace("&", "&amp;");
            if (value.IndexOf('<') >= 0)
            {
                return getCDataText(value);
            }
            else if (value.IndexOf('>') >= 0)
            {
                return getCDataText(value);
            }
            else
            {
                return value;
            }

        }
    }//end of class
} // end of namespace
