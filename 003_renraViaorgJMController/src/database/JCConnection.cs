/*
 * Manages the one database behind the controller: it picks a JCDatabase implementation from the
 * connection type, opens it through an interactive loop of dialogs and message boxes, and goes
 * back to the previous connection when the user aborts. isOpen only checks that a database object
 * is held. The Database getter throws when none is held, while the property getters and setters
 * quietly return null or do nothing. Subscribers to OnConnectionStateChanged hear about open
 * results and about Close.
 */
using System;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using System.Collections.Specialized;
using _veltavo.org.util;
using _veltavo.org.messaging;
using renraVia.org.JMController.features;

namespace renraVia.org.JMController.database
{
	/// <summary>
	/// Summary description for JCConnection.
	/// </summary>
	public class JCConnection
	{
		/// <summary>
		/// Raised with the state after each openDB call that does not throw, after the open loop
		/// ends, and with Closeing in Close; reopen raises nothing.
		/// </summary>
		public event DoConnectionStateChanged OnConnectionStateChanged = null;
		private StringDictionary _properties = new StringDictionary();
        public StringDictionary Properties { get { return _properties; } }
        private JCDatabase _database = null;
        public JCDatabase Database
        {
            get
            {
                if (!isOpen)
                    throw new NoOpenRenraViaDatabaseException();
                return _database;
            }
        }

		private JCConnectionState _state = JCConnectionState.Closed;
       
		public bool isOpen
		{
			get
			{
                return _database != null;
            }
		}

        /// <summary>
        /// Both versions fall back to an empty Version, 0.0, when no database is held.
        /// </summary>
        public Version DATABASEVERSION
        {
            get
            {
                if (!isOpen)
                    return new Version();
                return Database.DATABASE_VERSION; 
            }
        }

        public Version OPEN_DATABASEVERSION
        {
            get
            {
                if (!isOpen)
                    return new Version();
                // A null string also gives an empty Version; a malformed one makes the Version
                // constructor throw.
                string result = Database.OPEN_DATABASE_VERSION;
                if (result == null)
                    return new Version();
                return new Version(result);
            }
        }

		private ConnectionInfo _configInfo = null;
        public ConnectionInfo ConfigInfo
    	{
    		get{return _configInfo;}
    		private set {_configInfo = value;}
    	}

        public JCConnectionState State
        {
    		get{return _state;}
    		private set{_state = value;}
        }

		/// <summary>
		/// Returns true once the database reports OK. Returns false when the user cancels, after
		/// trying to restore the connection that was open before. The current database is closed
		/// first, so a failed restore leaves the connection fully closed.
		/// </summary>
		public bool open( ConnectionInfo config, bool doCreateNewDatabase,bool changeDB)
		{
			ConnectionInfo oldInfo = null;
			if(_database!=null)
			{
				oldInfo = this.ConfigInfo;
				this._database.close();
				_database = null;
			}
			this._database = createDatabaseInstance(config.Type);
			// A config without a type opens the fallback RenraVia database and records that type,
			// so the string saved after the open finds the same database at the next start.
			if(config.Type == null)
				config.Type = renravia.RenraViaDB.TYPENAME;
			ConfigInfo = config;
			_state = JCConnectionState.Closed;

			// An explicit change request or an empty instance sends the user to the database's own
			// dialog before any open attempt.
			if(changeDB || config.Instance ==null || config.Instance.Length==0)
			{
				ConnectionInfo info = _database.showChangeDialog(ConfigInfo);
				if(info.State == OpeningState.Abort)
				{
					reopen(oldInfo);
					return false;
				}
				else 
					ConfigInfo = info;
			}
			
			// Runs before the first openDB attempt; its result is not checked.
			if(doCreateNewDatabase)
				_database.createNewDatabase();
			
			Exception ex = null;
			// Loops until OK, and each pass retries openDB with the current ConfigInfo, which a
			// dialog may have replaced. An exception closes the database and becomes
			// CanNotConnect. Any state outside the four handled ones throws.
			while(_state!=JCConnectionState.OK)
			{
				ex = null;
				try
				{
					this._state = _database.openDB(ConfigInfo);
					if(OnConnectionStateChanged!=null)
						OnConnectionStateChanged(this.State);
				}
				catch(Exception e)
				{
					_database.close();
					this._state = JCConnectionState.CanNotConnect;
					ex = e;
				}
				switch(this._state)
				{
				case JCConnectionState.CanNotConnect: //If Could not connect, show Dialog
					if(ex!=null)
						MessageBox.Show(ex.Message,this._database.DatabaseDispalName+" Database");
					ConfigInfo = _database.showChangeDialog(ConfigInfo);
					if(ConfigInfo.State == OpeningState.Abort)
					{
						ConfigInfo.State = OpeningState.Abort;
						reopen(oldInfo);
						return false;
					}
					break;//End CanNotConnect State
				// Returns without the final event, because the event for this OK state was already
				// raised after openDB.
				case JCConnectionState.OK: //If Could connect return
					return true;
				case JCConnectionState.NotExists: //Database not exists
					// Yes creates the database and ends the loop as OK. No opens the change dialog
					// for another try. Cancel aborts and restores the previous connection. A Yes
					// whose createNewDatabase returns false changes nothing, so the next pass
					// retries openDB with the same settings.
					DialogResult result = MessageBox.Show(getMessageBoxDbName(ConfigInfo)+" does not exist. Do you want create it? To change say NO",
						"RenraVia Database",MessageBoxButtons.YesNoCancel);
					if(DialogResult.Cancel.Equals(result))
					{
						ConfigInfo.State = OpeningState.Abort;
						reopen(oldInfo);
						return false;
					}
					else if(DialogResult.Yes.Equals(result) && _database.createNewDatabase())
					{
						ConfigInfo.State = OpeningState.OK;
						this._state = JCConnectionState.OK;
					}
					else if(DialogResult.No.Equals(result))
					{
						ConfigInfo = _database.showChangeDialog(ConfigInfo);
					}
					break;
				case JCConnectionState.Outdated: //Database out of date
					// Offers the same three choices as for a missing database, with Yes
					// overwriting the outdated one through createNewDatabase.
					result = MessageBox.Show(getMessageBoxDbName(ConfigInfo)+" is obsolete! Do you want to overrite it ? To switch to an other Database click NO",
						"RenraVia Database",MessageBoxButtons.YesNoCancel);
					if(DialogResult.Cancel.Equals(result))
					{
						ConfigInfo.State = OpeningState.Abort;
						reopen(oldInfo);
						return false;
					}
					else if(DialogResult.Yes.Equals(result) && _database.createNewDatabase())
					{
						ConfigInfo.State = OpeningState.OK;
						this._state = JCConnectionState.OK;
					}
					else if(DialogResult.No.Equals(result))
					{
						ConfigInfo = _database.showChangeDialog(ConfigInfo);
					}
					break;

				default:
					throw new Exception("Not possible");
				}				
			}
			// Reached only when a Yes answer set the state to OK, so listeners get OK here.
			if(OnConnectionStateChanged!=null)
				OnConnectionStateChanged(this.State);
			return true;
		}

