namespace _veltavo.org.util
{
	/// <summary>
	/// Callback method
	/// </summary>
	/// <param name="position">Counts steps in a forward direction</param>
	public delegate void DoCounter(int position);

}
