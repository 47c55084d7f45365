/*
 * A small "please wait" window. InitGUIThread makes it once on the calling thread, the windows' thread
 * (a second thread pumping its own messages would also handle the other windows' screen events under
 * Mono, racing with their own thread). DisplayBuisy shows the window or changes its text and paints it at
 * once, so the text stands while that thread goes on working; CloseDisplay hides it (again a no-op when
 * already hidden). Both may be called from any thread: the window's own thread does the work.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _veltavo.org.forms
{
	public class BuisyForm : Form
	{
		private static BuisyForm _form;
		private static readonly object _lock = new object();
		private Label labText;

		private BuisyForm()
		{
			labText = new Label();
			labText.Dock = DockStyle.Fill;
			labText.TextAlign = ContentAlignment.MiddleCenter;
			labText.Font = new Font("Tahoma", 10F);
			this.Controls.Add(labText);
			this.ClientSize = new Size(320, 80);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.ControlBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.Text = "Please wait";
		}

		/// <summary>
		/// Makes the window on the calling thread; later calls do nothing.
		/// </summary>
		public static void InitGUIThread()
		{
			lock(_lock)
			{
				if(_form == null)
				{
					BuisyForm form = new BuisyForm();
					IntPtr handle = form.Handle;
					_form = form;
				}
			}
		}

		private static void onFormThread(MethodInvoker call)
		{
			if(_form.InvokeRequired)
			{
				_form.Invoke(call);
			}
			else
			{
				call();
			}
		}

		public static void DisplayBuisy(string text)
		{
			InitGUIThread();
			onFormThread(delegate()
			{
				_form.labText.Text = text;
				if(!_form.Visible)
				{
					_form.Show();
				}
				_form.Refresh();
			});
		}

		public static void CloseDisplay()
		{
			if(_form == null)
			{
				return;
			}
			onFormThread(delegate()
			{
				_form.Hide();
			});
		}
	}
}
