/*
 * Keeps at most 1000 typed entries in a queue; writers append, and a reader calls pop repeatedly
 * and reads each entry from current, oldest first.
 */
using System.Collections.Generic;

namespace JalvaLia
{
	/// <summary>
	/// 内存中的日志队列, 最多保留 MaxCount 条, 满时丢弃最旧的
	/// </summary>
	public class MemoryLog
	{
		public const int LogTypeCommon = 0 ;
		public const int LogTypeWarning = 1 ;
		public const int LogTypeError = 2 ;

		private const int MaxCount = 1000 ;

		/// <summary>
		/// Starts as an empty item and keeps the last popped one after pop returns false.
		/// </summary>
		public MemoryLogItem current = new MemoryLogItem() ;

		public void writeLogString( int logType , string logString )
		{
			// Dropping before adding keeps the count at 1000 at most.
			if( items.Count >= MaxCount )
				items.Dequeue() ;
			MemoryLogItem item = new MemoryLogItem() ;
			item.logType = logType ;
			item.logString = logString ;
			items.Enqueue( item ) ;
		}

		public void writeError( string logString )
		{
			writeLogString( LogTypeError , logString ) ;
		}

		// 最旧的一条移到current, 没有时返回false
		public bool pop()
		{
			if( items.Count == 0 )
				return false ;
			current = items.Dequeue() ;
			return true ;
		}

		private Queue<MemoryLogItem>	items = new Queue<MemoryLogItem>() ;
	}
}
