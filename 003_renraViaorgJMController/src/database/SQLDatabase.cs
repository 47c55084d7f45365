using System;
using renraVia.org.JMController.analysing;
using renraVia.org.JMController.classifying;

namespace renraVia.org.JMController.database
{
	/// <summary>
	/// Placeholder so the "MICROSOFT SQL SERVER" type compiles; the SQL Server database is its own issue.
	/// </summary>
	public class SQLDatabase : JCDatabase
	{
		public static string MSSQL_create_file = "MSSQL_create_file";
		public static int REQUIRED_DATABASE_SCRIPT_VERSION = 1;

		public SQLDatabase(string createScriptPath) { }

		public override bool IsDatabaseValid => throw new NotImplementedException();
		public override Version DATABASE_VERSION => throw new NotImplementedException();
		public override string OPEN_DATABASE_VERSION => throw new NotImplementedException();
		protected internal override void close() { }
		protected internal override ConnectionInfo showChangeDialog(ConnectionInfo config) => throw new NotImplementedException();
		protected internal override JCConnectionState openDBImpl(ConnectionInfo config) => throw new NotImplementedException();
		public override void Commit() => throw new NotImplementedException();
		protected override bool createNewDatabaseImp() => throw new NotImplementedException();
		public override bool deleteTrainingData() => throw new NotImplementedException();
		public override void backupDatabase() => throw new NotImplementedException();
		public override void restoreDatabase() => throw new NotImplementedException();
		public override int SingleTokens => throw new NotImplementedException();
		public override int DoubleTokens => throw new NotImplementedException();
		public override string DatabaseDispalName => "SQL Server";
		public override string DatabaseInstance => throw new NotImplementedException();
		public override int TokenCount => throw new NotImplementedException();
		public override string GetPropery(string key) => throw new NotImplementedException();
		public override void SetProperty(string key, string avalue) => throw new NotImplementedException();
		public override string GetSystemPropery(string key) => throw new NotImplementedException();
		public override void SetSystemProperty(string key, string avalue) => throw new NotImplementedException();
		public override mood IsMessageKnown(_veltavo.org.messaging.Message message) => throw new NotImplementedException();
		public override void RegisterMessageHash(string messageHash, mood type, TokenizerType tokenizerType) => throw new NotImplementedException();
		public override void UnRegisterMessageHash(string messageHash) => throw new NotImplementedException();
		public override ClassifyerMatrix query(ClassifyerMatrix theTokens, bool calculateAll) => throw new NotImplementedException();
		public override void learnBatch(ClassifyerMatrix theTokens, int numAppearence) => throw new NotImplementedException();
		public override void forgetBatch(ClassifyerMatrix theTokens, int numAppearence) => throw new NotImplementedException();
	}
}
