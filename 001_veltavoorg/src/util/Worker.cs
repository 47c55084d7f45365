/*
 * An abstract base that gives each instance one background thread, which sleeps until woken and
 * then runs processItem in passes. newWork records a request and, unless the worker is RUNNING or
 * suspended, interrupts the thread. The loop makes a pass when HasWorkToDo or HasWorksWhileCycling
 * is true and may pause for IntervalPauseTime. It then goes straight to another pass, waits
 * CycleTime up to CycleCount times, or goes IDLE until the next interrupt. Thread interrupts are
 * the wake-up signal throughout, so pending ones are cleared with ResetInterrupt before work and
 * before pauses. LoopWorker raises its OnWork handler on every pass.
 */
using System;
using System.Threading;
using _veltavo.org.appInfo;



namespace _veltavo.org.util
{
    public abstract class Worker
    {
        private WorkerStatus workStatus;
        private Thread worker;
        /// <summary>
        /// Number of newWork calls since the loop last started a pass; the default HasWorkToDo
        /// tests it.
        /// </summary>
        private long calles;

        private long _cycleCount;
        /// <summary>
        /// Timed waits left before going IDLE; newWork refills it from _cycleCount.
        /// </summary>
        private long _cycle;
        private long _cycleTime;
        private int intervalPauseTime;

        private bool isSuspended;

        public event WorkerDelegate OnBegin;
        public event WorkerDelegate OnIdle;

        public WorkerStatus Status
        {
            get
            {
                lock (this)
                {
                    return workStatus;
                }
            }
            private set
            {
                lock (this)
                {
                    workStatus = value;
                }
            }


        }

        public int CycleCount { get { return (int)System.Threading.Interlocked.Read(ref _cycleCount); } set{ System.Threading.Interlocked.Exchange(ref _cycleCount,value);} }
        /// <summary>
        /// Setting a delay raises CycleCount to at least 1, so a CycleTime always yields at least
        /// one timed wait.
        /// </summary>
        public int CycleTime { get { return ((int)Interlocked.Read(ref _cycleTime)); } set { if (CycleCount < 1) CycleCount = 1; Interlocked.Exchange(ref _cycleTime,value); } }
        // Interval time to pause after an item was processed
        public int IntervalPauseTime { get { return intervalPauseTime; } set { if (value < 1) { intervalPauseTime = 0; } else { intervalPauseTime = value; } } }

        public bool IsSuspended
        {
            get
            {
                lock (this)
                {
                    return isSuspended;
                }
             }
            
        }

        /// <summary>
        /// Only sets the flag: a pass in progress finishes, and the loop then sleeps until Resume,
        /// since newWork no longer interrupts.
        /// </summary>
        public void Suspend() 
        {
            lock (this)
            {
                 isSuspended = true;
            }
        }

        public void Resume()
        {

            lock (this)
            {
                  isSuspended = false;
            }
            // The flag is cleared first so that this newWork is not ignored; its interrupt wakes
            // the suspended sleep.
            newWork();
        }


        public Worker()
        {
            
            // The thread starts here, before a derived constructor body runs, but it waits for the
            // first interrupt before calling any overridable member.
            start("Worker");
        }

        public Worker(string processName)
        {

            start(processName);

        }
        ~Worker()
        {
            try
            {
                worker.Abort();
            }
            catch (Exception e)
            {
                Logger.log("Destruct Workder " + Name, e);
            }
            worker = null;
        }

        private void start(string processName)
        {
            worker = new Thread(new ThreadStart(processingLoop));
            worker.Name = processName;
            // A background thread, so a worker never keeps the process from ending.
            worker.IsBackground = true;
            worker.Start();
        }

        /// <summary>
        /// Counts the request even while suspended, so it is still pending after Resume. It refills
        /// the timed-wait budget and interrupts only a thread that is not RUNNING; a RUNNING one
        /// sees the raised count when it checks HasWorkToDo after its pass.
        /// </summary>
        public void newWork()
        {
            Interlocked.Increment(ref calles);
            if (IsSuspended) { return; }

            Interlocked.Exchange(ref _cycle, _cycleCount);
            if (Status != WorkerStatus.RUNNING)
                worker.Interrupt();
        }

        public String Name
        {
            get { return worker.Name; }
        }

        public Boolean IsInProgress
        {
            // True while RUNNING or PAUSING.
            get { return (Status != WorkerStatus.IDLE); }
        }

        public int Calles { get { return (int)Interlocked.Read(ref calles); } }


        /// <summary>
        /// OnBegin fires only on the step out of IDLE, not between back-to-back passes.
        /// ResetInterrupt then consumes the interrupt that woke the thread, or one that arrived
        /// since, before processItem runs.
        /// </summary>
        virtual protected void processItemEx()
        {
            if (Status == WorkerStatus.IDLE)
                if (OnBegin != null)
                    OnBegin();

            Status = WorkerStatus.RUNNING;
            ResetInterrupt();
            processItem();
        }
        abstract protected void processItem();

        virtual protected bool HasWorkToDo()
        {
            // Any newWork call since the count was last reset causes one pass.
            return (calles > 0);
        }

        virtual protected bool HasWorksWhileCycling()
        {
            return false;
        }

