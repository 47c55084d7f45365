/*
 * Wraps one SQL Server connection and a fixed set of prepared commands that read and write
 * per-user data: new user IDs, message counters, token learning and queries, message hashes and
 * key/value properties. OpenDB must run first: it replaces the design-time connection string,
 * opens the connection and switches to renraViaDB when that database exists. restore and
 * createNewRenraViaDatabase build or replace that database. Most methods lock on the connection
 * object, set values on a shared command and execute it, so calls from several threads run one at
 * a time. XMLQuery returns an open reader kept in _reader, and AllTokens refuses to query while
 * that reader is open.
 */
using System;
using System.ComponentModel;
using System.Data; 
using System.Data.SqlClient; 
using System.IO ;
using System.Windows.Forms ; 
using _veltavo.org.Database.SQL;
using Microsoft.Win32.SafeHandles;
using renraVia.org.JMController.analysing;


using _veltavo.org.util ; 
using _veltavo.org.forms ; 
 
namespace  renraVia.org.JMController.database
{
	/// <summary>
	/// A disabled Windows Forms control; OpenDB switches its Cursor to a wait cursor while it
	/// connects.
	/// </summary>
	public class SQLManager  : System.Windows.Forms.Control 
	{
		
		/// <summary>
		/// Static, so every instance shares it; OpenDB uses it to decrypt the stored password.
		/// </summary>
		protected internal static Cypher TheCypher = new _veltavo.org.util.Cypher("CYPHER_KEY_PLACEHOLDER"); 


		/// <summary>
		/// This one connection is used by every command below, and it is also the object the
		/// methods lock on.
		/// </summary>
		protected internal SqlConnection sqlConnection;
		private SqlDataAdapter sqlDataAdapter1;
		protected internal SqlCommand  sqlNewUser ;
        protected internal SqlCommand sqlUpdateCounter;
        protected internal SqlCommand sqlGetCounters;
        private SqlCommand sqlSelectCommand1;
		protected internal SqlCommand sqlGetTonkensCount; 
		protected internal SqlCommand sqlDeleteUserData ; 
		private  System.ComponentModel.Container components = null; 
		private SqlCommand sqlXMLQuery;
		private SqlCommand sqlXMLLearn;
		private SqlCommand sqlIsMessageRegistred;
		private SqlCommand sqlRegisterMessageHash;
		private SqlCommand sqlUnRegisterMessageHash;
		private SqlCommand sqlLookUpInfo;
		private SqlCommand sqlProperties;

