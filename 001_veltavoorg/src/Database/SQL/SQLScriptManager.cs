/*
 * Loads a script file and runs its commands on one connection. The file holds an Int32 script
 * version followed by the commands as ScriptCommand.writeInto writes them, up to its end.
 * executeCommands runs them in file order, raising OnCommandSubmitted after each with the
 * affected row count as answer, or with a null answer before the failure is thrown on.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.IO;

namespace _veltavo.org.Database.SQL
{
	public class SQLScriptManager
	{
		public event DLG_CommandSubmitted OnCommandSubmitted;

		private SqlConnection _connection;
		private ArrayList _commands = new ArrayList();

		public SQLScriptManager(SqlConnection connection)
		{
			_connection = connection;
		}

		public int Count
		{
			get { return _commands.Count; }
		}

		/// <summary>
		/// Reads all commands of the file; a file of another version than the required one is
		/// refused with an exception.
		/// </summary>
		public void Load(string file, int version)
		{
			_commands.Clear();
			using(BinaryReader br = new BinaryReader(File.OpenRead(file)))
			{
				int fileVersion = br.ReadInt32();
				if(fileVersion != version)
				{
					throw new InvalidDataException("Script file " + file + " has version " + fileVersion + ", required is " + version);
				}
				while(br.BaseStream.Position < br.BaseStream.Length)
				{
					ScriptCommand command = ScriptCommand.create(br);
					if(command == null)
					{
						throw new InvalidDataException("Script file " + file + " is damaged at command " + (_commands.Count + 1));
					}
					_commands.Add(command);
				}
			}
		}

		public string executeCommands()
		{
			foreach(ScriptCommand command in _commands)
			{
				string answer = null;
				try
				{
					using(SqlCommand sql = new SqlCommand(command.GetSQL(), _connection))
					{
						answer = sql.ExecuteNonQuery().ToString();
					}
				}
				finally
				{
					if(OnCommandSubmitted != null)
					{
						OnCommandSubmitted(command, answer);
					}
				}
			}
			return _commands.Count + " commands executed";
		}
	}
}
