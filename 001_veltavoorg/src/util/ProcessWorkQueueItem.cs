using System;

namespace _veltavo.org.util
{
	/// <summary>
	/// Delegate for the processing function to use with a <see cref="WorkQueue"/>.
	/// </summary>
	public delegate void ProcessWorkQueueItem(int remaining, object obj);
}
