/*
 * Writes typed log lines into a MemoryLog and reads them back one at a time, with each write and
 * pop taken under one private lock. Writers prefix each string with alias and drop it when logFile
 * is null, and popLog copies the popped entry into a new LogItem.
 */
using System.Security.Permissions;
using System.Windows.Forms;

using System.IO.Compression ;

namespace JalvaLia
{
	public class MemoryLogItem
	{
		public int logType = 0 ;
		public string logString = "" ;
	}

	public class MemoryLogClass
	{
		public class LogItem
		{
			public int logType ;
			public string logString ;
		}

		protected void	writeLogCommon(string logString) 
		{
			lock(logLocker)
			{
				if( logFile == null ) return;
				writeLogString(MemoryLog.LogTypeCommon, logString);
			}
		}
		protected void	writeLogWarning(string logString) 
		{
			lock(logLocker)
			{
				if( logFile == null ) return;
				writeLogString(MemoryLog.LogTypeWarning, logString);
			}
		}
		protected void	writeLogError(string logString) 
		{
			lock(logLocker)
			{
				if( logFile == null ) return;
				writeLogString(MemoryLog.LogTypeError, logString);
			}
		}

		/// <summary>
		/// Callers already hold logLocker, so for alias "A:" and text "x" the stored string is
		/// "A:x".
		/// </summary>
		private void	writeLogString(int logType , string logString)
		{
			if( logFile == null ) return;
			logString = alias + logString ;
			logFile.writeLogString( logType , logString);
		}

		public LogItem	popLog()
		{
			lock(logLocker)
			{
				if( logFile.pop() == false ) 
				{
					return null ;
				}
				LogItem	ret = new LogItem() ;
				ret.logType = logFile.current.logType ;
				ret.logString = logFile.current.logString ;
				return ret ;
			}
		}

		private object logLocker = new object();
		public MemoryLog		logFile = new MemoryLog();
		public string alias = "" ;
	}
}
