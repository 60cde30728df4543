/*
 * Measures milliseconds since a start tick taken from Environment.TickCount and compares them with
 * a timeout, 10 s by default. Elapsed and GetElapsed report the span, IsElapsed tests it and
 * restarts the interval when it fires, and all access to the start tick is done under lock(this).
 */
using System;

namespace RALMEFEN.Utils
{
    public class TimeInterval
    {
        public static readonly TimeSpan DefaultTimeOut = new TimeSpan(0, 0, 10);

        /// <summary>
        /// Every constructor chains to the (int, TimeSpan) one; the start tick defaults to the
        /// current tick.
        /// </summary>
        public TimeInterval() : this(Environment.TickCount, TimeInterval.DefaultTimeOut) { }
        public TimeInterval(int time) : this(time, TimeInterval.DefaultTimeOut) { }
        public TimeInterval(TimeSpan timeout) : this(Environment.TickCount, timeout) { }

        private int time = Environment.TickCount;
        private int timeout;

        public TimeInterval(int _time, TimeSpan _timeout)
        {
            this.time = _time;
            // The timeout is truncated to whole milliseconds, so DefaultTimeOut becomes 10000.
            this.timeout = (int)_timeout.TotalMilliseconds;
        }

        public void Update()
        {
            lock (this)
            {
                this.time = Environment.TickCount;
            }
        }

        public int Time
        {
            get
            {
                lock (this)
                {
                    return this.time;
                }
            }
            set
            {
                lock (this)
                {
                    this.time = value;
                }
            }
        }

        public int Elapsed
        {
            get
            {
                lock (this)
                {
                    int now, diff;
                    now = Environment.TickCount;
                    // Example: start 1000 and now 4500 give 3500.
                    diff = now - this.time;
                    // Unchecked subtraction already handles the TickCount wrap; a negative
                    // difference means the start lies ahead of now and counts as 0.
                    if (diff < 0)
                    {
                        diff = 0;
                    }
                    return diff;
                }
            }
        }

        public bool IsElapsed
        {
            get
            {
                lock (this)
                {
                    int now, diff;
                    now = Environment.TickCount;
                    diff = now - this.time;
                    if (diff < 0)
                    {
                        diff = 0;
                    }
                    // The test is strictly greater, and a hit restarts the interval, so this is
                    // true once per period. With timeout 10000 and start 0, it is false at tick
                    // 10000, true at 10001, and counts again from 10001. Update takes the same
                    // lock again, which Monitor allows on the same thread.
                    if (diff > this.timeout)
                    {
                        this.Update();
                        return true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Uses the caller's tick, so several intervals can be measured against one reading;
        /// negative differences are clamped to 0 as in Elapsed.
        /// </summary>
        public int GetElapsed(int now)
        {
            lock (this)
            {
                int diff;
                diff = now - this.time;
                if (diff < 0)
                {
                    diff = 0;
                }
                return diff;
            }
        }
    }
}
