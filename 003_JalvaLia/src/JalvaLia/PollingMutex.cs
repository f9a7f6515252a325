/*
 * Lock polls a busy flag every waitInterval milliseconds while holding LockObj, so other Lock
 * callers queue on that monitor; Unlock clears the flag without taking LockObj.
 */
using System;
using System.Threading;

namespace JalvaLia
{
    public class PollingMutex
    {
        object LockObj = new object();
        bool Busy = false;
        public int LockTimeout = 10000; // 10초 대기
        public int waitInterval = 5; // 1/200초.

        public PollingMutex(int lockTimeout, int waitInterval)
        {
            LockTimeout = lockTimeout;
            this.waitInterval = waitInterval;
        }

        public PollingMutex() 
        {
        }

        /// <summary>
        /// lock
        /// </summary>
        public bool Lock()
        {
            bool ret = true;
            lock (LockObj)
            {
                DateTime lockStartTime = DateTime.Now;
                while (Busy == true)
                {
                    // A LockTimeout of zero or less skips the timeout check, so Lock waits until
                    // Unlock clears Busy.
                    if (LockTimeout > 0)
                    {
                        if (DateTime.Now.Subtract(lockStartTime).TotalMilliseconds >= LockTimeout)
                        {
                            // On timeout Busy is cleared and the loop ends, so the caller still
                            // takes the flag below but gets false.
                            Unlock();
                            ret = false;
                            break;
                        }
                    }

                    Thread.Sleep(waitInterval);
                }

                Busy = true;
            }

            return ret;
        }

        /// <summary>
        /// unlock
        /// </summary>
        public void Unlock()
        {
            Busy = false;
        }
    }
}
