using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using renraVia.org.JMController.analysing;
using renraVia.org.JMController.classifying;

namespace renraVia.org.JMController.database
{
	/// <summary>
	/// The token database on a Microsoft SQL Server (database renraViaDB, created by the renravia.jcs script), kept
	/// through SQLManager for the user of this session. The Instance of the ConnectionInfo names the server.
	/// </summary>
	public class SQLDatabase : JCDatabase
	{
		/// <summary>The Properties key of JCConnection holding the path of the create script.</summary>
		public static string MSSQL_create_file = "MSSQL_create_file";
		/// <summary>The version the create script file must start with.</summary>
		public static int REQUIRED_DATABASE_SCRIPT_VERSION = 1;

		private static String KEY_DBVERSION = "***VERSION***";
		/// <summary>The userID of the system properties.</summary>
		private const int SYSTEM = 0;

		private SQLManager _sql = new SQLManager();
		private string _createScriptPath;
		private int _userID = -1;

		public SQLDatabase(string createScriptPath)
		{
			_createScriptPath = createScriptPath;
			this.saveFileDialog1.DefaultExt = "*.bak";
			this.saveFileDialog1.Filter = "\"RenraVia SQL Server backup\"|*.bak";
			this.openFileDialog1.DefaultExt = "*.bak";
			this.openFileDialog1.Filter = "\"RenraVia SQL Server backup\"|*.bak";
		}

		public override Version DATABASE_VERSION
		{
			get { return new Version(6, 0, 2, 0); }
		}

		// returns null if unknown
		public override string OPEN_DATABASE_VERSION
		{
			get { return _sql.GetProperty(KEY_DBVERSION, SYSTEM); }
		}

		public override bool IsDatabaseValid
		{
			get
			{
				string version = OPEN_DATABASE_VERSION;
				return version != null && new Version(version) >= DATABASE_VERSION;
			}
		}

		public override string DatabaseDispalName
		{
			get { return "SQL Server"; }
		}

		public override string DatabaseInstance
		{
			get { return this._DBConfig.Instance; }
		}

		/// <summary>
		/// Opens the server; NotExists or Outdated leave it to JCConnection to create the database. Otherwise the user
		/// (the registered one, or the Windows user) gets its ID and its message counts.
		/// </summary>
		protected internal override JCConnectionState openDBImpl(ConnectionInfo config)
		{
			JCConnectionState state = _sql.OpenDB(config);
			if (state != JCConnectionState.OK)
				return state;
			if (!IsDatabaseValid)
				return JCConnectionState.Outdated;
			_userID = _sql.GetNewUser(_user != null ? _user : Environment.UserDomainName + "\\" + Environment.UserName);
			_messageCount = _sql.InitCounters(_userID);
			return JCConnectionState.OK;
		}

		/// <summary>
		/// An open database switches to the counts of the new user.
		/// </summary>
		public override void registerUser(String userName, Object data)
		{
			base.registerUser(userName, data);
			if (this._DBConfig != null)
				this.openDB(this._DBConfig);
		}

		protected internal override void close()
		{
			_sql.CloseDB();
		}

		/// <summary>
		/// Every command commits on the server.
		/// </summary>
		public override void Commit()
		{
		}

		/// <summary>
		/// Runs the create script (which drops an existing renraViaDB), stamps the version and opens the new database.
		/// </summary>
		protected override bool createNewDatabaseImp()
		{
			if (_sql.sqlConnection.State != ConnectionState.Open)
				_sql.OpenDB(this._DBConfig);
			if (!_sql.createNewRenraViaDatabase(_createScriptPath))
				return false;
			_sql.SetProperty(KEY_DBVERSION, DATABASE_VERSION.ToString(), SYSTEM);
			JCConnectionState res = this.openDB(this._DBConfig);
			this.InitNewDatabaseData();
			return res == JCConnectionState.OK;
		}

		public override bool deleteTrainingData()
		{
			_sql.DeleteUserData(_userID);
			_messageCount = _sql.InitCounters(_userID);
			return true;
		}

