using System;

namespace renraVia.org.JMController.database
{
	/// <summary>
	/// Thrown when the database of a connection is used while none is open.
	/// </summary>
	public class NoOpenRenraViaDatabaseException : Exception
	{
		public NoOpenRenraViaDatabaseException() : base("No RenraVia database is open")
		{
		}
	}
}
