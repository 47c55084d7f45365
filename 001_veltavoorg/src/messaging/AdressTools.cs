/*
 * Converts between a display form and an address held in angle brackets.
 */
using System.Text;
using _veltavo.org.util;

namespace _veltavo.org.messaging
{
	public class AdressTools
	{
		/// <summary>
		/// Returns the text between the first '&lt;' and the first '&gt;', or everything after
		/// '&lt;' when there is no '&gt;', or the trimmed input when there is no '&lt;': "N
		/// &lt;E&gt;" gives "E". If '&gt;' comes before '&lt;', Substring throws, and the trimmed
		/// input is returned after logging.
		/// </summary>
		public static string extractAdress(string adressString)
		{
			adressString = adressString.Trim();
			int p= adressString.IndexOf('<');
			int p2= adressString.IndexOf('>');
			try
			{
				while(p>-1)
				{
					if(p>-1 && p2>-1)
					{
						return adressString.Substring(p+1,p2-p-1);
					}else if(p>-1)
					{
						return adressString.Substring(p+1,adressString.Length-p-1);
					}
				}
			}
			catch(System.Exception e)
			{
				Logger.log("extractAdress :"+adressString+ " p="+p+" p2="+p2+"\n"+e.Message+"\n"+e.StackTrace);
			}

			return adressString;
		}
		/// <summary>
		/// A null or empty eMail returns name alone; ("N","E") gives "N&lt;E&gt;" with no space.
		/// </summary>
		public static string createAdressString(string name, string eMail)
        {
			if(eMail==null || eMail.Equals(""))
				return name;
			if(name.Equals(eMail))
				return eMail;

			StringBuilder sb = new StringBuilder();
			sb.Append(name);
			sb.Append('<');
			sb.Append(eMail);
			sb.Append('>');
			return sb.ToString();
		}
	}
}
