using System.Threading;

namespace _veltavo.org.util 
{
	public class Scheduler
	{
		public Scheduler()
		{
		}
		
		public ScheduleTask schuedule(int milisec, ScheduleCallBack callback)
        {
			ScheduleTask st = new ScheduleTask(callback,milisec);
			Thread th = new Thread(new ThreadStart(st.work));
			st.setThread(th);
			th.Start();
			return st;
		}
	}
	public class ScheduleTask{
		//parameter
		ScheduleCallBack _callback;
		int _delay_milisec;

		Thread worker;

        public ScheduleTask(ScheduleCallBack myCallback, int delay_milisec)
        {
			_callback = myCallback;
			_delay_milisec = delay_milisec;
		}

		protected internal void setThread(Thread aThread){
			worker = aThread;
		}

        protected internal void work()
        {
            Thread.Sleep(_delay_milisec);
			_callback();
        }
		
		public void abort(){
			worker.Abort();
		}
	}
}
