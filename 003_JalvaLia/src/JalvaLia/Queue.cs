/*
 * Wraps a generic queue of objects; pop hands the value back through valuePop and reports success
 * as a bool.
 */
namespace JalvaLia
{
	/// <summary>
	/// 先进先出的对象队列; size 大于0时为容量上限
	/// </summary>
	public class Queue
	{
		public int size = 0 ;
		public object valuePop = null ;

		public int count
		{
			get
			{
				return items.Count ;
			}
		}

		// 加到队尾, 队列已满时返回false
		public bool push( object value )
		{
			// A size of 0 or less means no limit; with size 2, a third push is refused.
			if( size > 0 && items.Count >= size )
				return false ;
			items.Enqueue( value ) ;
			return true ;
		}

		// 取出队头到valuePop, 队列为空时返回false
		public bool pop()
		{
			if( items.Count == 0 )
			{
				// Cleared so a failed pop leaves no stale value.
				valuePop = null ;
				return false ;
			}
			valuePop = items.Dequeue() ;
			return true ;
		}

		public void clear()
		{
			items.Clear() ;
		}

		private System.Collections.Generic.Queue<object>	items = new System.Collections.Generic.Queue<object>() ;
	}
}
