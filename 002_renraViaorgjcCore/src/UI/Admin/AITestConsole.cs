/*
 * The classifier's test bench. The upper part classifies a typed subject and body as a
 * LocalMessage and shows the analysis through the console. The lower part runs the proof over the
 * training folders (the only place it is started): it shows the folder and overall progress while
 * the run lasts, and when it ends lists the not recognised, wrongly classified and uncertain
 * messages the processor reports. The processor's events arrive on its own thread and are passed
 * to this window's thread.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using _veltavo.org.messaging;
using renraVia.org.JMController;
using renraVia.org.jcCore.messaging;

namespace renraVia.org.jcCore.UI.Admin
{
	public class AITestConsole : Form
	{
		private jcConsole _con;
		private AIProofProcessor _proof;
		/// <summary>
		/// Counts the OnError events since the last start; it is only read and written on the
		/// window's thread, through onUIThread, so it needs no lock.
		/// </summary>
		private int _reported;
		private TextBox _subject = new TextBox();
		private TextBox _body = new TextBox();
		private Button _start = new Button();
		private Button _cancel = new Button();
		private ProgressBar _folderProgress = new ProgressBar();
		private ProgressBar _totalProgress = new ProgressBar();
		private Label _status = new Label();
		private ListView _results = new ListView();

		public AITestConsole(jcConsole con)
		{
			_con = con;
			Text = "Test Console";
			ClientSize = new Size(600, 520);
			StartPosition = FormStartPosition.CenterScreen;

			GroupBox test = new GroupBox();
			test.Text = "Classify a message";
			test.Dock = DockStyle.Top;
			test.Height = 200;
			Label ls = new Label();
			ls.Text = "Subject:";
			ls.SetBounds(10, 22, 60, 18);
			_subject.SetBounds(72, 20, 512, 20);
			Label lb = new Label();
			lb.Text = "Body:";
			lb.SetBounds(10, 48, 60, 18);
			_body.Multiline = true;
			_body.ScrollBars = ScrollBars.Vertical;
			_body.SetBounds(72, 46, 512, 114);
			Button classify = new Button();
			classify.Text = "Classify";
			classify.SetBounds(484, 166, 100, 25);
			classify.Click += new EventHandler(classify_Click);
			test.Controls.AddRange(new Control[] { ls, _subject, lb, _body, classify });

			GroupBox proof = new GroupBox();
			proof.Text = "Proof the training folders";
			proof.Dock = DockStyle.Fill;
			_start.Text = "Start proof";
			_start.SetBounds(10, 20, 100, 25);
			_start.Click += new EventHandler(start_Click);
			_cancel.Text = "Cancel";
			_cancel.Enabled = false;
			_cancel.SetBounds(116, 20, 100, 25);
			_cancel.Click += new EventHandler(cancel_Click);
			_status.SetBounds(10, 50, 574, 18);
			_folderProgress.SetBounds(10, 70, 574, 14);
			_totalProgress.SetBounds(10, 88, 574, 14);
			_results.SetBounds(10, 108, 574, 196);
			_results.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			_results.View = View.Details;
			_results.FullRowSelect = true;
			_results.Columns.Add("Finding", 120, HorizontalAlignment.Left);
			_results.Columns.Add("Class", 90, HorizontalAlignment.Left);
			_results.Columns.Add("Probability", 80, HorizontalAlignment.Right);
			_results.Columns.Add("Subject", 260, HorizontalAlignment.Left);
			proof.Controls.AddRange(new Control[] { _start, _cancel, _status, _folderProgress, _totalProgress, _results });

			// proof is added before test so that test, docked last, takes the top 200 pixels and
			// proof fills what remains.
			Controls.Add(proof);
			Controls.Add(test);
		}

		private void classify_Click(object sender, EventArgs e)
		{
			// The typed text goes to the console as it stands; empty fields are not refused.
			_con.showAnalysisFor(new LocalMessage(_subject.Text, _body.Text));
		}

		private void start_Click(object sender, EventArgs e)
		{
			// The list and count are reset and a new processor made for each run; the handlers are
			// attached before start, so no event of the run arrives unheard. Start stays disabled
			// until proof_OnHasFinished enables it again.
			_results.Items.Clear();
			_reported = 0;
			_status.Text = "Starting ...";
			_proof = _con.createProofProcessor();
			_proof.OnMakeProgress += new OnProgress(proof_OnMakeProgress);
			_proof.OnError += new OnProofDiscrepancy(proof_OnError);
			_proof.OnHasFinished += new OnFinish(proof_OnHasFinished);
			_start.Enabled = false;
			_cancel.Enabled = true;
			_proof.start();
		}

		private void cancel_Click(object sender, EventArgs e)
		{
			// Does nothing before the first start.
			if (_proof != null) _proof.cancel();
		}

		protected override void OnClosed(EventArgs e)
		{
			// Closing the window cancels a running proof; events that still arrive afterwards are
			// dropped by onUIThread.
			if (_proof != null && _proof.IsRunning) _proof.cancel();
			base.OnClosed(e);
		}

		/// <summary>
		/// Runs d on this window's thread without waiting, unless the window is gone.
		/// </summary>
		private void onUIThread(MethodInvoker d)
		{
			try
			{
				// BeginInvoke does not wait, so the processor's thread is not held by this window;
				// the catch covers the window closing between the check and the call.
				if (!IsDisposed && IsHandleCreated) BeginInvoke(d);
			}
			catch (InvalidOperationException) { }
		}

		private void proof_OnError()
		{
			onUIThread(delegate { _reported++; });
		}

		private void proof_OnMakeProgress(int type, int current, int max, int currentTotal, int maxTotal, string folder)
		{
			onUIThread(delegate
			{
				// For folder "junk", 40 of 200 messages done and 3 reported, the status reads
				// "junk  (40 of 200, 3 reported)".
				_status.Text = folder + "  (" + currentTotal + " of " + maxTotal + ", " + _reported + " reported)";
				setBar(_folderProgress, current, max);
				setBar(_totalProgress, currentTotal, maxTotal);
			});
		}

		/// <summary>
		/// Maximum is set first and kept at least 1, then Value is clamped into 0..Maximum, so the
		/// bar never throws for an out of range value: max 0 with value 5 gives Maximum 1 and Value
		/// 1, and value -2 gives 0.
		/// </summary>
		private static void setBar(ProgressBar bar, int value, int max)
		{
			bar.Maximum = Math.Max(max, 1);
			bar.Value = Math.Min(Math.Max(value, 0), bar.Maximum);
		}

		private void proof_OnHasFinished(FinishType type)
		{
			// _proof is read when the delegate runs; Start stays disabled until then, so it is
			// still the processor that finished.
			onUIThread(delegate
			{
				addResults("Not recognised", _proof.getNotRecognizedList());
				addResults("Wrongly classified", _proof.getWrongClassifiedList());
				addResults("Uncertain", _proof.getUncertainList());
				addResults("Possibly good", _proof.getPossibleGood());
				addResults("Possibly junk", _proof.getPossibleJunk());
				// The count is the total of rows added from all five lists.
				_status.Text = (type == FinishType.TRAINING_COMPLETED ? "Finished: " : "Cancelled: ")
					+ _results.Items.Count + " messages reported";
				_start.Enabled = true;
				_cancel.Enabled = false;
			});
		}

		private void addResults(string finding, IList messages)
		{
			// Each entry is cast to ClassifiedMessage; an entry of another type throws
			// InvalidCastException.
			foreach (ClassifiedMessage cm in messages)
			{
				ListViewItem item = new ListViewItem(finding);
				item.SubItems.Add(cm.Class.ToString());
				// The probability is shown rounded to four decimals, so 0.123456 appears as
				// "0.1235".
				item.SubItems.Add(cm.Propability.ToString("0.0000"));
				item.SubItems.Add(cm.Subject);
				_results.Items.Add(item);
			}
		}
	}
}
