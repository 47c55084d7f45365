/*
 * Times intervals with DateTime.Now. The static START, ELAPSED and STOP all route to one lazily
 * created shared instance, and separate instances can time on their own. If Start has not been
 * called, _start holds DateTime.MinValue and the spans count from that.
 */
using System;

namespace _veltavo.org.util
{
	public class StoppWatch
	{
        private static StoppWatch myWatch;
        private DateTime _start;
        private DateTime _stop;

        private static StoppWatch Watch
        {
            get
            {
                // Creates the shared instance on first use. Later calls return the same object.
                if (myWatch == null)
                {
                    myWatch = new StoppWatch();
                }
                return myWatch;
            }
        }

        public StoppWatch()
        { }

        public static void START()
        {
            Watch.Start();
        }

        public static TimeSpan ELAPSED
        {
            get
            {
                return Watch.Elapsed;
            }
        }

        public static TimeSpan STOP()
        {
            return Watch.Stop();
        }

        public void Start()
        {
            _start = System.DateTime.Now;
        }

        public TimeSpan Elapsed
        {
            get
            {
                // Keeps counting from the last Start, even after Stop.
                return System.DateTime.Now - _start;
            }
        }

        public TimeSpan Stop()
        {
            // Stop records the end time but leaves _start alone, so calling it twice gives two
            // growing spans.
            _stop = System.DateTime.Now;
            return _stop - _start;
        }
	}
}
