/*
 * Perst persistent object that holds a single integer ID field and nothing else.
 */
using renraVia.org.JMController.database.renravia ;

namespace renraVia.org.JMController.database.renravia
{
	public class IDRecord : Perst.Persistent 
	{              	
		#region constructor
		/// ****************************
		/// consturctor  

		public IDRecord()
		{
		}
		#endregion

		public int        ID ; 
	}
}
