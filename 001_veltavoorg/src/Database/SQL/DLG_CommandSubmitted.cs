/*
 * Signals a submitted script command together with its answer text.
 */
namespace _veltavo.org.Database.SQL
{
	public delegate void DLG_CommandSubmitted(ScriptCommand command, string answer);
}