		/// <summary>
		/// The backup file is written by the server, so the path is one on the server's machine.
		/// </summary>
		public override void backupDatabase()
		{
			this.saveFileDialog1.Title = "Backup RenraVia SQL Server database";
			this.saveFileDialog1.FileName = "renraViaDB" + DateTime.Now.ToFileTime() + ".bak";
			if (DialogResult.OK != this.saveFileDialog1.ShowDialog())
				return;
			try
			{
				lock (_sql.sqlConnection)
				{
					SqlCommand backup = new SqlCommand("BACKUP DATABASE [renraViaDB] TO DISK = @filePath WITH INIT", _sql.sqlConnection);
					backup.Parameters.AddWithValue("@filePath", this.saveFileDialog1.FileName);
					backup.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				_veltavo.org.util.Logger.log("SQL backup", ex);
				MessageBox.Show(ex.Message, "Backup RenraVia database");
			}
		}

		/// <summary>
		/// Restores a backup over renraViaDB, keeping its data file where it is, and reopens it.
		/// </summary>
		public override void restoreDatabase()
		{
			this.openFileDialog1.Title = "Restore RenraVia SQL Server database";
			this.openFileDialog1.CheckFileExists = false;
			if (DialogResult.OK != this.openFileDialog1.ShowDialog())
				return;
			try
			{
				string dataFile;
				lock (_sql.sqlConnection)
				{
					dataFile = ((string)new SqlCommand("SELECT filename FROM dbo.sysfiles WHERE fileid = 1", _sql.sqlConnection).ExecuteScalar()).Trim();
				}
				_sql.restore(this.openFileDialog1.FileName, dataFile);
			}
			catch (Exception ex)
			{
				_veltavo.org.util.Logger.log("SQL restore", ex);
			}
			this.openDB(this._DBConfig);
		}

		public override int TokenCount
		{
			get { return _sql.AllTokens(_userID); }
		}

		/// <summary>
		/// Reports the same total as TokenCount.
		/// </summary>
		public override int SingleTokens
		{
			get { return this.TokenCount; }
		}

		public override int DoubleTokens
		{
			get { return this.TokenCount; }
		}

		public override string GetPropery(string key)
		{
			return _sql.GetProperty(key, _userID);
		}

		public override void SetProperty(string key, string avalue)
		{
			_sql.SetProperty(key, avalue, _userID);
		}

		public override string GetSystemPropery(string key)
		{
			return _sql.GetProperty(key, SYSTEM);
		}

		public override void SetSystemProperty(string key, string avalue)
		{
			_sql.SetProperty(key, avalue, SYSTEM);
		}

		public override mood IsMessageKnown(_veltavo.org.messaging.Message message)
		{
			return _sql.IsMessageRegistred(_userID, message.GetStrongHashCode());
		}

		public override void RegisterMessageHash(string messageHash, mood type, TokenizerType tokenizerType)
		{
			_sql.RegisterMessageHash(_userID, messageHash, (int)type, tokenizerType);
		}

		public override void UnRegisterMessageHash(string messageHash)
		{
			_sql.UnRegisterMessageHash(_userID, messageHash);
		}

		/// <summary>
		/// The token batch XMLQuery and XMLLearn read: &lt;t&gt; holding &lt;c i="index" c="category" h="hash"
		/// n="count"/&gt; for each token of the matrix (only those not yet calculated unless all), where index is its
		/// place in picked, to which it is added.
		/// </summary>
		public static string TokenXML(ClassifyerMatrix theTokens, bool all, IList picked)
		{
			StringWriter text = new StringWriter();
			XmlTextWriter xml = new XmlTextWriter(text);
			xml.WriteStartElement("t");
			IDictionaryEnumerator tokenEnum = theTokens.GetClassifyerCountEnumerator();
			while (tokenEnum.MoveNext())
			{
				classifyer token = (classifyer)tokenEnum.Key;
				if (all || !token.IsCalculated)
				{
					xml.WriteStartElement("c");
					xml.WriteAttributeString("i", XmlConvert.ToString(picked.Add(token)));
					xml.WriteAttributeString("c", token.Category);
					xml.WriteAttributeString("h", XmlConvert.ToString(token.GetHash64()));
					xml.WriteAttributeString("n", XmlConvert.ToString((int)tokenEnum.Value));
					xml.WriteEndElement();
				}
			}
			xml.WriteEndElement();
			xml.Close();
			return text.ToString();
		}

		/// <summary>
		/// Tokens already calculated are skipped unless calculateAll is set; unknown tokens stay as they are.
		/// </summary>
		public override ClassifyerMatrix query(ClassifyerMatrix theTokens, bool calculateAll)
		{
			lock (this)
			{
				ArrayList picked = new ArrayList();
				string data = TokenXML(theTokens, calculateAll, picked);
				if (picked.Count == 0)
					return theTokens;
				lock (_sql.sqlConnection)
				{
					using (SqlDataReader reader = _sql.XMLQuery(_userID, data))
					{
						while (reader.Read())
							calculateClassifyerPropability(new TokenCount(reader.GetInt32(2), reader.GetInt32(1)), (classifyer)picked[reader.GetInt32(0)]);
					}
				}
				return theTokens;
			}
		}

		public override void learnBatch(ClassifyerMatrix theTokens, int numAppearence)
		{
			learn(theTokens, numAppearence);
		}

		public override void forgetBatch(ClassifyerMatrix theTokens, int numAppearence)
		{
			learn(theTokens, -numAppearence);
		}

		/// <summary>
		/// Adds each token's count times value to the good or bad side of the learning mood; requires startLearning
		/// first, and a mood other than Good or Bad changes no count.
		/// </summary>
		private void learn(ClassifyerMatrix theTokens, int value)
		{
			if (this._learningMood == mood.Idle)
				throw new Exception("Not in learning mode");
			string side = this._learningMood == mood.Good ? "G" : this._learningMood == mood.Bad ? "B" : null;
			if (side == null || theTokens.Count == 0)
				return;
			lock (this)
			{
				_sql.XMLLearn(_userID, TokenXML(theTokens, true, new ArrayList()), value, side);
			}
		}

		/// <summary>
		/// Names the server instance and the login: Windows authentication, or a user and password. The password is
		/// stored encrypted as OpenDB reads it; left empty, the stored one stays. Cancel returns the state Abort.
		/// </summary>
		protected internal override ConnectionInfo showChangeDialog(ConnectionInfo config)
		{
			ConnectionInfo disp = config.Clone();
			using (Form dialog = new Form())
			{
				TextBox server = new TextBox(), user = new TextBox(), password = new TextBox();
				RadioButton windows = new RadioButton(), login = new RadioButton();
				Button ok = new Button(), cancel = new Button();
				dialog.Text = "Microsoft SQL Server database";
				dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
				dialog.MaximizeBox = dialog.MinimizeBox = false;
				dialog.StartPosition = FormStartPosition.CenterScreen;
				dialog.ClientSize = new Size(320, 172);
				addRow(dialog, "Server instance", server, 12);
				windows.Text = "Windows authentication";
				windows.SetBounds(12, 40, 290, 20);
				login.Text = "SQL Server login";
				login.SetBounds(12, 62, 290, 20);
				addRow(dialog, "User", user, 88);
				addRow(dialog, "Password", password, 114);
				password.PasswordChar = '*';
				ok.Text = "OK";
				ok.DialogResult = DialogResult.OK;
				ok.SetBounds(150, 142, 75, 23);
				cancel.Text = "Cancel";
				cancel.DialogResult = DialogResult.Cancel;
				cancel.SetBounds(232, 142, 75, 23);
				dialog.Controls.AddRange(new Control[] { windows, login, ok, cancel });
				dialog.AcceptButton = ok;
				dialog.CancelButton = cancel;

				server.Text = disp.Instance;
				user.Text = disp["uid"];
				windows.Checked = disp["WinNTAuthentication"] == null || bool.Parse(disp["WinNTAuthentication"]);
				login.Checked = !windows.Checked;
				user.Enabled = password.Enabled = login.Checked;
				login.CheckedChanged += delegate { user.Enabled = password.Enabled = login.Checked; };

				if (dialog.ShowDialog() != DialogResult.OK)
				{
					disp.State = OpeningState.Abort;
					return disp;
				}
				disp.Instance = server.Text;
				disp["WinNTAuthentication"] = windows.Checked.ToString();
				disp["uid"] = user.Text;
				if (password.Text.Length > 0)
					disp["pwd"] = SQLManager.TheCypher.SimpleEncrypt(password.Text);
			}
			return disp;
		}

		private static void addRow(Form dialog, string text, TextBox box, int top)
		{
			Label label = new Label();
			label.Text = text;
			label.SetBounds(12, top + 3, 100, 20);
			box.SetBounds(116, top, 190, 20);
			dialog.Controls.Add(label);
			dialog.Controls.Add(box);
		}
	}
}
