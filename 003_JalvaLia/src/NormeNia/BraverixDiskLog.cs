/*
 * Appends one line per entry to log.txt in the program folder: local time, the level in brackets,
 * then the text; the three public methods differ only in the level name.
 */
using System;
using System.IO;

namespace NormeNia
{
    /// <summary>
    /// 写在程序旁边的日志文件，每条一行，带时间
    /// </summary>
    public class BraverixDiskLog
    {
        private object locker = new object();

        /// <summary>
        /// Built when the instance is created, so later changes to currentFilePath do not move its
        /// log.
        /// </summary>
        public string fileName = JalvaLia.FileOperation.currentFilePath + "log.txt";

        public void writeCommon(string text)
        {
            write("common", text);
        }

        public void writeWarning(string text)
        {
            write("warning", text);
        }

        public void writeError(string text)
        {
            write("error", text);
        }

        private void write(string type, string text)
        {
            // Serialises writes made through this instance.
            lock (locker)
            {
                try
                {
                    // Any write failure, such as a locked file, is swallowed, so logging never
                    // throws to the caller.
                    File.AppendAllText(fileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + type + "] " + text + Environment.NewLine);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
