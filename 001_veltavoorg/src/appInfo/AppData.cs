/*
 * A string dictionary for application data that inherits StringDictionary unchanged, so its keys
 * are case-insensitive.
 */
using System.Xml.Serialization;
using System.Windows.Forms;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Collections.Specialized;


namespace _veltavo.org.appInfo
{	
	public class AppData : StringDictionary
	{					
		public AppData()
		{			
		}
	}
}
