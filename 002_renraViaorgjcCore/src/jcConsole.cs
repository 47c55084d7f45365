/*
 * Acts as the facade that the add-in's menus and dialogs call for database, training, settings,
 * analysis and sender-list actions. Its constructor takes the prebuilt components and applies the
 * analyzer options. It then opens the database, attaches the block lists to the controller, builds
 * the UI manager and runs the start-up check before scanning for new messages. Database opening
 * and training bracket their work with Suspend and Resume on the session. Trust and block actions
 * keep the two sender lists apart: adding a sender to one removes it from the other, each change
 * is persisted and followed by reclassification, and message moves are committed only when asked.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;

using _veltavo.org.util;
using _veltavo.org.messaging;
using _veltavo.org.forms;

using renraVia.org.jcCore.messaging;
using renraVia.org.jcCore.factory;
using renraVia.org.jcCore.settings;
using renraVia.org.jcCore.UI;
using renraVia.org.jcCore.UI.Admin;
using renraVia.org.jcCore.UI.ConfigWizard;
using renraVia.org.jcCore.UI.Training;

using renraVia.org.JMController;
using renraVia.org.JMController.blockList;
using renraVia.org.JMController.database;

using Message = _veltavo.org.messaging.Message;




namespace renraVia.org.jcCore {

    public class jcConsole
	{
    	// component classes
        private JCConnection _connection;
        /// <summary>
        /// Controller used for classification, training counts and token statistics; callers also
        /// reach it through the AI property.
        /// </summary>
        private JunkMessagesController	_jmc;
		private NewMessageProcessor 	_NewMessagesManager;
		private Session 				_Session;
        private SettingManager 			_SettingManager;
    	private BlockListManager 		_blockListManager;
		private CommandProcessor		_cmdproc;
		private StatisticManager		_stm;

    	// user interface bundle class
    	private renraVia.org.jcCore.UI.UIManager 		_UIManager;

    	// Currently in
		private TrainingProcessor 		_trainProcessor;
		/// <summary>
		/// Hold the current or last training run. IsAItraining reads the processor, and while it
		/// runs the progress window is brought forward instead of a second run starting.
		/// </summary>
		private	LearnProgress 			_learnProgress;


        /// <summary>
        /// Order matters here. Analyzer options are applied before the database opens and the block
        /// list is attached after it. The start-up check needs both the open result and the UI
        /// manager, and the scan runs last, after any configuration wizard has closed.
        /// </summary>
        public jcConsole(
                            JCConnection connection,
                            Session session,
                            JunkMessagesController anAI,
                            NewMessageProcessor nmm,
                            SettingManager sm,
							BlockListManager blockListManager,
							CommandProcessor cmdproc,
							StatisticManager stm
                            ){

			// set the components
			this._connection= connection;
			this._jmc 	 	= anAI;
			this._NewMessagesManager = nmm;
			this._Session   	= session;
			this._SettingManager = sm;
			this._blockListManager = blockListManager;
			this._cmdproc	= cmdproc;
			this._stm		= stm;

			refreshAIProperties();
			installerCheck();

			bool dbOpen = openDB();
			anAI.setBlockList(_blockListManager);
			_UIManager = new UIManager(this,nmm);

            startUpCheck(dbOpen);
			_Session.scanForNewMessages();
        }


        /// <summary>
        /// Opens the stored default database; newdbtype is null here, so a fallback connection
        /// built on this path has no type.
        /// </summary>
        private bool openDB(){
        	return openDB(null, false);
        }

        /// <summary>
        /// Suspends the session while the connection changes and returns whether the database
        /// opened.
        /// </summary>
        private bool openDB(String newdbtype, bool changeDB){
            _Session.Suspend();

            ConnectionInfo result = null;
            String conStr = null;
            // A database change reads the string stored under DATABASE_STRING with "_" and the
            // upper-cased type appended, so the case of the selection does not affect the lookup.
            if( changeDB ){
            	conStr = this.Properties.AsString( UserProperties.DATABASE_STRING+"_"+newdbtype.ToUpper() );
            }else{
                conStr = this.Properties.AsString( UserProperties.DATABASE_STRING );
            }

            if( conStr != null ){
               result = new ConnectionInfo( conStr );
            }

            // A missing or incomplete string falls back to a default: the local token file for the
            // RENRAVIA type, otherwise an empty instance. This comparison uses the type as
            // passed, not upper-cased.
            if( result==null||  result.Type==null || result.Instance==null){
                String type = newdbtype;
                String instant = null;
                if( "RENRAVIA".Equals( newdbtype ) ){
                    instant= jcFactory.ApplicationData["TOKENDB"];
                }else{
                    instant="";
                }

                result = new ConnectionInfo( type, instant );
            }

			bool dbIsOpen = false;
   			// Any exception from open is logged and counts as a failed open.
   			try{
				dbIsOpen = _connection.open( result, false, changeDB );
            }catch(Exception ex){ Logger.log("jcConsole:openDB", ex); }

			// On success the resolved string is saved twice, as the current default and under its
			// own type's key, so switching back to that type later finds it. Statistics open only
			// after the database does. A failed open returns false; it resumes the session only
			// when the previous database is open again.
			if( dbIsOpen ){

              ConnectionInfo changedConInfo = _connection.ConfigInfo;
              if( changedConInfo!=null ){
                  this.Properties.setProperty(UserProperties.DATABASE_STRING, changedConInfo.ConfigString);
                  this.Properties.setProperty(UserProperties.DATABASE_STRING+"_"+changedConInfo.Type, changedConInfo.ConfigString);
              }
			  _stm.open();
              _Session.Resume();
              return true;
            }

            if( _connection.isOpen ) _Session.Resume();
            return false;
        }

        /// <summary>
        /// Asks first and rebuilds only on Yes; returns false when the user declines or the rebuild
        /// fails.
        /// </summary>
        public bool createNewDatabase(){
		  bool isOk = MessageBox.Show("Do you really want to rebuild the database? This will DESTROY all data!",
		              "RenraVia Database",MessageBoxButtons.YesNo)==DialogResult.Yes;
		  if( ! isOk || ! _connection.createNewDatabase() ) return false;

			return true;
		}

        /// <summary>
        /// Returns the selected database type only when it opened; cancelling or a failed open
        /// returns null.
        /// </summary>
        public String changeDatabaseDialog(){
            // create a new one if requested
            OpenDatabaseUI otDialog = new OpenDatabaseUI();
            DialogResult result = otDialog.ShowDialog();
			if( result == DialogResult.OK) {

			  bool isOk =  openDB( otDialog.Selection, true );
              if( isOk ) return otDialog.Selection;
            }
            return null;
        }

        public void backupDatabase(){
			_connection.backupDatabase();
        }


        /// <summary>
        /// Copies tokenizer options into the controller. Runs from the constructor before the
        /// database opens and again after the settings dialog is accepted, so saved option changes
        /// reach the analyzer.
        /// </summary>
        private void refreshAIProperties(){
            _jmc.UseDoubleTokens     = this.Properties.AsBool(UserProperties.AI_USE_DoubleTokens);
            _jmc.UseTokenDegenerator = this.Properties.AsBool(UserProperties.AI_USE_UseTokenDegenerator);
            _jmc.UseDoubleTokens     = renraVia.org.jcCore.Properties.Settings.Default.Tokenizer_biGram;
            _jmc.UseBNR            = renraVia.org.jcCore.Properties.Settings.Default.TokenizerTokeType_BNR;
			_jmc.UseFeatures       = true;
			Logger.log("JunkMessagesController Inteligence : Analyzer Settings :"+_jmc.AnalyzerSettings);
        }

		private void installerCheck(){
		}

		/// <summary>
		/// Startú Check is run on each Session StartUp to Verify if
		/// everything is fine/adequate
		/// </summary>
		private void startUpCheck(bool open){

            String msg 			= "";
            bool doConfig 		= true;
            bool fbTrained		= true;
            bool spamFolerCfg 	= true;

  			if( open ){
		        if( ! _connection.IsDatabaseValid ){
	                msg += "- Junk Chief Database is Invalid or an old unsuported Format.\n";
   					fbTrained= false;
	                spamFolerCfg=false;
	                doConfig=false;
		        	if( ! _connection.createNewDatabase() ){
		        	    fbTrained	 = false;
		        	    doConfig 	 = false;
		        	    msg += "- No open RenraVia database!\n";
                   	}
		        }
			}else{
            	doConfig=false;
            	fbTrained=false;
            	spamFolerCfg=false;

	            msg += "- No open RenraVia database!\n";
			}

            // Only a machine with the installed flag gets the targeted wizard; otherwise the full
            // configuration wizard runs and the gathered message is not shown.
            if( _SettingManager.LocalMaschineProperties.AsBool( UserProperties.IsINSTALLED )){
				// Training counts as too thin only when both counts are low. Example: 3 good and 1
				// junk gives "not sufficient trained"; 0 and 0 gives "not trained"; 10 good and 0
				// junk passes, because the good count already reaches 5.
				if( _jmc.GoodMessagesCount < 5 && _jmc.JunkMessagesCount < 2 ){
	            	doConfig=false;
	            	fbTrained=false;
	                if( _jmc.GoodMessagesCount < 1 && _jmc.JunkMessagesCount < 1){
		            msg += "- Junk Chief is not trained!\n";
	                }else{
		            msg += "- Junk Chief is not sufficient trained!\n";
	                }
				}
            	if(_SettingManager.Current[Settings.SPAM].GetActiveFolders().Count<1){
            	    spamFolerCfg=false;
            	    doConfig=false;
		            msg += "- No Junk folder is specified!\n";
            	}

		  		// The wizard is told whether to include the junk folder step and the training
		  		// step. If the modal display throws, the error is logged and the wizard is shown
		  		// modeless.
		  		if( ! doConfig ){
                    msg += "\nGo next Step to correct settings.\n";
                    ConfigWizard wizard = new ConfigWizard( this, "Invalid Configuration", msg , !spamFolerCfg , !fbTrained );
               	    try{
                   	   wizard.ShowDialog();
                    } catch(Exception ex){
                    	Logger.log("Show Learning",ex);
                    	wizard.Show();
                    }
                }
            }else{
				// create a new one if requested
				showCongigWizard();
			}
        }

		#region Property Access/Validate

        public Session getSession(){
 			return _Session;
        }

        public CommandProcessor getInboxManager(){
 			return _cmdproc;
        }

        public StatisticManager StatisticManager{
          get{ return _stm; }
        }

        public StringDictionary AI_Info{
			get{
				// Locks this instance so callers that also lock it never see the snapshot being
				// built concurrently.
				lock(this){	
					StringDictionary stats= new StringDictionary();

					// TOKENS is -1 when the controller's database is closed; the other counts are
					// read either way.
					if( _jmc.IsOpen){
						stats.Add("TOKENS", ""+_jmc.TokenCount);
					}else{
						stats.Add("TOKENS", "-1");
					}
					stats.Add("SINGLETOKENS", ""+_jmc.SingleTokens);
					stats.Add("DOUBLETOKENS", ""+_jmc.DoubleTokens);
					stats.Add("GOODMESSAGES", ""+_jmc.GoodMessagesCount);
					stats.Add("JUNKMESSAGES", ""+_jmc.JunkMessagesCount);
					stats.Add("FEATURES", ""+_jmc.FeatuteState+"("+_jmc.FeaturesCount+")");

					stats.Add("DBTYPE", _jmc.DatabaseDispalName  ?? "");
					stats.Add("DBPATH", _jmc.DatabaseInstance ?? ""    );

                    if( _jmc.IsOpen ){
                   	  // Shows OPEN_DATABASEVERSION followed by DATABASEVERSION in brackets, or
                   	  // None when the database is closed.
                   	  stats.Add("DATABASEVERSION",   _connection.OPEN_DATABASEVERSION+" ("+_connection.DATABASEVERSION+")");
                    }else{
                      stats.Add("DATABASEVERSION",  "None"  );
                    }
					stats.Add("DBVERSION",         ""+_connection.DATABASEVERSION);
					stats.Add("OPENDBVERSION",     ""+_connection.OPEN_DATABASEVERSION);

					// Global properties
					String prop = _connection.GetGlobalProperty("CREATION");
					if( prop != null) stats.Add("CREATION", prop);

					prop = _connection.GetGlobalProperty("CREATIONBY");
					if( prop != null) stats.Add("CREATIONBY", prop);

					prop = _connection.GetProperty("USE_DOUBLETOKEN");
					if( prop != null) stats.Add("USE_DOUBLETOKEN", prop);

					prop = _connection.GetProperty("USE_FEATURES");
					if( prop != null) stats.Add("USE_FEATURES", prop);

					return stats;
				}
			}
        }

        public Settings FolderSettings{
          get{ return _SettingManager.Current; }
        }

        /// <summary>
        /// Replaces and saves the folder settings; unlike showSettings, it does not refresh the
        /// analyzer options.
        /// </summary>
        public void setNewSetting(Settings newSettings){
            _SettingManager.Current= newSettings;
            _SettingManager.saveSettings();
        }
		
        public UserProperties Properties{
          get{ return _SettingManager.Properties; }
		}

        public UserProperties PropertiesLocalMachine{
          get{ return _SettingManager.LocalMaschineProperties; }
        }

		#endregion

		#region Training

        public void processAsNewMessages(IList messagesList){
            _NewMessagesManager.processAsNewMessages( messagesList );
        }

        /// <summary>
        /// A run already in progress only brings its progress window forward, and its training
        /// data is left alone. Otherwise, with fromScratch the training data is deleted first, and
        /// nothing starts if the delete fails. Then the session is suspended and training starts
        /// over the active good and bad folders; the finish handler resumes the session.
        /// </summary>
        public void learnAI( bool fromScratch , bool modal ){
            if( IsAItraining ){
                _learnProgress.Activate();
            	return;
            }
            if( fromScratch && ! _connection.deleteTrainingData() ) return;
			_Session.Suspend();

			// Train AI in a separate Thread	
			_trainProcessor = new TrainingProcessor( _SettingManager.Current[Settings.GOOD].GetActiveFolders()
			                                        , _SettingManager.Current[Settings.BAD].GetActiveFolders()
			                                        , _jmc);
			
			// Subscribed before start, so a run that finishes quickly still reaches the handler.
			_trainProcessor.OnHasFinished+= new OnFinish(_trainProcessor_OnHasFinished);
		    _learnProgress = new LearnProgress( _trainProcessor);
            _trainProcessor.start();

			//  Display Progress. 
			if( modal ){
               	try{
	               	_learnProgress.ShowDialog();
                }catch(Exception ex){
                	Logger.log("Lean Progress",ex);
                	_learnProgress.Show();
                }
            }else{
                _learnProgress.Show(); 
            }
        }

        /// <summary>
        /// Only a completed run resets the statistics and takes a training snapshot. Depending on
        /// the options, it also syncs trusted contacts from their provider and backs up the
        /// database. Errors are shown to the user, and the finally block closes the busy display
        /// and resumes the session that learnAI suspended.
        /// </summary>
        private void _trainProcessor_OnHasFinished(FinishType type) {
            try{
				if( type != FinishType.TRAINING_COMPLETED ) return;
				_stm.Reset();
				_stm.MakeTrainingSnapShot();
                if( this.Properties.AsBool( UserProperties.TRAINOPT_SYNCOUTLOOK) ){
                    BuisyForm.DisplayBuisy("Synchronizing Contacts ...");
                    _blockListManager.White.updateItemsUsingProvider();
                    _blockListManager.White.persist();
                }
                if( this.Properties.AsBool( UserProperties.TRAINOPT_MAKEBACKUP) ){
                    BuisyForm.DisplayBuisy("Backup Database ...");
                    _connection.backupDatabase();
                }
            }catch( Exception ex){
				BuisyForm.CloseDisplay();
				MessageBox.Show( ex.Message );
            }finally{
				BuisyForm.CloseDisplay();
                _Session.Resume();
            }

       }

		public bool IsAItraining{	
			get{
				if( _trainProcessor==null ) return false;
				return _trainProcessor.IsRunning;
			}
		}
		
        /// <summary>
        /// Maps the controller's status to a rank using strict greater-than checks: 0.95 gives
        /// Officer, exactly 0.9 gives Senior, and 0.15 or below gives Untrained.
        /// </summary>
        public String AIStatusText{
          get{
            double d = _jmc.AIStatus;
            if( d>0.99)return "Chief!"; 
            if( d>0.9 )return "Officer"; 
            if( d>0.8 )return "Senior"; 
            if( d>0.7 )return "Worker"; 
            if( d>0.5 )return "Junior"; 
            if( d>0.15)return "Novice"; 
            return "Untrained";
		  }
		}

		public JunkMessagesController AI{
        	get{ return _jmc;
        }
		}

		public double AIStatus{
        	get{ return _jmc.AIStatus; }
		}

        /// <summary>
        /// Proof of the correctness of the felt decisions
        /// since in the learning process.
        /// </summary>		
		public AIProofProcessor createProofProcessor(){
        	// Detaches the block list from the controller before the proof; it is attached again
        	// when the proof run ends.
        	_jmc.setBlockList(null);
			AIProofProcessor procProof = new AIProofProcessor( _SettingManager.Current[Settings.GOOD].GetActiveFolders()
		                                             , _SettingManager.Current[Settings.BAD].GetActiveFolders()
		                                             , this, _jmc );
			procProof.OnHasFinished += new OnFinish(_proofProcessor_OnHasFinished);
			return procProof;
		}

		private void _proofProcessor_OnHasFinished(FinishType type){
			_jmc.setBlockList(_blockListManager);
		}
		
        public void showFeatureConsole(){
          new FeatureClassifyerForm( _jmc ).Show();
        }

        public void showTestConsole(){
          new AITestConsole( this).Show();
        }

		#endregion
		
		#region MessageHandling

        public void showInboxExplorer(){
        	_UIManager.showInboxExplorer();
        }

        public void checkNewVersion(){
        	_UIManager.checkNewVersion();
        }

        public void CheckNewMessages(){
			_Session.scanForNewMessages();
		}

         /// <summary>
         /// Runs the selection scan on a new thread, so this call returns at once; each selected
         /// message comes back through selectionFeedBack.
         /// </summary>
         public void rescanSelectedMessages() {

			//	1. Run this code on a new Thread -Wait for the Session to return!!
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(startScanning));
            thread.Start();
        }

        private void startScanning() {
			_Session.getSelectedFromActiveExplorer( new Session.SelectionFeedback( selectionFeedBack) );
        }

        /// <summary>
        /// Each message is handed to the new-message processor tagged "Selection".
        /// </summary>
        private void selectionFeedBack(Message aMessage){
                 	_NewMessagesManager.processNewMessage( "Selection" ,aMessage );
        }

        /// <summary>
        /// Opens one analysis window per selected message behind a busy display. Exceptions are
        /// swallowed, and the finally block closes the busy display whether or not every window
        /// opened.
        /// </summary>
        public void showAnalysisFromSelectedMessages(){
          BuisyForm.DisplayBuisy("Analysing ...");
		  try{
			foreach( Message anItem in _Session.getSelected() ) {
				showAnalysisFor(anItem);
			}
        	}catch{
        	}finally{
				BuisyForm.CloseDisplay();
			}
        }

        /// <summary>
        /// Classifies with the HIGH method, shows the result in a modeless window and also returns
        /// it.
        /// </summary>
        public ClassifiedMessage showAnalysisFor(Message aMessage){
			ClassifyerForm cf = new ClassifyerForm();
            ClassifiedMessage cmessage = _jmc.classifyMessage(aMessage, ClassifyMethod.HIGH);
			cf.updateMessage(cmessage);
			cf.Show();
			return cmessage;
        }

        public void showMessage(Message aMessage){ aMessage.Display(); }
 
		#endregion

		#region Configuration

		/// <summary>
		/// Configuration
		/// </summary>
        public void showLearningWizard(){
			// While training runs, its progress window is brought forward instead of the wizard
			// opening.
			if( IsAItraining ){
				_learnProgress.Activate();
				return;
			}			
			LearnWizard wizard = new LearnWizard(this);
			wizard.ShowDialog();
			wizard.Activate();
			wizard.BringToFront();
		}

        public void showCongigWizard(){
			if( IsAItraining ){
				_learnProgress.Activate();
				return;
			}
            ConfigWizard wizard = new ConfigWizard( this );
       	    // Falls back to modeless display if the modal one throws; activation errors are logged
       	    // and ignored.
       	    try{
           	   wizard.ShowDialog();
            } catch(Exception ex){
            	Logger.log("jcConsole:",ex);
				wizard.Show();
            }
			try{
	            wizard.Activate();
				wizard.BringToFront();
            } catch(Exception ex){
            	Logger.log("jcConsole:",ex);
            }
		}

        public void showDatabaseInfo()
        	{ new DBInfo( this ).ShowDialog();
        }

        public void showAbout(){
			new About( this ).ShowDialog();
		}

		public void ShowStatistics()
            	{ new StatistsicInfo(this).ShowDialog();
		}

		public void ResetStatistics()
        	{ _stm.Reset();
        }

        /// <summary>
        /// Changes apply only when the dialog returns OK. Settings are saved and the analyzer
        /// options refreshed before the edited trusted and blocked lists replace the current ones.
        /// </summary>
        public void showSettings(){
            SettingForm sf = new SettingForm(_SettingManager.Current, _blockListManager.White, _blockListManager.Black );

            // Setting needs a reference to the jcConsple
            sf.setFacade(this);
            DialogResult result = sf.ShowDialog();
            if( result != DialogResult.OK ) return;

            _SettingManager.Current = sf.getSettings();
			_SettingManager.saveSettings();
            refreshAIProperties();
            _blockListManager.White = sf.getWhiteList();
            _blockListManager.Black = sf.getBlackList();
        }
		#endregion

        public Folder PickFolder(){
			return _Session.pick();
        }

		#region RenraVia Methods

        /// <summary>
        /// Closes statistics and the UI before the connection, then disposes the session if there
        /// is one.
        /// </summary>
        public void Dispose(){
			_stm.close();
        	_UIManager.close();
            _connection.Close();
            if(_Session!=null) _Session.Dispose();
        }

        public Session Session {
          	get { return _Session; }
        }

        /// <summary>
        /// Recovers a message judged as spam. The ADDRECOVERCONTACT mode decides trust: ASK prompts
        /// and turns Yes into ADD, ADD trusts the sender, and any other value leaves the lists
        /// alone. A sender still on the blocked list is offered for removal. Statistics are updated
        /// before the move is queued; with commit false the caller must call CommitAll.
        /// </summary>
        public void TreasAsGood(Message aMessage, bool commit){
            string mode = _SettingManager.Properties.AsString( UserProperties.ADDRECOVERCONTACT );
            if("ASK".Equals( mode ) ){
				String val = aMessage.FromAdress;
				if( MessageBox.Show("Do you want to add the adress from ["+val+"] to your trusted Contact List ? "
						,"RenraVia Contacts",MessageBoxButtons.YesNo)==DialogResult.Yes){
					mode="ADD";
                }
            }
            if( "ADD".Equals( mode) ){
         	   AddContact( aMessage );
            }
            if( _blockListManager.Black.isEnlisted(aMessage)  &&
                MessageBox.Show("The Message you are recovering from ["+aMessage.FromAdress+"] is in the Blocked list. Do you want to remove it form the Blocked list?"
				    	,"RenraVia Contacts",MessageBoxButtons.YesNo)==DialogResult.Yes){
                RemoveBlocked( aMessage );
            }

			_stm.RecoverFromSpam(aMessage);
            _cmdproc.RecoverMessage( aMessage );
            if( commit )_cmdproc.commit();
        }

        /// <summary>
        /// A trusted sender is blocked only after the user agrees, and AddBlocked also removes it
        /// from the trusted list. Any other sender is blocked without asking. The move is committed
        /// only when commit is true.
        /// </summary>
        public void DeleteAsSpam(Message aMessage , bool commit){
            if( _blockListManager.White.isEnlisted(aMessage)){
				String val = aMessage.FromAdress;
				if( MessageBox.Show("The Message you are deleting is from ["+val+"]! Do you want to remove ["+val+"] from your Contact List ? "
				   					,"RenraVia Contacts",MessageBoxButtons.YesNo)==DialogResult.Yes){
                    AddBlocked( aMessage);
				}
            }else{
                AddBlocked( aMessage );
            }
			
			_stm.DeleteAsSpam(aMessage);
        	_cmdproc.DeleteMessage( aMessage );
            if( commit )_cmdproc.commit();
        }

        /// <summary>
        /// Trusting a sender also unblocks it, so the two lists stay exclusive; each list change is
        /// persisted and the message is reclassified.
        /// </summary>
        public void AddContact(Message aMessage){
            _blockListManager.White.AddContact( aMessage.FromAdress );
            _blockListManager.White.persist();
			_cmdproc.ReClassifyBlockLists( aMessage );
            RemoveBlocked(aMessage);
        }
        public void RemoveContact(Message aMessage){
            _blockListManager.White.DeleteContact(aMessage.FromAdress);
            _blockListManager.White.persist();
			_cmdproc.ReClassifyBlockLists( aMessage );
        }

        /// <summary>
        /// Blocking a sender also removes it from the trusted list, and ReClassifyBlockLists runs
        /// again after both lists have been saved.
        /// </summary>
        public void AddBlocked(Message aMessage){
            _blockListManager.Black.AddContact( aMessage.FromAdress );
            _blockListManager.Black.persist();
			RemoveContact( aMessage );
			_cmdproc.ReClassifyBlockLists( aMessage );
        }

        public void RemoveBlocked(Message aMessage){
            _blockListManager.Black.DeleteContact( aMessage.FromAdress );
            _blockListManager.Black.persist();
			_cmdproc.ReClassifyBlockLists( aMessage );
        }

        /// <summary>
        /// Commits the moves queued by recover and delete calls made with commit set to false.
        /// </summary>
        public void CommitAll(){
			_cmdproc.commit();
        }

        public void Close(){
            _Session.Close();
        }

		#endregion
    }
}
