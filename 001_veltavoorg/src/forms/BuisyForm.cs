/*
 * A small "please wait" window with a UI thread of its own, so it keeps painting while the caller's
 * thread is busy. InitGUIThread starts that thread once; DisplayBuisy shows the window or changes
 * its text, and CloseDisplay hides it (again a no-op when already hidden).
 */
using System;
using System.Drawing;
using System.Threading;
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
		/// Starts the window's thread and waits until the window can take calls; later calls do
		/// nothing.
		/// </summary>
		public static void InitGUIThread()
		{
			lock(_lock)
			{
				if(_form != null)
				{
					return;
				}
				ManualResetEvent ready = new ManualResetEvent(false);
				Thread t = new Thread(delegate()
				{
					BuisyForm form = new BuisyForm();
					IntPtr handle = form.Handle;
					_form = form;
					ready.Set();
					Application.Run();
				});
				t.Name = "BuisyForm";
				t.IsBackground = true;
				t.SetApartmentState(ApartmentState.STA);
				t.Start();
				ready.WaitOne();
			}
		}

		public static void DisplayBuisy(string text)
		{
			InitGUIThread();
			_form.Invoke(new MethodInvoker(delegate()
			{
				_form.labText.Text = text;
				if(!_form.Visible)
				{
					_form.Show();
				}
				_form.Refresh();
			}));
		}

		public static void CloseDisplay()
		{
			if(_form == null)
			{
				return;
			}
			_form.Invoke(new MethodInvoker(delegate()
			{
				_form.Hide();
			}));
		}
	}
}
