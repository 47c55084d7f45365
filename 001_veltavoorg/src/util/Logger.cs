/*
 * Writes each message both to a window and to a log file, through one shared instance that the
 * static log methods reach via Loging. Loging creates a default instance on first use, and
 * initNewLogger replaces it with one that uses a chosen name and folder, so it must run before the
 * first log call if the default folder is not wanted. The constructor creates the folder and a new
 * file and shows the window. logText then writes each entry with a time stamp and flushes it at
 * once.
 */
#region Using declarations

using System;
using System.IO;
using System.Diagnostics;
using System.Runtime.CompilerServices; 
using System.Windows.Forms;
#endregion

namespace _veltavo.org.util
{
/// <summary>
/// Erweitertes ConsoleWrite 
/// </summary>
public class Logger
	{
	private FileStream fileStream;
	private StreamWriter tw;
	private LoggerForm form;
	
	private static Logger myLogger;
		
	public static void log(string message)
		{
		// Goes through Loging, so the first call creates the default logger if none was set.
		Loging.logText(message);
		}
		
	public static void log(string message, System.Exception e)
		{
		Loging.logText(message, e);
		}
		
	/// <summary>
	/// Replaces any earlier instance without closing it, and later static calls write to the new
	/// file.
	/// </summary>
	public static void initNewLogger(string name, string root)
		{
		myLogger = new Logger(name, root);
		}
		
	public static Logger Loging
		{
		// Synchronized, so two threads logging first at once make one default logger.
		[MethodImpl(MethodImplOptions.Synchronized)]
		get 
			{
			if(myLogger == null)
				{
				myLogger = new Logger("veltavo.org.Logger", System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData)+"\\veltavo.org\\");
				}
			return myLogger; 
			}
		}
		
	/// <summary>
	/// Konstruktor
	/// </summary>
	/// <param name="name">
	/// Title of the Logger
	/// </param>
	/// <param name="root">
	/// Destinationfolder for logfiles
	/// </param>
	public Logger (string name, string root)
		{
		try
			{ 
			if(!Directory.Exists(root))
				{
				Directory.CreateDirectory(root);
				}
				
			// Root is joined directly, so it must end with a separator: for example name "app",
			// root "C:\logs\" and 123 ticks give "C:\logs\app_123.log".
			string fileName = root+name+"_"+DateTime.Now.Ticks+".log";
			
			fileStream = new FileStream(fileName, FileMode.Create);
			tw = new StreamWriter(fileStream);
			form = new LoggerForm();
			form.Text = fileName;
			form.Show();
			}
		catch(Exception e)
			{
			// Failures only show a dialog, and any field not yet assigned stays null; logText then
			// writes no file.
			MessageBox.Show(
				"Logger Error\n"+
					e.Message+"\n"+
					e.StackTrace+"\n"+
					e.Source+"\n"+
					"Name="+name);
			}
		}
		
	public void logText(string text, Exception e)
		{
		logText(text+"\n"+e.Message+"\n"+e.StackTrace+"\n"+e.Source);
		}
		
	private DateTime _lastDateTime = new DateTime(0);
	public void logText(string text)
		{
		if(text == null)
			{
			return;
			}
			
		if(form != null)
			{
			form.Log(DateTime.Now.ToLongTimeString(),text);
			}
		
		// A logger whose file could not be made has shown its error once and writes no file.
		if(tw == null)
			{
			return;
			}
			
		// Only the file write is serialized; the form call above runs outside the lock.
		lock(this)
			{
			try
				{
				DateTime dt = DateTime.Now;
				// The full date is written only when the day changes. For example, an entry at
				// 23:59 on day 3 followed by one at 00:01 on day 4 gets date and time, while later
				// entries that day get the time only.
				if(_lastDateTime.Day != dt.Day)
					{
					tw.WriteLine("["+DateTime.Now+"] "+text);
					}
				else
					{
					tw.WriteLine("["+DateTime.Now.ToLongTimeString()+"] "+text);
					}
					
				_lastDateTime = dt;
				// Flushing after each entry puts it in the file at once.
				tw.Flush();
				}
			catch(Exception e)
				{
				MessageBox.Show(
					"Logger Error\n"+
						e.Message+"\n"+
						e.StackTrace+"\n"+
						e.Source+"\n"+
						"LogText="+text);
				}
			}
		}
		
	public void close()
		{
		if(fileStream != null)
			{
			fileStream.Close();
			fileStream = null;
			}
		}
	}
}
