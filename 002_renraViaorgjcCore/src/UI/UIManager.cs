/*
 * Joins the new-message processor's events to the new-mail alert window, the inbox explorer and
 * the update checker. The constructor builds the forms, then subscribes the handlers and starts a
 * version check. As each classified message arrives, updateNewMail can add it to the alert and can
 * open the explorer, depending on its class. Every user setting is read from the console's
 * properties at the moment it is used, so a changed setting applies to the next message.
 */
using System.Windows.Forms;

using _veltavo.org.util;
using renraVia.org.jcCore.settings;
using renraVia.org.jcCore.messaging;
using renraVia.org.jcCore.update;
using renraVia.org.jcCore.factory;

using renraVia.org.JMController;

namespace renraVia.org.jcCore.UI
{
	public class UIManager 
	{
		/// <summary>
		/// Matches showInboxExplorer(ClassifiedMessage), so a call can be sent to the explorer's UI
		/// thread.
		/// </summary>
		private delegate void CB_ClassifyedMessageCallback(ClassifiedMessage aMessage);

		private jcConsole _console;
		private NewMailAlertForm newMailForm;	
		private NewMailExplorerForm _inboxExplorer;
		private NewMessageProcessor _nmm;
		AutoUpdate _updater; 
		/// <summary>
		/// Static, so one splash screen is shared by the whole process, not held by each manager.
		/// </summary>
		private static Splash splash;
		public UIManager(jcConsole console,NewMessageProcessor nmn)
		{
			_console = console;			
			_nmm = nmn;
			newMailForm = new NewMailAlertForm(this,_console);
			newMailForm.EnabledAlert = PopupNewMailAlert;
			// Showing and then hiding the form creates its window while leaving it invisible until
			// an alert needs it.
			newMailForm.Show();			
			newMailForm.Hide();
			_create_InboxForm();
			_updater= new AutoUpdate(_console); 
			_updater.Show();
			_updater.Hide();
			_updater.OnUpdate+= new DoOnUpdate(_updater_OnUpdate);
			// Subscribed once the windows and the updater exist: the session may already be
			// handing on mail that was waiting when the filter started.
			nmn.OnHasStarted+=new OnStart(newMail);
			nmn.OnHasFinished+=new OnFinish(finishNewMail);
			nmn.OnHasUpdate+=new OnClassifyedMessageUpdate(updateNewMail);
			checkNewVersion();
		}

		/// <summary>
		/// When the updater reports update information, it is logged and the console is asked to
		/// check for new messages.
		/// </summary>
		private void _updater_OnUpdate(UpdateInfo uinfo)
		{
			Logger.log("New Update Info :"+uinfo);
			_console.CheckNewMessages();		
		}

		public void checkNewVersion()
		{
			_updater.checkForNewVersion(jcFactory.VERSION,jcFactory.ApplicationData["UPDATEINFOURL"],jcFactory.ApplicationData["UPDATEDOWNLOADNAME"],true);			
		}

		public void newMail()
		{
			// Each new batch of mail repeats the startup version check, with the last argument
			// false where the startup check passes true.
			_updater.checkForNewVersion(jcFactory.VERSION,jcFactory.ApplicationData["UPDATEINFOURL"],jcFactory.ApplicationData["UPDATEDOWNLOADNAME"],false);			
			// The alert's enabled flag is refreshed from the setting before each batch, so a
			// changed setting takes effect here.
			newMailForm.EnabledAlert = PopupNewMailAlert;
			if (PopupNewMailAlert)
			{
				newMailForm.ShowAlertWindow();
			}			
			newMailForm.IconVisible = true;					
		}

		public void updateNewMail(ClassifiedMessage aMessage)
		{	
			if (PopupNewMailAlert)
			{
				// Only good, probably good and uncertain messages go into the alert list, so junk
				// is never listed.
				if(aMessage.Class==MessageClass.GOOD || aMessage.Class==MessageClass.PROBABLY_GOOD || aMessage.Class==MessageClass.UNCERTAIN)
				{
					newMailForm.AddMessage(aMessage);
				}
			}
			checkInboxExplorerDisplaySettings(aMessage);						
		}
		/// <summary>
		/// Only GOOD, UNCERTAIN and JUNK can open the explorer, each under its own setting; for
		/// example, PROBABLY_GOOD never opens it.
		/// </summary>
		private void checkInboxExplorerDisplaySettings(ClassifiedMessage aMessage)
		{
			if(aMessage.Class == MessageClass.GOOD)
			{
				if (OnGood)
				{
					showInboxExplorer();
				}
			}
			else if(aMessage.Class == MessageClass.UNCERTAIN)
			{
				if (OnUncertain)
				{
					showInboxExplorer();
				}
			}
			else if(aMessage.Class == MessageClass.JUNK)
			{
				if (OnJunk)
				{
					showInboxExplorer();
				}
			}			
		}

		public void finishNewMail(FinishType finished)
		{
			Logger.log("UIManager - Start finishNewMail");
		}		

		private bool OnGood
		{
			get
			{
				return _console.Properties.AsBool(UserProperties.POPUP_GOOD);
			}
		}

		private bool OnUncertain
		{
			get
			{
				return _console.Properties.AsBool(UserProperties.POPUP_UNCERTAIN);
				
			}
		}

		private bool OnJunk
		{
			get
			{
				return _console.Properties.AsBool(UserProperties.POPUP_JUNK);
			}
		}

		private bool OnAll
		{
			get
			{
				return OnGood && OnUncertain && OnJunk;
			}
		}

		private bool PopupNewMailAlert
		{
			get
			{
				return _console.Properties.AsBool(UserProperties.POP_NEWMAIL);
			}
		}	
	
		public void showInboxExplorer()
		{
			showInboxExplorer(null);
		}				


		public void showInboxExplorer(ClassifiedMessage aMessage)
		{

			// With no explorer, a new one is built and shown at once, with no thread check.
			if(_inboxExplorer == null)
			{				
				_create_InboxForm();
				_inboxExplorer.ShowInvoked();
				if(aMessage!=null)
				{
					_inboxExplorer.selectMessage(aMessage,true);
				}
			}
			else
			{
				// A call from another thread is sent to the explorer's thread with Invoke, which
				// runs this same method there with the same message and waits until it finishes.
				if (_inboxExplorer.InvokeRequired)
				{
					_inboxExplorer.Invoke(new CB_ClassifyedMessageCallback(showInboxExplorer),
										new object[1]{aMessage});
				}
				else
				{
					_inboxExplorer.Activate();
					_inboxExplorer.ShowInvoked();
					if(aMessage!=null)
					{
						_inboxExplorer.selectMessage(aMessage,true);
					}

				}
			}
		}
		private void _create_InboxForm()
		{
			_inboxExplorer = new NewMailExplorerForm(_nmm,_console.getInboxManager(),_console);
			 _inboxExplorer.Show();
			 _inboxExplorer.Hide();
		}

		public void close()
		{
			newMailForm.IconVisible = false;
			newMailForm.Dispose();
			newMailForm = null;
			// The explorer is closed and then disposed.
			_inboxExplorer.Close();
			_inboxExplorer.Dispose();
			_nmm = null;
			_updater.Dispose();
			_updater = null;			
		}

		public static void showSplash()
		{
			if(splash ==null)
			{
				splash = new Splash();
				splash.Show();
				splash.Update();
			}
		}

		public static void disposeSplash()
		{
			if(splash !=null)
			{
				splash.Dispose();
			}
		}
	}
}