		/// <summary>
		/// The commands start out with a design-time connection string, which OpenDB replaces
		/// before they are used.
		/// </summary>
		public SQLManager()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are disposed only on an explicit Dispose, not during finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.sqlConnection = new System.Data.SqlClient.SqlConnection();
			this.sqlDataAdapter1 = new System.Data.SqlClient.SqlDataAdapter();
			this.sqlSelectCommand1 = new System.Data.SqlClient.SqlCommand();
			this.sqlNewUser = new System.Data.SqlClient.SqlCommand();
            this.sqlUpdateCounter = new System.Data.SqlClient.SqlCommand();
            this.sqlGetCounters = new System.Data.SqlClient.SqlCommand();
            this.sqlDeleteUserData = new System.Data.SqlClient.SqlCommand();
			this.sqlGetTonkensCount = new System.Data.SqlClient.SqlCommand();
			this.sqlXMLQuery = new System.Data.SqlClient.SqlCommand();
			this.sqlXMLLearn = new System.Data.SqlClient.SqlCommand();
			this.sqlIsMessageRegistred = new System.Data.SqlClient.SqlCommand();
			this.sqlRegisterMessageHash = new System.Data.SqlClient.SqlCommand();
			this.sqlUnRegisterMessageHash = new System.Data.SqlClient.SqlCommand();
			this.sqlLookUpInfo = new System.Data.SqlClient.SqlCommand();
			this.sqlProperties = new System.Data.SqlClient.SqlCommand();
			// 
			// sqlConnection
			// 
			this.sqlConnection.ConnectionString = "workstation id=dbhost.example;packet size=4096;integrated security=SSPI;data source=d" +
				"bhost.example;persist security info=False;initial catalog=renraViaDB";
			this.sqlConnection.StateChange += new System.Data.StateChangeEventHandler(this.sqlConnection_StateChange);
			// 
			// sqlDataAdapter1
			// 
			this.sqlDataAdapter1.SelectCommand = this.sqlSelectCommand1;
			// 
			// sqlSelectCommand1
			// 
			this.sqlSelectCommand1.CommandText = "[NewSelectCommand]";
			this.sqlSelectCommand1.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlSelectCommand1.Connection = this.sqlConnection;
			this.sqlSelectCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			// 
			// sqlNewUser
			// 
			this.sqlNewUser.CommandText = "[NewUserID]";
			this.sqlNewUser.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlNewUser.Connection = this.sqlConnection;
			this.sqlNewUser.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlNewUser.Parameters.Add(new System.Data.SqlClient.SqlParameter("@username", System.Data.SqlDbType.VarChar, 160));
			this.sqlNewUser.Parameters.Add(new System.Data.SqlClient.SqlParameter("@ret", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlNewUser.UpdatedRowSource = System.Data.UpdateRowSource.OutputParameters;
			// 
			// sqlUpdateCounter
			// 
			this.sqlUpdateCounter.CommandText = "dbo.[UpdateCounter]";
			this.sqlUpdateCounter.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlUpdateCounter.Connection = this.sqlConnection;
			this.sqlUpdateCounter.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlUpdateCounter.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int, 4));
			this.sqlUpdateCounter.Parameters.Add(new System.Data.SqlClient.SqlParameter("@value", System.Data.SqlDbType.Int, 4));
			this.sqlUpdateCounter.Parameters.Add(new System.Data.SqlClient.SqlParameter("@type", System.Data.SqlDbType.VarChar, 2));
			this.sqlUpdateCounter.UpdatedRowSource = System.Data.UpdateRowSource.OutputParameters;
			// 
			// sqlGetCounters
			// 
			this.sqlGetCounters.CommandText = "[GetCounter]";
			this.sqlGetCounters.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlGetCounters.Connection = this.sqlConnection;
			this.sqlGetCounters.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
            this.sqlGetCounters.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int, 4));
			// 
			// sqlDeleteUserData
			// 
			this.sqlDeleteUserData.CommandText = "dbo.[DeleteUserData]";
			this.sqlDeleteUserData.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlDeleteUserData.Connection = this.sqlConnection;
			this.sqlDeleteUserData.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlDeleteUserData.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int, 4));
			this.sqlDeleteUserData.UpdatedRowSource = System.Data.UpdateRowSource.OutputParameters;
			// 
			// sqlGetTonkensCount
			// 
			this.sqlGetTonkensCount.CommandText = "dbo.[GetTokenCount]";
			this.sqlGetTonkensCount.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlGetTonkensCount.Connection = this.sqlConnection;
			this.sqlGetTonkensCount.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlGetTonkensCount.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int, 4));
			this.sqlGetTonkensCount.Parameters.Add(new System.Data.SqlClient.SqlParameter("@res", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlGetTonkensCount.UpdatedRowSource = System.Data.UpdateRowSource.OutputParameters;
			// 
			// sqlXMLQuery
			// 
			this.sqlXMLQuery.CommandText = "dbo.[XMLQuery]";
			this.sqlXMLQuery.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlXMLQuery.Connection = this.sqlConnection;
			this.sqlXMLQuery.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlXMLQuery.Parameters.Add(new System.Data.SqlClient.SqlParameter("@data", System.Data.SqlDbType.Text, 2147483647));
			this.sqlXMLQuery.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int, 4));
			// 
			// sqlXMLLearn
			// 
			this.sqlXMLLearn.CommandText = "dbo.[XMLLearn]";
			this.sqlXMLLearn.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlXMLLearn.Connection = this.sqlConnection;
			this.sqlXMLLearn.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlXMLLearn.Parameters.Add(new System.Data.SqlClient.SqlParameter("@data", System.Data.SqlDbType.Text, 2147483647));
			this.sqlXMLLearn.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int, 4));
			this.sqlXMLLearn.Parameters.Add(new System.Data.SqlClient.SqlParameter("@value", System.Data.SqlDbType.Int, 4));
			this.sqlXMLLearn.Parameters.Add(new System.Data.SqlClient.SqlParameter("@mood", System.Data.SqlDbType.VarChar, 1));
			// 
			// sqlIsMessageRegistred
			// 
			this.sqlIsMessageRegistred.CommandText = "select Type from MessageControl where HashID=@HashID and userID = @userID";
			this.sqlIsMessageRegistred.Connection = this.sqlConnection;
			this.sqlIsMessageRegistred.Parameters.Add(new System.Data.SqlClient.SqlParameter("@HashID", System.Data.SqlDbType.Char, 32));
			this.sqlIsMessageRegistred.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int));
			this.sqlIsMessageRegistred.UpdatedRowSource = System.Data.UpdateRowSource.FirstReturnedRecord;
			// 
			// sqlRegisterMessageHash
			// 
			this.sqlRegisterMessageHash.CommandText = "insert into MessageControl  (HashID,userID,Type,TokenLevel,TokenizerData) Values " +
				"(@HashID,@userID,@Type,@TokenLevel,@TokenizerData);";
			this.sqlRegisterMessageHash.Connection = this.sqlConnection;
			this.sqlRegisterMessageHash.Parameters.Add(new System.Data.SqlClient.SqlParameter("@HashID", System.Data.SqlDbType.Char, 32));
			this.sqlRegisterMessageHash.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Type", System.Data.SqlDbType.Int));
			this.sqlRegisterMessageHash.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int));
			this.sqlRegisterMessageHash.Parameters.Add(new System.Data.SqlClient.SqlParameter("@TokenLevel", System.Data.SqlDbType.SmallInt));
			this.sqlRegisterMessageHash.Parameters.Add(new System.Data.SqlClient.SqlParameter("@TokenizerData", System.Data.SqlDbType.Int));
			this.sqlRegisterMessageHash.UpdatedRowSource = System.Data.UpdateRowSource.OutputParameters;
			// 
			// sqlUnRegisterMessageHash
			// 
			this.sqlUnRegisterMessageHash.CommandText = "delete MessageControl where HashID=@HashID and userID=@userID;";
			this.sqlUnRegisterMessageHash.Connection = this.sqlConnection;
			this.sqlUnRegisterMessageHash.Parameters.Add(new System.Data.SqlClient.SqlParameter("@HashID", System.Data.SqlDbType.Variant, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Original, null));
			this.sqlUnRegisterMessageHash.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Original, null));
			this.sqlUnRegisterMessageHash.UpdatedRowSource = System.Data.UpdateRowSource.OutputParameters;
			// 
			// sqlLookUpInfo
			// 
			this.sqlLookUpInfo.CommandText = "SELECT value FROM Info WHERE ([key] = @key) AND (userID = @userID)";
			this.sqlLookUpInfo.Connection = this.sqlConnection;
			this.sqlLookUpInfo.Parameters.Add(new System.Data.SqlClient.SqlParameter("@key", System.Data.SqlDbType.VarChar, 54, "key"));
			this.sqlLookUpInfo.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int, 4, "userID"));
			// 
			// sqlProperties
			// 
			this.sqlProperties.CommandText = "select value from Info where [key]=@key and [value]=@value";
			this.sqlProperties.Connection = this.sqlConnection;
			this.sqlProperties.Parameters.Add(new System.Data.SqlClient.SqlParameter("@key", System.Data.SqlDbType.VarChar, 54, "key"));
			this.sqlProperties.Parameters.Add(new System.Data.SqlClient.SqlParameter("@value", System.Data.SqlDbType.VarChar, 255));
			this.sqlProperties.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int));
			this.Enabled = false;
			this.Size = new System.Drawing.Size(292, 266);
			this.Text = "SQLManager";

		}
		#endregion

		/// <summary>
		/// Opens a server connection from a copy of the given settings, then switches to
		/// renraViaDB if it exists; returns NotExists otherwise, leaving the connection open on
		/// the server's default database.
		/// </summary>
		public JCConnectionState OpenDB( ConnectionInfo DBInfos)
		{ 
			ConnectionInfo ainfo=DBInfos.Clone() ; 
			string  userID=null; 
			string  password=null; 
			string  server=null; 
			bool integratedsecurity=true; 

			userID = ainfo["uid"]; 
			try{ 
				// A password that fails to decrypt becomes an empty string instead of stopping the
				// connection attempt.
				if (ainfo["pwd"]!=null )
					 password = TheCypher.SimpleDecrypt(ainfo["pwd"]) ;  
			}catch
			{
				password=""; 
			}
			server =ainfo.Instance;

			// Integrated security is the default. When the WinNTAuthentication entry is present it
			// must parse as a bool, and this call is outside any try.
			if (ainfo["WinNTAuthentication"]!=null)
				integratedsecurity=bool.Parse(ainfo["WinNTAuthentication"]) ; 

			BuisyForm.DisplayBuisy("Connecting to "+server); 

			// ConnectionString cannot be changed while the connection is open, so an open
			// connection is closed first.
			if (this.sqlConnection.State == ConnectionState.Open)
			{
				this.sqlConnection.Close();
			}
			try
			{
				this.Cursor = Cursors.WaitCursor;
			
				// SQL authentication is used only when integrated security is off and a uid is
				// present. Neither string names a catalog, so the login's default database is used
				// until the switch below.
				if (integratedsecurity || userID==null)
				{
					this.sqlConnection.ConnectionString = "workstation id=" + Environment.MachineName + ";packet size=8192;" + 
						"integrated security=SSPI;data source=" +server + ";persist security info=False" ; 
				}
				else
				{
					this.sqlConnection.ConnectionString = "workstation id=" + Environment.MachineName + ";packet size=8192;" + 
						"Password=" + password + ";User ID=" + userID + ";data source=" + server + ";persist security info=False" ; 
				}
				
				sqlConnection.Open(); 
			}
			catch (Exception e)
			{ 
				BuisyForm.CloseDisplay();  
				Logger.log("SQLManager.OpenDB Error:\n" + server + "\n",e);
				// The failure is logged with the server name and rethrown, so the database check
				// below is skipped.
				throw e; 
			}
			finally
			{ 
				BuisyForm.CloseDisplay();  
				this.Cursor = Cursors.Default;
			}



			// check for the db 
			SqlCommand comm = new SqlCommand("select count(*) from master.dbo.sysdatabases where name='renraViaDB';",sqlConnection) ;
			// Counts the databases named renraViaDB: 1 when it exists, 0 when it does not.
			int isDBExist =(int) comm.ExecuteScalar() ; 

			if(isDBExist>0)
			{
				// Commands that name their tables without a database, such as the MessageControl
				// and Info queries, depend on this switch.
				this.sqlConnection.ChangeDatabase("renraViaDB");
				return JCConnectionState.OK;
			}
			else
			{
				return  JCConnectionState.NotExists;
			}
			 
		}

		/// <summary>
		/// Restores renraViaDB from a backup file, overwriting any existing database and moving
		/// its data file to moveTo and its log file to moveTo + ".log".
		/// </summary>
		public  void restore(string filePath, string moveTo) 
		{
			try
			{
				lock(this.sqlConnection)
				{
					// The connection must leave renraViaDB before that database can be replaced.
					sqlConnection.ChangeDatabase("master");

					// REPLACE overwrites an existing renraViaDB. The backup must contain logical
					// files named renraViaDB and renraViaDB_log for the MOVE clauses to apply.
					SqlCommand dropdb = new SqlCommand("RESTORE DATABASE [renraViaDB] from DISK = @filePath" 
						+ " WITH REPLACE,MOVE 'renraViaDB' to @moveTo,MOVE 'renraViaDB_log' to @moveToLog;",sqlConnection);
					dropdb.Parameters.AddWithValue("@filePath", (object)filePath ?? DBNull.Value);
					dropdb.Parameters.AddWithValue("@moveTo", (object)moveTo ?? DBNull.Value);
					// The log file goes next to the data file, for example moveTo "D:\data\db.mdf"
					// gives "D:\data\db.mdf.log".
					dropdb.Parameters.AddWithValue("@moveToLog", moveTo + ".log");
					dropdb.ExecuteNonQuery();
					sqlConnection.ChangeDatabase("renraViaDB");


				}
			}
			catch(SqlException exe)
			{
				// IF error 3101, cannot restore db cause it's in use
				Logger.log("SQL restore",exe); 
				// SQL Server error 3101 means exclusive access could not be obtained. Both
				// branches show a message box and then rethrow.
				if(exe.Number == 3101)
				{
					MessageBox.Show(
						"Exclusive access could not be obtained because the RenraVia database is in use.\nPlease close all connections to the SQL RenraVia database or restart the SQL Server service.",
						"Error creating RenraVia database !"); 
					throw exe;
				}
				else 
				{
					string err=exe.Message; 
					MessageBox.Show(err,"Error on Initial Database restores!"); 
					throw exe; 
				}
			}
			catch(Exception ex)
			{
				Logger.log("SQL restore",ex); 
				string err=ex.Message; 
				MessageBox.Show(err,"Error on Initial Database restores!"); 
				throw ex;
			}
		}

		#region createNewDB
		/// <summary>
		/// Returns false instead of throwing on any failure, after showing the error in a message
		/// box; a null or missing path takes the same route.
		/// </summary>
		public  bool createNewRenraViaDatabase(string restorePathFile)
		{	
			DBCreator creator = null;
			try
			{
				if(restorePathFile==null)
				{
					throw new SQLManagerException("MSSQL create file is NULL!");
				}
				if(!File.Exists(restorePathFile))
				{
					throw new SQLManagerException("MSSQL File ["+restorePathFile+"] is missing!");
				}
				SQLScriptManager sqlScriptManager = new SQLScriptManager(this.sqlConnection);
				sqlScriptManager.Load(restorePathFile, SQLDatabase.REQUIRED_DATABASE_SCRIPT_VERSION);
				// The progress window is shown and repainted before executeCommands blocks, so it
				// is visible while the script runs.
				creator =new DBCreator(sqlScriptManager) ; 
				creator.Show();
				creator.Refresh() ;
				string result=	sqlScriptManager.executeCommands() ; 
				Logger.log("SQL createNewRenraViaDatabase result:" + result);
				
				creator.Close();
				return true ; 
			}
			catch(Exception ex)
			{
				// creator is still null when the failure came before it was built.
				if (creator != null) creator.Close();
				MessageBox.Show(ex.Message,"SQLManager - Create new RenraVia Database");
				return false; 
			}
			
		}
		#endregion
	 
		 
		public void DeleteUserData(int userID)
		{
			lock(this.sqlConnection)
			{
				this.sqlDeleteUserData.Parameters["@userID"].Value=userID;
				this.sqlDeleteUserData.ExecuteNonQuery() ; 
			}
		}

		public void CloseDB()
		{
			this.sqlConnection.Close () ; 
		}
 
		public int GetNewUser(string userName)
		{
			int result=-1;
			lock(this.sqlConnection)
			{
				this.sqlNewUser.Parameters["@username"].Value=userName; 
				this.sqlNewUser.ExecuteNonQuery() ;  
				result=(int)this.sqlNewUser.Parameters["@ret"].Value;
			}
			return result;
		}

		/// <summary>
		/// Returns null both when no row matches the key and user and when the query throws; a
		/// failure is only logged.
		/// </summary>
		public string GetProperty(string key,int userID)
		{		
			// return null if record not exits in table
			string result=null ; 
			 
			try
			{
				lock(this.sqlConnection)
				{
					sqlLookUpInfo.Parameters ["@key"].Value=key; 
					sqlLookUpInfo.Parameters ["@userID"].Value=userID;
					result= (string) sqlLookUpInfo.ExecuteScalar () ; 
				}
			}
			catch(Exception ex )
			{
				Logger.log("Error SQL_LookUpInfo key=" + key,ex) ; 
			}
			 
			return result ; 
		}

		 
		/// <summary>
		/// Inserts when no value is found for the key and user, and updates otherwise. Neither
		/// statement returns a row, so ExecuteScalar gives null and the method returns null.
		/// </summary>
		public string SetProperty(string key, string avalue,int userID )
		{
			string result=null ;
			// GetProperty takes the lock itself, so it runs before this method locks.
			string oldvalue=GetProperty(key,userID);
			// The shared command's text and values are set under the same lock that runs it.
			lock(this.sqlConnection)
			try
			{
				
				if (oldvalue==null)
				{
					sqlProperties.CommandText="	INSERT INTO [renraViaDB].[dbo].[Info] ([key],[value],[userID])  VALUES (@key,@value,@userID)"  ; 
				}
				else
				{  
					sqlProperties.CommandText="UPDATE [renraViaDB].[dbo].[Info] SET [value]=@value where [key]=@key and [userID]=@userID"  ;
				}
				sqlProperties.Prepare() ; 
				sqlProperties.Parameters["@key"].Value=key; 
				sqlProperties.Parameters["@value"].Value=avalue;
				sqlProperties.Parameters["@userID"].Value=userID ; 
				// Monitor locks are re-entrant, so taking the lock again on the same thread does
				// not block.
				lock(this.sqlConnection)
				{
					result =(string) sqlProperties.ExecuteScalar() ; 
				}
			}
			catch(Exception ex)
			{
				Logger.log("Error SQL_LookUpInfo key=" + key,ex) ; 
			} 

			return result ; 
		}


		/// <summary>
		/// Returns the stored Type value cast to mood, or mood.Unknown when this user has no row
		/// for the hash.
		/// </summary>
		public mood IsMessageRegistred(int userID,string hash)
		{
		
			Object result=null; 
			lock(this.sqlConnection)
			{
				this.sqlIsMessageRegistred.Parameters["@HashID"].Value=hash;
				this.sqlIsMessageRegistred.Parameters["@userID"].Value=userID ; 
			    result= this.sqlIsMessageRegistred.ExecuteScalar() ; 
			}
            if (result == null) return mood.Unknown; 
            int amood = (int)result;
			return (mood)amood ;  
		}

		
		public void RegisterMessageHash(int userID,string hash,int type,TokenizerType tokenizertype)
		{
			lock(this.sqlConnection)
			{
				this.sqlRegisterMessageHash.Parameters["@HashID"].Value=hash;
				this.sqlRegisterMessageHash.Parameters["@userID"].Value=userID ; 
				this.sqlRegisterMessageHash.Parameters["@Type"].Value=type ; 
				// The level is passed as an int into a SmallInt parameter.
				this.sqlRegisterMessageHash.Parameters["@TokenLevel"].Value=(int)tokenizertype.Level ;
				this.sqlRegisterMessageHash.Parameters["@TokenizerData"].Value=tokenizertype.AnalyzerSettingData; 
				this.sqlRegisterMessageHash.ExecuteNonQuery() ; 
			}
		}
				
		/// <summary>
		/// Removes the hash row for this user; when no row matches, the delete simply affects
		/// nothing.
		/// </summary>
		public void UnRegisterMessageHash(int userID,string hash)
		{
			lock(this.sqlConnection)
			{
				this.sqlUnRegisterMessageHash.Parameters["@HashID"].Value=hash;
				this.sqlUnRegisterMessageHash.Parameters["@userID"].Value=userID ;  
				this.sqlUnRegisterMessageHash.ExecuteNonQuery() ; 
			}
		}
		

		/// <summary>
		/// On failure this logs the full token text and reopens a broken or closed connection, then
		/// rethrows, so the next call finds the connection usable.
		/// </summary>
		public void XMLLearn (int userID, string tokens, int aValue, string mood)
		{ 
			 
			try
			{
				lock(this.sqlConnection)
				{
					this.sqlXMLLearn.Parameters["@data"].Value = tokens;
					this.sqlXMLLearn.Parameters["@userID"].Value = userID ;
					this.sqlXMLLearn.Parameters["@value"].Value = aValue;
					this.sqlXMLLearn.Parameters["@mood"].Value = mood ;
					this.sqlXMLLearn.ExecuteNonQuery() ; 
				}
			}
			catch(Exception ex)
			{ 
				Logger.log("XMLLearn  userID" + userID,ex) ; 
				Logger.log("len="+tokens.Length+"  "+tokens); 
				if (sqlConnection.State == ConnectionState.Broken)
				{
					Logger.log("SQL BROKEN : REOPEN"); 
					// A broken connection must be closed before Open can be called again.
					sqlConnection .Close () ;
					sqlConnection.Open () ;  
				}
				else
				if (sqlConnection.State == ConnectionState.Closed)
				{
					Logger.log("SQL CLOSE : OPEN"); 
					sqlConnection.Open () ;  
				}
				throw ex ; 
			} 
		}


		/// <summary>
		/// Holds the reader last returned by XMLQuery. The connection string does not enable
		/// multiple active result sets, so other commands on this connection fail while the reader
		/// is open.
		/// </summary>
		private SqlDataReader _reader; 
		/// <summary>
		/// Takes no lock and returns the reader still open; the caller must close it before other
		/// commands on this connection can run.
		/// </summary>
		public SqlDataReader XMLQuery (int userID, string tokenXML)
		{
		 

			try
			{
				this.sqlXMLQuery.Parameters["@data"].Value = tokenXML;
				this.sqlXMLQuery.Parameters["@userID"].Value = userID ;
				_reader= this.sqlXMLQuery.ExecuteReader() ;  
				
			}
			catch(Exception ex)
			{  
				Logger.log("SQLManager XMLQuery  userID" + userID,ex) ; 
				Logger.log("len="+tokenXML.Length+"  "+tokenXML); 
				// Closes the reader left open on the connection before trying to reopen it.
				if (_reader!=null && (!_reader.IsClosed) )_reader.Close()  ; 
				if (sqlConnection.State == ConnectionState.Broken)
				{
					Logger.log("SQL BROKEN : REOPEN"); 
					sqlConnection .Close () ;
					sqlConnection.Open () ;  
				}
				else
				if (sqlConnection.State == ConnectionState.Closed)
				{
					Logger.log("SQL CLOSE : OPEN"); 
					sqlConnection.Open () ;  
				} 
				throw ex ; 
			} 
			return _reader ; 
		}



		public int AllTokens(int userID)
		{
		
			int result ;

			lock(this.sqlConnection)
			{  
				if(_reader==null || _reader.IsClosed  ) 
				{
					try
					{
						this.sqlGetTonkensCount.Parameters["@userID"].Value = userID ;
						this.sqlGetTonkensCount.ExecuteNonQuery() ;  
						result = (int)this.sqlGetTonkensCount.Parameters["@res"].Value ;
					}
					catch(Exception ex)
					{
						Logger.log("SQLManager.AllTokens",ex) ; 
						result= -1 ; 
					}
				}
				else
				{
					 
					result= -2 ;
				}
			}
			return result ; 
		}


		public void UpdateCounter(int userID, int aValue, string type)
		{
			SqlTransaction tran = null ; 
			try
			{
				lock(this.sqlConnection)
				{
					tran = sqlConnection.BeginTransaction() ; 
					// SqlClient refuses to run a command on a connection with a pending
					// transaction unless the command is enlisted in it.
					sqlUpdateCounter.Transaction = tran ; 
					sqlUpdateCounter.Parameters["@userID"].Value = userID ; 
					sqlUpdateCounter.Parameters["@value"].Value = aValue ; 
					sqlUpdateCounter.Parameters["@type"].Value = type;
					sqlUpdateCounter.ExecuteNonQuery(); 
					tran.Commit() ; 
				}
			}
			catch (Exception ex)
			{
				// tran is null when BeginTransaction itself failed, so there is nothing to roll
				// back.
				if (tran != null) tran.Rollback() ; 
				MessageBox.Show("UpdateCounter error :curr" + ex.Message +" val=" + aValue + " type=" + type);
				throw ex;
			} 
		}


		/// <summary>
		/// Reads the counter row for the user; column 1 is the good count and column 2 the bad one.
		/// Throws if no row comes back.
		/// </summary>
		public  SQLCounter InitCounters(int userID)
		{
			SQLCounter result=null; 
			SqlDataReader reader=null ; 
			lock(this.sqlConnection)
			{
				try
				{
					sqlGetCounters.Parameters["@userID"].Value = userID ; 
					reader=sqlGetCounters.ExecuteReader(); 
					if(reader.Read())
					{
						int good=reader.GetInt32(1) ; 
						int bad = reader.GetInt32(2) ; 
						result=new SQLCounter(this,userID,"G","B",good,bad);
						Logger.log("SQL init counters : good:" + good + " bad="+bad); 
					}
					// The reader is closed before the missing-row check so that the throw does not
					// leave it open; the finally block covers failures earlier in the try.
					reader.Close() ; 
					if (result==null)
						throw new SQLManagerException("Message Counter missing!") ; 
				}
				catch(Exception ex)
				{
					Logger.log("InitCounters ",ex) ; 
					throw ex;
				}
				finally
				{
					if (reader!=null && (!reader.IsClosed) )reader.Close()  ; 
				}
				return result; 
			}
		}
	
 
		/// <summary>
		/// Thrown for a missing script path or file and for a missing counter row.
		/// createNewRenraViaDatabase catches its own.
		/// </summary>
		public class SQLManagerException: Exception
		{
			public SQLManagerException(string text) : base(text)
			{ 
			} 
		}

		

		/// <summary>
		/// For example, opening a closed connection logs "Connection changed :currOpen origClosed".
		/// </summary>
		private void sqlConnection_StateChange(object sender, System.Data.StateChangeEventArgs e)
		{ 
			Logger.log("Connection changed :curr" + e.CurrentState.ToString() + " " + "orig" + e.OriginalState.ToString());
		} 

	}
}
