/*
 * The window of log lines that Logger shows. Log may be called from any thread: it hands the line
 * to the thread that owns the window. Once the window is closed, further lines are dropped.
 */
using System;
using System.Windows.Forms;

namespace _veltavo.org.util
{
	public class LoggerForm : Form
	{
		private ListBox lbLines;

		public LoggerForm()
		{
			lbLines = new ListBox();
			lbLines.Dock = DockStyle.Fill;
			lbLines.IntegralHeight = false;
			lbLines.HorizontalScrollbar = true;
			// Drawn here at a fixed width, so adding a line does not measure every line again (as a
			// plainly drawn list does under Mono).
			lbLines.DrawMode = DrawMode.OwnerDrawFixed;
			lbLines.HorizontalExtent = 2000;
			lbLines.DrawItem += new DrawItemEventHandler(drawLine);
			this.Controls.Add(lbLines);
			this.ClientSize = new System.Drawing.Size(600, 300);
			this.Text = "Logger";
		}

		public void Log(string time, string text)
		{
			if(IsDisposed)
			{
				return;
			}
			try
			{
				if(InvokeRequired)
				{
					BeginInvoke(new AddLineHandler(addLine), new object[] { time, text });
				}
				else
				{
					addLine(time, text);
				}
			}
			catch(InvalidOperationException)
			{
				// The window was closed meanwhile.
			}
		}

		private delegate void AddLineHandler(string time, string text);

		private void drawLine(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			if(e.Index >= 0 && e.Index < lbLines.Items.Count)
			{
				TextRenderer.DrawText(e.Graphics, (string)lbLines.Items[e.Index], e.Font, e.Bounds.Location, e.ForeColor);
			}
		}

		/// <summary>
		/// One list entry per line of the text, newest entry first; its first line carries the time.
		/// </summary>
		private void addLine(string time, string text)
		{
			if(IsDisposed)
			{
				return;
			}
			// The newest entry goes on top, so the list never has to scroll: scrolling a window
			// while other UI threads read X events can hang under Mono.
			string[] lines = text.Replace("\r\n", "\n").Split('\n');
			lbLines.BeginUpdate();
			for(int i = lines.Length - 1; i > 0; i--)
			{
				lbLines.Items.Insert(0, "    " + lines[i]);
			}
			lbLines.Items.Insert(0, "[" + time + "] " + lines[0]);
			// The window shows the latest lines only; the log file keeps them all.
			while(lbLines.Items.Count > 500)
			{
				lbLines.Items.RemoveAt(lbLines.Items.Count - 1);
			}
			lbLines.EndUpdate();
		}
	}
}
