namespace _veltavo.org.util
{
	/// <summary>
	/// Direction for a Arrow
	/// </summary>
	public enum Direction {UP=1, DOWN=-1};
}
