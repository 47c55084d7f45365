using System;
using _veltavo.org.util;

namespace _veltavo.org.util
{
	/// <summary>
	/// Delegate called when a scheduled task fires
	/// </summary>
	public delegate void ScheduleCallBack();
}
