/*
 * Wraps one SQL statement. The constructor normalizes the text, finds the first listed keyword it
 * contains, and takes the word after that keyword, upper-cased, as Object. GetSQL returns the text
 * unchanged except for CREATE DATABASE, where it drops the file clause and adds a binary
 * collation. writeInto and create round-trip the normalized text as a length-prefixed binary
 * string, and Equals and GetHashCode compare that same text.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using _veltavo.org.util;

namespace _veltavo.org.Database.SQL
{
	public class ScriptCommand
	{
		public ScriptCommand(string script)
		{
			parseSQL(script);
		}
		public void parseSQL(string script)
		{
			_script = script.Trim().Replace("\n\n","\n").Replace("\n\n\n","\n");
			string text = _script.ToUpper();
			// determineType returns the index of the space after the keyword, so start lands on
			// the next word's first letter: "CREATE TABLE T" gives 6, start is 7, the next space
			// is at 12, and Object is "TABLE". With no keyword, -1 becomes 0 and Object stays
			// null.
			int start = determineType(text) + 1;

			try{
				if(start>0)
				{
					int end = text.IndexOf(" ",start, text.Length-start);
					if(end>0)
					{
						_commandObject = text.Substring(start,end-start);
					}else
					{
						_commandObject = text.Substring(start,text.Length-start);
					}
				}
			}catch(Exception e)
			{
				Logger.log("ScriptCommand create",e);
			}
		}
		/// <summary>
		/// Keywords are tried in a fixed order and the first one found anywhere in the text wins,
		/// not the earliest one, so a CREATE VIEW that contains SELECT is typed CREATE.
		/// </summary>
		private int determineType(string sql)
		{
			int start = -1;

			start = sql.IndexOf("CREATE ");
			_commandType = "CREATE";
			if(start>=0)
				return start+6;

			start = sql.IndexOf("DROP ");
			_commandType = "DROP";
			if(start>=0)
				return start+4;

			start = sql.IndexOf("ALTER ");
			_commandType = "ALTER";
			if(start>=0)
				return start+5;

			start = sql.IndexOf("SELECT ");
			_commandType = "SELECT";
			if(start>=0)
				return start+6;

			start = sql.IndexOf("USE ");
			_commandType = "USE";
			if(start>=0)
				return start+3;

			start = sql.IndexOf("EXEC ");
			_commandType = "EXEC";
			if(start>=0)
				return start+4;

			start = sql.IndexOf("SET ");
			_commandType = "SET";
			if(start>=0)
				return start+3;

			_commandType = "Unknown";
			return -1;
		}
		public string Type
		{
			get
			{return _commandType;}
		}
		public string Object
		{
			get
			{return _commandObject;}
		}
		public string Name
		{
			get
			{
				return _commandName;
			}
		}
		/** Returns original SQL String **/
		public string GetSQL()
		{
			if(Type.Equals("CREATE") && Object.Equals("DATABASE"))
			{
				// The file clause starts at the word ON; the blanks before it are dropped.
				int pos = Regex.Match(_script, @"\sON\b").Index;
				// Regex.Match gives index 0 when nothing matches, so a statement without the
				// clause comes back unchanged. The match is case-sensitive, so a lowercase on is
				// not cut.
				if(pos>0)
				{
					string sql = _script.Substring(0,pos).TrimEnd();
					return sql+" COLLATE Latin1_General_BIN";
				}else
				{
					return _script;
				}
			}else{
				return _script;
			}
		}
		public override string ToString()
		{
			return Type + " " + Object+" " +Name;
		}
		
		private string _script;
		private string _commandType;
		private string _commandObject;
		private string _commandName;
		
		public void writeInto(BinaryWriter bw)
		{
			bw.Write(_script);
		}
		public override bool Equals(object obj)
		{
			if(! (obj is ScriptCommand))
				return false;
			return _script.Equals(((ScriptCommand)obj)._script);
		}
		public override int GetHashCode()
		{
			return _script.GetHashCode();
		}
		public static ScriptCommand create(BinaryReader br)
		{
			ScriptCommand ret =null;
			string script=null;
			try
			{
				script = br.ReadString(); 
				ret = new ScriptCommand(script);
			}catch(Exception e)
			{
				Logger.log("ScriptCommand create",e);
			}
			return ret;
		}
	}
}
