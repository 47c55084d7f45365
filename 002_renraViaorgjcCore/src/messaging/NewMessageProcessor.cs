/*
 * Queues incoming messages and handles each one in turn. Handling classifies the message, adds it
 * to its folder, trains on it or deletes it, and commits. New-mail events from the session,
 * explicit calls and whole lists all feed one WorkQueue, whose OnWork and OnIdle callbacks do the
 * processing. Subscribers are told when a batch starts, when each message is queued, when each is
 * classified and when the queue falls idle. Errors suspend the session and are shown in a message
 * box.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using _veltavo.org.messaging;
using _veltavo.org.util;
using renraVia.org.JMController;
namespace renraVia.org.jcCore.messaging {

	/// <summary>
	/// Schedules calls to the realtime filter.
	/// </summary>
	public class NewMessageProcessor : AbstractMessagesManager {
	
		/// <summary>
		/// Backing delegates for the events below; they are null when no one subscribes, so each is
		/// checked before it is invoked.
		/// </summary>
		private OnStart onstart;
		private OnFinish onfinish;
		private OnClassifyedMessageUpdate onsinglemessage;
		private OnMessageUpdate onenqueue;

		private CommandProcessor _cmd;
		private Session _session;
		private WorkQueue workQueue;
	
		public event OnStart OnHasStarted {
			// Add and remove are synchronized on the instance, so handlers attached from different
			// threads are not lost.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {onstart += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {onstart -= value;}
		}

		public event OnFinish OnHasFinished {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {onfinish += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {onfinish -= value;}
		}
		public event OnClassifyedMessageUpdate OnHasUpdate {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {onsinglemessage += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {onsinglemessage -= value;}
		}

		public event OnMessageUpdate OnEnqueue {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {onenqueue += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {onenqueue -= value;}
		}


	/// <summary>
	/// A null session is allowed; the processor then gets messages only through direct calls, and
	/// the Suspend calls are skipped.
	/// </summary>
	public NewMessageProcessor( Session session,JunkMessagesController theMessagesAI,CommandProcessor ibm):base(theMessagesAI) {
			
			this._cmd=ibm;
			this.workQueue = new WorkQueue("NewMessageProcessor");
			this.workQueue.OnWork += new ProcessWorkQueueItem(this.workQueue_OnWork);
			this.workQueue.OnIdle += new WorkerDelegate(this.workQueue_OnIdle);
			

			// define the callback function for whenever there's new mail
			if(session!=null){
				this._session=session;
				session.OnNewMail += new Session.NewMailHandler( session_onNewMessage);
			}
		}
				
		/// <summary>
		/// Enumerates the messages still waiting in the queue.
		/// </summary>
		public IEnumerator GetEnumerator() {
			return this.workQueue.GetEnumerator();
		}
	

		public int Count{
			get{ return this.workQueue.Count; }
		}

		
		private void session_onNewMessage(string text,Message aMessage){
			processNewMessage(text,aMessage);
		}
		
		
		
		public void processNewMessage(string text,Message aMessage) {
			lock(this.workQueue){
 				// OnHasStarted fires only when the queue is empty before this message is added, so
 				// a burst of three messages starts one batch; holding the lock keeps that check
 				// and the enqueue together.
 				if(this.workQueue.Count==0 && this.onstart!=null){
 					this.onstart();
				}
				this.workQueue.Enqueue(aMessage);
				if(this.onenqueue != null){
					this.onenqueue(aMessage);
				}
			}
		}
		
        public void processNewMessageNow(string text,Message aMessage) {
            // Runs the same steps synchronously on the caller's thread, passing 0 as the remaining
            // count, without firing OnHasStarted or OnEnqueue.
            this.workQueue_OnWork(0, aMessage);
        }
        
		private void workQueue_OnWork(int remaining, Object obj) {
			Message item = (Message) obj;
			if(item!=null){
				string currentWorker = this.workQueue.Name; 
				string status = this.workQueue.Status.ToString(); 
				try {
					ClassifiedMessage newMessage = _cmd.ClassifyMessage(item);
					// Order matters: the message is placed in its folder before training, and
					// commit then writes both.
					_cmd.Add(newMessage); //Get Folder to append to
					this.learn(newMessage);/* erst an append übergeben dann einlern => der kleine einlern versatz ist ok */
					this._cmd.commit();/*only in real mailbase its of more importance il virual folders*/
					
					if (this.onsinglemessage!=null){
						this.onsinglemessage(newMessage);
					}
				} catch(Exception e) {
					Logger.log("Error on new Mail", e);
					if(this._session != null) {
						// After a failure, the session is suspended, whatever was already added is
						// still committed, and the error is shown.
						this._session.Suspend();	
					}
					this._cmd.commit();/*only in real mailbase its of more importance il virual folders*/
					System.Windows.Forms.MessageBox.Show(e.Message,"Error on new Mail");
				}
			}
		}
		
		/// <summary>
		/// Called when the queue runs empty; it commits any pending changes and reports a normal
		/// finish.
		/// </summary>
		private void workQueue_OnIdle() {
			this._cmd.commit();
			if(this.onfinish!=null){
				this.onfinish(FinishType.Normal);
			}
		}
		
		/// <summary>
		/// Catches its own errors, so the caller still commits and raises OnHasUpdate after a
		/// training failure.
		/// </summary>
		private void learn(ClassifiedMessage aMessage){
			try{
				
				// Locking the instance serializes training between queued work and
				// processNewMessageNow.
				lock(this){
					/* start watch */
					StoppWatch sw = new StoppWatch();
					sw.Start();
				
					// Good classes are trained as good and spam classes are deleted; uncertain mail
					// and any class not listed are left untrained.
					switch(aMessage.Class){
                        case MessageClass.CERTAIN_GOOD:
                            this._cmd.LearnGood(aMessage);	
                            Logger.log(aMessage.Message.Subject+" learnd Good in "+ sw.Elapsed);
                            break;
                        case MessageClass.PRESUMABLY_GOOD:
							this._cmd.LearnGood(aMessage);	
							Logger.log(aMessage.Message.Subject+" learnd possible Good in "+ sw.Elapsed);
							break;
						case MessageClass.CERTAIN_SPAM:
							this._cmd.DeleteMessage(aMessage);
							Logger.log(aMessage.Message.Subject+" learnd Junk in "+ sw.Elapsed);
							break;
						case MessageClass.PROBABLY_SPAM:
							this._cmd.DeleteMessage(aMessage);
							Logger.log(aMessage.Message.Subject+" learnd possible Junk in "+ sw.Elapsed);
							break;
						case MessageClass.UNSURE:
							Logger.log(aMessage.Message.Subject+" is uncertain. Not trained");
							break;
					}
				
					/* end watch */
				}
			}catch(Exception e){
				Logger.log("Error on new Mail learning", e);
				if(this._session != null) {
					this._session.Suspend();	
				}
				System.Windows.Forms.MessageBox.Show(e.Message,"Error on new Mail learning");
			}
		}
				
		

		/// <summary>
		/// Each message in the list is queued as if it had just arrived, so one OnHasStarted covers
		/// the whole list when the queue was empty.
		/// </summary>
		public void processAsNewMessages(System.Collections.IList messagesList) {
			foreach(Message aMessage in messagesList){
				this.processNewMessage("processAsNewMessage", aMessage);
			}
		}
		
		
	

	}
}
