/*
 * Serializable Perst persistent record pairing an integer index with a name; the two-argument
 * constructor sets both.
 */
using System;

namespace renraVia.org.JMController.database.renravia
{
 
	[Serializable]
	public class MetaIndexRecord : Perst.Persistent
	{
		/// ****************************
		/// consturctor 
		public MetaIndexRecord()
		{ 
		}

		public MetaIndexRecord(int ix, string name )
		{
			this.ix=ix;
			this.name=name; 
		}


		public string  name;
		public int  ix;
	}
}
