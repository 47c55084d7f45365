/*
 * Fetches an XML update notice over HTTP and keeps its values as strings in a
 * ConfigStringDictionary, or rebuilds that dictionary from stored text. The constructor that takes
 * a version and URL runs the check at once, so the caller blocks until the request succeeds or
 * fails. The properties read from the dictionary after that. HasUpdate compares the announced
 * version with the running one. Any failure is stored in Exception rather than thrown, and
 * HasUpdate then reports no update.
 */
using System;
using System.Net;
using System.IO;
using System.Xml;
using System.Text;

/*
 *created 01.08.2003 21:23:47
 */

using _veltavo.org.util;

namespace renraVia.org.jcCore.update {
	public class UpdateInfo{
		/// <summary>
		/// Keys into _data: VERSION holds the running version and NEWVERSION the version announced
		/// by the server.
		/// </summary>
		private static string VERSION="VERSION";
		private static string UPDATEINFOURL="UPDATEINFOURL";
		private static string NEWVERSION="NEWVERSION";
		private static string MESSAGE="MESSAGE";
		private static string GLOBALMESSAGE="GLOBALMESSAGE";
		private static string CRITICAL="CRITICAL";
		private static string CHANGES="CHANGES";
		private static string CHANGESTITLE="CHANGESTITLE";
		/*
		 * MAIN members
		 * 
		 */
		private ConfigStringDictionary _data;
		/// <summary>
		/// Holds the failure of the last check, or null after a successful one; HasUpdate reads it.
		/// </summary>
		private Exception _exp;
		
		/// <summary>
		/// Restores an instance from text made by ToXML without contacting the server, so Exception
		/// stays null.
		/// </summary>
		public UpdateInfo(string xml){
			_data = new _veltavo.org.util.ConfigStringDictionary(xml);
		}

		public override string ToString(){
			return _data.ToString();
		}

		public string ToXML(){
			return _data.ToString();
		}
		
		
		
		
		public UpdateInfo(Version current,string updateInfoUrl){
			_data = new ConfigStringDictionary();
			_data[VERSION]=current.ToString();
			_data[UPDATEINFOURL]=updateInfoUrl;
			
			this.checkForNewVersion();
		}

		
		
		/*****************************************************************
		 * Properties Start
		 * 
		 */
		
		public Version Version{
			get{
				return _data.AsVersion(NEWVERSION);
			}
		}

		public string Message{
			get{
				return _data[MESSAGE];
			}
		}

		public string Changes{
			get{
				return _data[CHANGES];
			}
		}

		public string ChangesTitle{
			get{
				return _data[CHANGESTITLE];
			}
		}

		public string GlobalMessage{
			get{
				return _data[GLOBALMESSAGE];
			}
		}

		public bool IsCritical{
			get{
				return _data.AsBool(CRITICAL);
			}
		}

		public bool HasUpdate{
			get{ 
					return  this.Exception==null &&_data.AsVersion(NEWVERSION) >  _data.AsVersion(VERSION);
			}
		}

		public Exception Exception{
			get{ 
				return _exp; 
			}
		}
		
		/*
		 * Properties End
		 */

		private void checkForNewVersion(){
			// Set before the request so that IsCritical reads false if fetching or parsing fails.
			_data[CRITICAL]="false";
			
			this._exp=null;
			System.IO.StreamReader objReader=null;
			
			try{
				System.Net.HttpWebRequest objRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(_data[UPDATEINFOURL]);
				
				System.Net.HttpWebResponse objResponse = (System.Net.HttpWebResponse)objRequest.GetResponse();
				objReader = new System.IO.StreamReader( objResponse.GetResponseStream(), System.Text.Encoding.ASCII );
				
				
				System.Xml.XmlDocument doc=new XmlDocument();
				// With no resolver, the parser does not fetch external DTDs or entities named in
				// the response.
				doc.XmlResolver=null;
				// Read from the stream itself, so the parser takes the encoding the notice declares.
				doc.Load(objReader.BaseStream);

				System.Xml.XmlNode renravia=doc["renravia"];
			
				if(renravia!=null){
					System.Xml.XmlNode version = renravia["version"];
					if ( version!=null){
						// The type attribute is required: a version element without one throws
						// here, and the whole check is recorded as failed.
						string type=version.Attributes["type"].InnerText;
						if ("CRITICAL".Equals(type)){
							_data[CRITICAL] = "true";
						}
					
						// Missing or non-numeric parts become -1, and the Version constructor
						// rejects negative parts, so a missing revision element sends the check
						// into the catch block.
						int major = this.extractFromNode(version["major"]);
						int minor = this.extractFromNode(version["minor"]);
						int build = this.extractFromNode(version["build"]);
						int revision = this.extractFromNode(version["revision"]);
						_data[NEWVERSION]=new Version(major,minor,build,revision).ToString();

						System.Xml.XmlNode message=version["message"];
						if ( message!=null){
							_data[MESSAGE]=message.InnerText;
						}


						StringBuilder sb= new StringBuilder();
						System.Xml.XmlNode changes=version["changes"];
						// The changes element and its title attribute are required in the same way
						// as the type attribute above.
						this._data[CHANGESTITLE]=changes.Attributes["title"].InnerText;
					
						
						
						foreach(XmlNode change in changes) {
							type=change.Attributes["type"].InnerText;
							string what=change.InnerText;
							// Each child becomes one line of the form type:text, for example
							// "fix:crash on start" followed by a newline.
							sb.Append(type+":"+what+"\n");
						}
						this._data["CHANGES"]=sb.ToString();
					}

					

					System.Xml.XmlNode globalMessage = renravia["message"];
					if ( globalMessage!=null){
						string type=globalMessage.Attributes["type"].InnerText;
						// A critical global message marks the info as critical even when the
						// version entry is not.
						if ("CRITICAL".Equals(type)){
							_data[CRITICAL] = "true";
						}

						_data[GLOBALMESSAGE]=globalMessage.InnerText;
					}

				}
				
				
			}catch (Exception e){
				// Values stored before the failure stay in _data, but HasUpdate ignores them once
				// _exp is set.
				_exp = e;
				Logger.log("UpdateInfo upgrater reading",e);
			}finally{
				if (objReader!=null)
					objReader.Close();
			}
		}
		
		/// <summary>
		/// Returns -1 for an absent node or for text that is not an integer.
		/// </summary>
		private int extractFromNode(XmlNode node){
			if (node==null){
				return -1;
			}
			try{
				return Int32.Parse(node.InnerText);
			}catch{
			}
			return -1;
		}
		
		
	}
}
