/*
 * Holds a queue of strings behind a current slot: push enqueues current, and a successful pop
 * loads the popped value into it.
 */
using System.Collections;


namespace JalvaLia
{
	public class StringQueue
	{
		public int size
		{
			get
			{
				return queue.size ;
			}
			set
			{
				queue.size = value ;
			}
		}
		public int count
		{
			get
			{
				return queue.count ;
			}
		}

		public bool push()
		{
			return queue.push( current ) ;
		}
		public bool pop()
		{
			bool	ret = queue.pop() ;
			if( ret )
				current = queue.valuePop as string ;
			return ret ;

		}

		public string	current = "" ;
		private Queue	queue = new Queue() ; 


	}
}