        public bool IsDatabaseValid
    	{
    		get{
                if (!isOpen)
                    return false;
                return Database.IsDatabaseValid;
            }
    	}

        /// <summary>
        /// Raises Closeing before closing. The database reference is kept, so isOpen still reports
        /// true afterwards.
        /// </summary>
        public void Close()
        {
            if (this.OnConnectionStateChanged != null)
                this.OnConnectionStateChanged(JCConnectionState.Closeing);
            if (_database != null)
                this._database.close();
        }

        /// <summary>
        /// This method and backupDatabase go through Database, so they throw
        /// NoOpenRenraViaDatabaseException when nothing is open, unlike the property accessors
        /// below.
        /// </summary>
        public bool deleteTrainingData()
		{
			return Database.deleteTrainingData();
		}

        public bool createNewDatabase()
		{
			try
			{
				return Database.createNewDatabase();
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public void backupDatabase()
		{
            Database.backupDatabase();
		}

        public string GetProperty(string key)
        {
            if (!isOpen)
                return null;
            return Database.GetPropery(key);
        }
        public void SetProperty(string key, string avalue)
        {
            if (isOpen)
                Database.SetProperty(key,avalue);
        }

        public string GetGlobalProperty(string key)
        {
            if (!isOpen)
                return null;
            return Database.GetSystemPropery(key);
        }

        public void SetGlobalProperty(string key, string avalue)
        {
            if (isOpen)
                Database.SetSystemProperty(key, avalue);
        }

        /// <summary>
        /// Restores a previous connection without dialogs or events. A null config, an exception or
        /// any state other than OK leaves everything closed with ConfigInfo set to null.
        /// </summary>
        private void reopen(ConnectionInfo config)
        {
            if (config == null)
            {
                this._database = null;
                this._state = JCConnectionState.Closed;
                this._configInfo = null;
                return;                
            }
            try
            {
                this._database = createDatabaseInstance(config.Type);
                this._state = this._database.openDB(config);
            }
            catch (Exception)
            {
                this._database = null;
                this._state = JCConnectionState.Closed;
            }
            if (JCConnectionState.OK == this._state)
            {
                this._configInfo = config;
            }
            else
            {
                this._database = null;
                this._state = JCConnectionState.Closed;
                this._configInfo = null;
            }
        }



        /// <summary>
        /// Unknown types are logged and fall back to the RenraVia database.
        /// </summary>
        private JCDatabase createDatabaseInstance(string dbType)
        {
            // Types are compared case-sensitively, but ConnectionInfo.Type stores them uppercased,
            // so "Microsoft SQL Server" in a config reaches the SQL case. The SQL database gets
            // the MSSQL_create_file entry from Properties, which is null when that key was never
            // set.
            switch (dbType)
            {
                case renravia.RenraViaDB.TYPENAME:
                    return new renraVia.org.JMController.database.renravia.RenraViaDB();
                case "MICROSOFT SQL SERVER":
                    return new SQLDatabase(Properties[SQLDatabase.MSSQL_create_file]);
            }
            Logger.log("JunkMessagesController.open: Unknown DBType " + dbType);
            return new renraVia.org.JMController.database.renravia.RenraViaDB();
        }

		/// <summary>
		/// Builds the name shown in message boxes from the database's display name and, when info
		/// is given, its Instance in square brackets.
		/// </summary>
		private string getMessageBoxDbName(ConnectionInfo info)
		{
			StringBuilder retVal = new StringBuilder();
			retVal.Append(_database.DatabaseDispalName);
			retVal.Append("Database [");
			if(info!=null)
				retVal.Append(info.Instance);
			retVal.Append("]");
			return retVal.ToString();
		}
	}
}
