/*
 * A string dictionary that loads entries from XML under a "CSDict" root or from "key=value;" text,
 * writes itself back as CSDict XML, and reads single values as Version or bool. StringDictionary
 * stores keys in lowercase, so written element names are lowercase. FromXML and ToString use the
 * same element layout.
 */
using System;
using System.Collections.Specialized;
using System.Xml;
using System.IO;

namespace _veltavo.org.util
{
	public class ConfigStringDictionary : StringDictionary
	{
        /// <summary>
        /// Separates entries in LoadSeperatedString.
        /// </summary>
        char _seperator = ';';
		
        public ConfigStringDictionary(string configString)
        {
             // This constructor reads XML, not the separated text format.
             FromXML(configString);
        }

        public ConfigStringDictionary()
            : base()
        { }
        
        public void FromXML(string xmlText)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                // With no resolver, no external entities or DTDs are fetched while parsing.
                xDoc.XmlResolver = null;
                xDoc.LoadXml(xmlText);
                // If the root is not CSDict, topNode is null and the loop throws. That exception,
                // like any parse error, is caught below and passed to Logger.log, leaving the
                // dictionary as it was.
                XmlNode topNode = xDoc["CSDict"];
                string elementName;
                string elementValue;
                foreach (XmlNode node in topNode)
                {
                    elementName = node.Name;
                    if ((elementName != null) && (elementName.Length > 0))
                    {
                        elementValue = node.InnerText;
                        // Elements with empty text are skipped, so <a></a> adds no key. Repeated
                        // names overwrite earlier values.
                        if ((elementValue != null) && (elementValue.Length > 0))
                        {
                            this[elementName] = elementValue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.log("ConfigStringDictionary", ex);
            }
        }

        public void LoadSeperatedString(string configString)
        {
            string[] entries = configString.Split(_seperator);
            string[] tmp;
            foreach (string s in entries)
            {
               tmp =  s.Split('=');
               // Only pieces with exactly one '=' are kept. "a=1;b=2;" adds a and b, while the
               // empty piece after the last ';' and "k=a=b" are ignored.
               if (tmp.Length == 2)
                   this[tmp[0]] = tmp[1];
            }
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            StringWriter sw = new StringWriter(sb);
            XmlTextWriter x = new XmlTextWriter(sw);
            // Produces <CSDict><name>value</name>...</CSDict> with no XML declaration, which
            // FromXML can read back.
            x.WriteStartElement("CSDict");
            string val;
            foreach(string n in this.Keys)
            {
                val = this[n];
                x.WriteElementString(n, val);
            }
               
            x.WriteEndElement();
            x.Flush();
            return sb.ToString();
        }

        public Version AsVersion(string name)
        {
            string v = this[name];
            // A missing or empty value gives the Version 0.0. Malformed text makes the Version
            // constructor throw.
            if ((v != null) && (v.Length>0))
                return new Version(v);
            else 
                return new Version();    
        }

        public bool AsBool(string name)
        {
            string v = this[name];
            // A missing key reads as false. bool.Parse accepts only "true" or "false" in any case
            // and throws on other text.
            if (v == null)
                return false;
            else
                return bool.Parse(v);
        }

    }
}
