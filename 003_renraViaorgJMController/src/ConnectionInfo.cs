/*
 * Keeps database connection settings as key/value pairs in a ConfigStringDictionary, with Type and
 * Instance read and written under the "DBType" and "Instance" keys, plus an opening State kept
 * outside those pairs. The config string carries only the pairs, so rebuilding from it resets
 * State to NULL.
 */
using System;
using _veltavo.org.util;
namespace renraVia.org.JMController
{
	public class ConnectionInfo
	{
		private ConfigStringDictionary _DBconfig;
		private OpeningState _state = OpeningState.NULL;
		
		public ConnectionInfo(string DBType, string DBString)
		{
			Config = new ConfigStringDictionary();
			
			Type = DBType;
			Instance = DBString;
			_state = OpeningState.NULL;
		}
		
		/// <summary>
		/// Copies by round-tripping the config string, which gives the copy its own dictionary, and
		/// then sets State by hand.
		/// </summary>
		public ConnectionInfo Clone()
		{
			ConnectionInfo copy = new ConnectionInfo((_DBconfig).ToString());
			copy.State = this.State;
			return copy;
		}
		
		public ConnectionInfo(string ConfigString)
		{
			Config = new ConfigStringDictionary(ConfigString);
			_state = OpeningState.NULL;
		}
		
		public string Type
		{
			get
			{
				return this[ "DBType"];
			}
			set
			{
				// Null leaves the stored type unchanged; other values are uppercased.
				if(value!=null)
					this["DBType"] = value.ToUpper();
			}
		}
		
		public string Instance
		{
			get
			{
				return this[ "Instance" ];
			}
			set
			{
				 
					this[ "Instance" ]= value;
			}
		}
		
		public string this[ string key ]
		{
			get{
				return _DBconfig[ key ];
			}
			set{
					 
				_DBconfig[ key ]= value;
			}			
		}

		public ConfigStringDictionary Config
		{
			get
			{
				return _DBconfig;
			}
			set
			{
				_DBconfig = value;
			}
		}

		public OpeningState State
		{
			get
			{
				return _state;
			}
			set
			{
				_state = value;
			}
		}
		
		public string ConfigString
		{
			get{
				return (_DBconfig).ToString();
			}
		}

		public override string ToString()
		{
			return "Config="+ConfigString+" State:"+State;
		}
	}
}
