/*
 * Base of the processors that walk folder lists (training, proof). start runs process on a
 * background thread of its own; cancel only sets a flag that process polls through hasCanceleled.
 * When process returns, OnHasFinished reports TRAINING_COMPLETED for a run that was not cancelled
 * and Aborted for one that was (or that threw); IsRunning is already false then. The event is
 * posted to the thread that called start when that thread has a synchronization context (the
 * windows' thread), so its handlers may open windows.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using _veltavo.org.util;
using renraVia.org.JMController;

namespace renraVia.org.jcCore.messaging
{
    public abstract class AbstractListProcessor : AbstractMessagesManager
    {
        private volatile bool _canceled;
        private volatile bool _running;
        private OnFinish onfinish;
        private SynchronizationContext _starter;

        public event OnFinish OnHasFinished
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onfinish += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onfinish -= value; }
        }

        public AbstractListProcessor(JunkMessagesController theMessagesAI)
            : base(theMessagesAI)
        {
        }

        protected abstract void process();

        /// <summary>
        /// Does nothing while a run is in progress.
        /// </summary>
        public void start()
        {
            lock (this)
            {
                if (_running)
                    return;
                _running = true;
                _canceled = false;
                _starter = SynchronizationContext.Current;
            }
            Thread thread = new Thread(new ThreadStart(run));
            thread.IsBackground = true;
            thread.Start();
        }

        private void run()
        {
            FinishType type = FinishType.Aborted;
            try
            {
                process();
                if (!_canceled)
                    type = FinishType.TRAINING_COMPLETED;
            }
            catch (Exception e)
            {
                Logger.log("AbstractListProcessor ", e);
            }
            finally
            {
                _running = false;
                OnFinish handler = onfinish;
                if (handler != null && _starter != null)
                    _starter.Post(delegate { handler(type); }, null);
                else if (handler != null)
                    handler(type);
            }
        }

        public bool IsRunning
        {
            get { return _running; }
        }

        public void cancel()
        {
            _canceled = true;
        }

        protected bool hasCanceleled()
        {
            return _canceled;
        }
    }
}
