/*
 * Turns a raw address header into msgToken objects for one message part. It splits on punctuation
 * and whitespace, then lowercases and unwraps each piece longer than three characters, and adds
 * both the whole address and its smaller fragments.
 */
using System;using System.Collections;
using renraVia.org.JMController.classifying;
using renraVia.org.JMController.database;
using _veltavo.org.util;

namespace renraVia.org.JMController.analysing
{
	public class AdressParser
	{
		public AdressParser(){}

		public IList parse(string adressString, messagePart part) 
		{
			ArrayList ret = new ArrayList();
			if (adressString==null) 
			{
				return ret;
			}
			char[] splitChars = {',','<','>','"','\'',';','\t',' ','[',']','"','\r','\n'};
			string[] adresses = adressString.Split(splitChars);
			foreach(string s in adresses) 
			{
				if (s.Length>3) 
				{
					string cleanAdress = extractAdress(s);
					// The whole address is added without a duplicate check. Fragments from
					// parseInto are added only if ret.Contains reports them absent.
					ret.Add(new msgToken(cleanAdress,part));
					char[] cc = {' ','@'};
					parseInto(ret,cc,2,cleanAdress,part);					
					char[] cc2 = {' ','@','.','_'};					
					parseInto(ret,cc2,2,cleanAdress,part);											
				}
			}
			return ret;
		}

		private IList parseInto(ArrayList ret, char[] cc, int minLength,
			string adressString, messagePart part) 
		{
			string[] adresses = adressString.Split(cc);
			msgToken m;
			foreach(string s in adresses) 
			{
				if (s.Length>minLength) 
				{
					m = new msgToken(extractAdress(s) ,part);
					if (!ret.Contains(m))
					{
						ret.Add(m);				
					}
				}
			}
			return ret;
		}

		public static string extractAdress(string adressString) 
		{
			adressString = adressString.ToLower();
			int p = adressString.IndexOf('<');
			int p2 = adressString.LastIndexOf('>');
			try 
			{
				// Entered only when both brackets exist, returning the text between the first '<'
				// and the last '>'. If '>' comes first, the negative length throws; the error is
				// logged and the lowercased input is returned.
				while (p>-1 && p2>-1) 
				{
					if (p>-1 && p2>-1) 
					{
						return adressString.Substring(p+1,p2-p-1);
					}
					if (p>-1) 
					{
						return adressString.Substring(p+1,adressString.Length-p-1);
					}
				}
			}
			catch (Exception e) 
			{
				Logger.log("extractAdress :"+adressString+" p="+p+" p2="+p2+"\n"+e.Message+"\n"+e.StackTrace);
			}
			return adressString;
		}
	}
}
