/*
 * Perst root object holding an array of indexes, one field index for meta records and two further
 * indexes.
 */
using System;

namespace renraVia.org.JMController.database.renravia
{
	public class Root : Perst.Persistent
	{
		///<summary> Integer Fields Indexes </summary> 
		internal Perst.Index  [] indices ;   
		internal Perst.FieldIndex  indicesMeta;
		internal Perst.Index dbInfo; 
		internal Perst.Index dbMessageControl ; 

		public Root()
		{
		}
	}
}