        private void processingLoop()
        {
            // Starts IDLE so the first newWork interrupts the initial wait.
            Status = WorkerStatus.IDLE;
            WaitForInterrupt();
            while (true)
            {

                try
                {
                    if (IsSuspended)
                    {
                        // Loops so the thread leaves only once the flag is clear, whatever woke
                        // it.
                        while (IsSuspended)
                        {
                            try
                            {
                                Thread.Sleep(Timeout.Infinite);
                            }
                            catch (ThreadInterruptedException)
                            {

                            }
                        }
                        Logger.log(Name + " Worker was Interrupted out of Suspended sleeping :");


                    }

                    if (HasWorkToDo() || HasWorksWhileCycling())
                    {
                        // Reset before the pass, so newWork calls made during processItem leave it
                        // positive and lead to another pass.
                        Interlocked.Exchange(ref calles, 0);
                        processItemEx();

                        // Interval time to pause after an item was processed
                        if (intervalPauseTime > 0)
                        {
                            // Consumes a pending interrupt, then sleeps the full pause even if
                            // interrupted again.
                            ResetInterrupt();
                            SleepUninterrupted(intervalPauseTime);
                        }
                    }
                    else
                    {
                        Logger.log(Name + " Worker has nothing to do: delay=" + CycleTime);
                    }

                    // PAUSING before the work is looked at, so newWork wakes the worker for any
                    // request made after the look, whether it then pauses, idles or is suspended.
                    Status = WorkerStatus.PAUSING;
                    ResetInterrupt();

                    // With requests pending, the loop goes straight to the next pass.
                    if (!HasWorkToDo())
                    {
                        try
                        {
                            // A pending interrupt fires here and, through the catch, restarts the
                            // loop.
                            Thread.Sleep(1);
                            Logger.log(Name + " Worker is Idle, waiting for Interrupt : delay=" + CycleTime);

                            // Each timed wait sleeps CycleTime, then throws
                            // ThreadInterruptedException itself to re-enter the loop as if woken.
                            // With CycleCount 2 and CycleTime 500, a worker with no further
                            // requests rechecks after 500 and 1000 ms, then goes IDLE. A
                            // LoopWorker makes a pass after each wait, three passes in all for one
                            // newWork.
                            if (_cycle > 0)
                            {
                                _cycle--;
                                Thread.Sleep((int)_cycleTime);
                                Logger.log(Name + " Worker wakes up after WaitTime " + CycleTime + " Cycle=" + (_cycle) + " of " + _cycleCount);
                                throw new ThreadInterruptedException();
                            }
                            else
                            {
                                // IDLE is set before OnIdle and the endless sleep, so any newWork
                                // from then on interrupts it.
                                Status = WorkerStatus.IDLE;
                                if (OnIdle != null) { OnIdle(); }
                                
                                Thread.Sleep(Timeout.Infinite);
                            }
                        }
                        catch (ThreadInterruptedException)
                        {
                            Logger.log(Name + " Worker was Interrupted out of IDLE state");
                        }
                    }

                }
                catch (Exception e)
                {
                    // Any failure returns the worker to IDLE and the loop continues; the thread
                    // never exits on its own. An interrupt from newWork may land again while the
                    // status is set (taking its lock raises a pending interrupt); it only repeats
                    // this step.
                    for (bool done = false; !done; )
                    {
                        try
                        {
                            Status = WorkerStatus.IDLE;
                            Logger.log(Name + " Worker", e);
                            done = true;
                        }
                        catch (ThreadInterruptedException)
                        {
                        }
                    }
                }


            }
        }

        protected void WaitForInterrupt()
        {
            try
            {
                Thread.Sleep(Timeout.Infinite);
            }
            catch (ThreadInterruptedException)
            {
                Logger.log(Name + " Worker was interrupted while WaitForInterrupt()");
            }
        }

        /// <summary>
        /// A 1 ms sleep either returns or throws an interrupt already pending, consuming it.
        /// </summary>
        protected void ResetInterrupt()
        {
            try
            {
                Thread.Sleep(1);
            }
            catch (ThreadInterruptedException)
            {
                Logger.log(Name + " Worker interupt was reseted");
            }
        }

        /// <summary>
        /// Keeps sleeping for the remaining time after each interrupt: a 1000 ms sleep interrupted
        /// at 300 ms sleeps again for about 700 ms.
        /// </summary>
        public static void SleepUninterrupted(int sleepTime)
        {
            StoppWatch sw = new StoppWatch();
            sw.Start();
            String threadName = Thread.CurrentThread.Name;
            while (sw.Elapsed.TotalMilliseconds < sleepTime)
            {
                try
                {
                    long sleep = sleepTime - ((long)sw.Elapsed.TotalMilliseconds);
                    if (sleep > 0)
                    {
                        Logger.log(threadName + " Worker to Sleep for " + sleep + "(" + sleepTime + ")");
                        Thread.Sleep((int)sleep);
                    }
                }
                catch (ThreadInterruptedException)
                {
                    Logger.log(threadName + " Worker was Interrupted after " + sw.Elapsed.TotalMilliseconds + " while Sleeping for " + sleepTime);
                }
            }
            sw = null;
        }

    }


    /// <summary>
    /// LoopWorker loops to call WorkerDelegate while
    /// he is not interrupted.
    /// you have to override HasWorksWhileCycling to in order
    /// to define the abort loop condotion
    /// </summary>
    public class LoopWorker : Worker
    {
        public event WorkerDelegate OnWork;

        public LoopWorker() : base("LoopWorker") { }
        public LoopWorker(String processName): base(processName) { }

        /// <summary>
        /// Always true, so every wake-up, including each timed wait, makes a pass that raises
        /// OnWork.
        /// </summary>
        protected override bool HasWorksWhileCycling()
        {
            return true;
        }

        protected override void processItem()
        {
            if (OnWork != null)
            {
                try
                {
                    // An interrupt thrown inside the handler is swallowed here instead of reaching
                    // the loop's general catch.
                    OnWork();
                }
                catch (ThreadInterruptedException)
                {
                    
                }                
            }
        }
    }


}
