/*
 * Static helpers split paths at the last '\' or '/' and load or save whole text files. An instance
 * instead owns one append stream, used as openAppend, any number of writeWFixedString calls, then
 * close.
 */
using System;
using System.IO;
using System.Text;

namespace JalvaLia
{
    /// <summary>
    /// 文件操作
    /// </summary>
    public class FileOperation
    {
        /// <summary> 程序所在的文件夹（以分隔符结尾） </summary>
        public static string currentFilePath = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Null until openAppend succeeds and again after close; a write in that state hits the
        /// null, is caught and returns false.
        /// </summary>
        private FileStream stream = null;

        /// <summary> 文件名（路径的最后一段，'\'和'/'都算分隔符） </summary>
        public static string extractFileName(string fileName)
        {
            // No separator gives index -1 + 1 = 0, so the whole name; "a/b\c.txt" gives "c.txt".
            return fileName.Substring(fileName.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
        }

        /// <summary> 文件所在的文件夹（以分隔符结尾） </summary>
        public static string extractFilePath(string fileName)
        {
            // With no separator this is ""; "a/b\c.txt" gives "a/b\".
            return fileName.Substring(0, fileName.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
        }

        /// <summary> 以'\'结尾的路径的最后一个文件夹名 </summary>
        public static string getFolderName(string path)
        {
            // Trailing separators are trimmed first, so "C:\x\y\" gives "y".
            return extractFileName(path.TrimEnd('\\', '/'));
        }

        /// <summary> 两个文件大小和修改时间都相同（有一个不存在则为false） </summary>
        public static bool isSame(string file1, string file2)
        {
            FileInfo f1 = new FileInfo(file1);
            FileInfo f2 = new FileInfo(file2);
            if (!f1.Exists || !f2.Exists) return false;
            // Contents are not compared: equal length and equal UTC write time count as the same.
            return f1.Length == f2.Length && f1.LastWriteTimeUtc == f2.LastWriteTimeUtc;
        }

        public static string loadToStringGBK(string fileName)
        {
            // A missing file gives "" instead of an exception.
            if (!File.Exists(fileName)) return "";
            return File.ReadAllText(fileName, Encoding.GetEncoding("GBK"));
        }

        public static void saveString(string fileName, string text, string encodingName)
        {
            File.WriteAllText(fileName, text, Encoding.GetEncoding(encodingName));
        }

        public bool openAppend(string fileName)
        {
            try
            {
                // Append creates a missing file and starts writing at its end.
                stream = new FileStream(fileName, FileMode.Append, FileAccess.Write);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary> 写入文本（UTF-16字符，不带长度） </summary>
        public bool writeWFixedString(string text)
        {
            try
            {
                // UTF-16 little-endian, two bytes per character and no byte-order mark: "ab"
                // writes 61 00 62 00.
                byte[] buff = Encoding.Unicode.GetBytes(text);
                stream.Write(buff, 0, buff.Length);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool close()
        {
            // False when nothing is open, including on a second close.
            if (stream == null) return false;
            stream.Close();
            stream = null;
            return true;
        }
    }
}
