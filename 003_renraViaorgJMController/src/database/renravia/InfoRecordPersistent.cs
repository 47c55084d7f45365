/*
 * Serializable Perst persistent record holding two internal string fields, info and infoLong, with
 * an empty constructor.
 */
using System;

namespace renraVia.org.JMController.database.renravia
{
 
	[Serializable]
	public class InfoRecordPersistent : Perst.Persistent
	{

		#region constructor
		/// ****************************
		/// consturctor 
		public InfoRecordPersistent()
		{ 
		}
		#endregion


        internal string info;
        internal string infoLong;
	}
}
