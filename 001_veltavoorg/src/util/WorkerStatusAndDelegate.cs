using System;
using System.Runtime.Remoting;

namespace _veltavo.org.util
{
	/// <summary>
	/// Each worker passes through the states 
	/// IDLE ---> RUNNING ---> (PAUSING)
	/// </summary>
	public enum WorkerStatus {IDLE, RUNNING, PAUSING};
	/// <summary>
	/// Delegate for the work that is to be repeatedly processed by the worker 
	/// </summary>
	public delegate void WorkerDelegate();
}
