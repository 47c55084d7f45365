/*
 * Shows a training run's progress: the folder being learned with its own bar, and the whole run's
 * bar and count. The processor raises its events on its own thread, so each one is posted to the
 * window's thread; the handle is made in the constructor, because the run starts before the window
 * is shown. Cancel, or closing the window, asks the processor to stop; the window closes when the
 * run finishes either way.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using renraVia.org.jcCore.messaging;

namespace renraVia.org.jcCore.UI.Training
{
	public class LearnProgress : Form
	{
		private TrainingProcessor _processor;
		private Label labFolder;
		private ProgressBar barFolder;
		private Label labTotal;
		private ProgressBar barTotal;
		private Button btnCancel;

		public LearnProgress(TrainingProcessor processor)
		{
			_processor = processor;
			InitializeComponent();
			IntPtr handle = this.Handle;
			_processor.OnMakeProgress += new OnProgress(_processor_OnMakeProgress);
			_processor.OnHasFinished += new OnFinish(_processor_OnHasFinished);
		}

		private void InitializeComponent()
		{
			this.labFolder = new Label();
			this.barFolder = new ProgressBar();
			this.labTotal = new Label();
			this.barTotal = new ProgressBar();
			this.btnCancel = new Button();
			this.labFolder.SetBounds(12, 12, 396, 20);
			this.labFolder.Text = "Preparing ...";
			this.barFolder.SetBounds(12, 36, 396, 20);
			this.labTotal.SetBounds(12, 68, 396, 20);
			this.labTotal.Text = "Total";
			this.barTotal.SetBounds(12, 92, 396, 20);
			this.btnCancel.SetBounds(333, 126, 75, 25);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new EventHandler(btnCancel_Click);
			this.Controls.AddRange(new Control[] { labFolder, barFolder, labTotal, barTotal, btnCancel });
			this.ClientSize = new Size(420, 163);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Training";
			this.FormClosing += new FormClosingEventHandler(LearnProgress_FormClosing);
		}

		private void onUIThread(MethodInvoker call)
		{
			if (this.IsDisposed)
			{
				return;
			}
			if (this.InvokeRequired)
			{
				this.BeginInvoke(call);
			}
			else
			{
				call();
			}
		}

		private static void setBar(ProgressBar bar, int current, int max)
		{
			bar.Maximum = Math.Max(max, 1);
			bar.Value = Math.Min(Math.Max(current, 0), bar.Maximum);
		}

		private void _processor_OnMakeProgress(int type, int current, int max, int currentTotal, int maxTotal, string folder)
		{
			onUIThread(delegate()
			{
				labFolder.Text = folder + ": " + current + " of " + max;
				setBar(barFolder, current, max);
				labTotal.Text = "Total: " + currentTotal + " of " + maxTotal;
				setBar(barTotal, currentTotal, maxTotal);
			});
		}

		private void _processor_OnHasFinished(FinishType type)
		{
			onUIThread(delegate() { this.Close(); });
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			btnCancel.Enabled = false;
			labFolder.Text = "Cancelling ...";
			_processor.cancel();
		}

		/// <summary>
		/// Closing the window during the run cancels it instead; the window closes when it ends.
		/// </summary>
		private void LearnProgress_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (_processor.IsRunning)
			{
				e.Cancel = true;
				btnCancel_Click(sender, e);
			}
		}
	}
}
