/*
 * Keeps a float value and, whenever the setter receives a different number, queues a
 * BraverixStatusItem of the old and new value and stamps lastChangeTime. getChange then takes
 * those records out one per call.
 */
namespace JalvaLia {
	using System;
	using System.Collections.Generic;
	using System.Timers;

	public class BraverixStatus {
		public DateTime lastChangeTime = DateTime.Now;			// 上次的变更时间
		
		Queue queue = null;
		public float fvalue = -1f;
		public BraverixStatusItem change = null;

		public BraverixStatus (float initValue) {
			queue = new Queue() ;
			this.initValue(initValue);
		}

		public BraverixStatus () {
			queue = new Queue() ;
			this.initValue(0);
		}

		/// <summary>
		/// Sets the value and empties the queue without recording a change or touching
		/// lastChangeTime.
		/// </summary>
		public void initValue (float value) { 
			fvalue = value;
			queue.clear();
		}

		public float value { 
			get { 
				return fvalue;
			}

			set { 
				if (value == fvalue) {
					// 相等的情况不处理
				}
				else {
					// 不等的情况才处理
					queue.push(new BraverixStatusItem(fvalue, value));

					lastChangeTime = DateTime.Now;
				}

				fvalue = value;
			}
		}

		// 上次到现在的时间间隔
		public int lastChangeMS {
			get { 
				return Convert.ToInt32(DateTime.Now.Subtract(this.lastChangeTime).TotalMilliseconds);
			}
		}

		// 获得上次变化值
		public BraverixStatusItem getChange () {
			// Once no record is left, change becomes null, so callers can loop until null.
			if (!queue.pop()) { 
				change = null;
			}
			else {
				change = queue.valuePop as BraverixStatusItem;
			}
			return change; 
		}
	}
}
