/*
 * Wraps one writable registry key so named values can be read and written, opening it or creating
 * it under HKEY_CURRENT_USER or HKEY_LOCAL_MACHINE through the static factories. The indexer reads
 * through AsString and writes through setProperty. AsBool and AsVersion convert the stored string.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.IO.IsolatedStorage;
using Microsoft.Win32;

namespace _veltavo.org.WinRegistry
{
	[Serializable()]
	public class UserPropertiesSimple
	{
		protected RegistryKey _key;
		public UserPropertiesSimple( RegistryKey key)
		{
			_key = key;
		}
		public string this[string name] 
		{
			get 
			{
				return AsString(name);
			}
			set 
			{
				setProperty(name,value);
			}
		}
		public static UserPropertiesSimple OpenKeyUser(string key) 
		{
			// OpenSubKey returns null when the subkey is absent, and CreateSubKey then makes it,
			// so a first call on a new path still yields a usable key.
			RegistryKey userKey = Registry.CurrentUser.OpenSubKey( key, true);                     
			if( userKey == null)
				userKey = Registry.CurrentUser.CreateSubKey( key);					      			
			return new UserPropertiesSimple(userKey);
		}
		public static UserPropertiesSimple OpenKeyLocalMachine(string key) 
		{
			RegistryKey machineKey = Registry.LocalMachine.OpenSubKey( key, true);                     
			if( machineKey == null)
				machineKey = Registry.LocalMachine.CreateSubKey( key);					      			
			return new UserPropertiesSimple(machineKey);
		}
		public static UserPropertiesSimple OpenKeyLocalMachineSoftware(string key) 
		{
			// for 64 bit os
			RegistryKey key64 = Registry.LocalMachine.OpenSubKey( "Software\\Wow6432Node\\", false);                     
			// When Wow6432Node exists, "Foo" maps to Software\Wow6432Node\Foo, otherwise to
			// Software\Foo. The probe key is only needed for this test, so it is closed.
			if (key64 == null)
				return OpenKeyLocalMachine( "Software\\" + key);               
			else
			{
				key64.Close();
				return OpenKeyLocalMachine( "Software\\Wow6432Node\\" + key);               
			}
		}
		public void setProperty(string name, object prop)
		{							
			_key.SetValue( name, prop);		  
		}
		public bool AsBool( string name)
		{
			object o = _key.GetValue( name);
			// A missing value reads as false. A present value must be a string that Boolean.Parse
			// accepts, such as "True".
			if (o == null)
				return false;
			return Boolean.Parse( (string)o );
		}
		public string AsString( string name)
		{									
			return (string)_key.GetValue( name);
		}
		public Version AsVersion( string name)
		{					
			string s = AsString(name);
			// A null or empty value gives new Version(), which is 0.0. Otherwise the string is
			// parsed, e.g. "1.2.3".
			if( s != null && s.Length > 0)
				return new Version( s);
			return new Version();
		}
	}
}
