/*
 * The statistic manager's figures: new, missed junk and wrongly flagged mail for the last day,
 * week and month and since the statistics began, the database's all-time totals, and the training
 * snapshot. Reset clears the statistics through the console and shows them again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _veltavo.org.util;
using renraVia.org.jcCore.messaging;

namespace renraVia.org.jcCore.UI
{
	public class StatistsicInfo : Form
	{
		private jcConsole _con;
		private ListView _figures = new ListView();
		private Label _training = new Label();

		/// <summary>
		/// The figures are read once here and again after Reset.
		/// </summary>
		public StatistsicInfo(jcConsole con)
		{
			_con = con;
			Text = "Statistics";
			ClientSize = new Size(500, 260);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;

			_figures.SetBounds(12, 12, 476, 150);
			_figures.View = View.Details;
			_figures.Columns.Add("Period", 190, HorizontalAlignment.Left);
			_figures.Columns.Add("New mail", 80, HorizontalAlignment.Right);
			_figures.Columns.Add("Missed junk", 90, HorizontalAlignment.Right);
			_figures.Columns.Add("Wrongly flagged", 100, HorizontalAlignment.Right);
			_training.SetBounds(12, 170, 476, 36);
			Button reset = new Button();
			reset.Text = "Reset";
			reset.SetBounds(12, 222, 88, 25);
			reset.Click += new EventHandler(reset_Click);
			Button close = new Button();
			close.Text = "Close";
			close.DialogResult = DialogResult.OK;
			close.SetBounds(400, 222, 88, 25);
			CancelButton = close;
			Controls.AddRange(new Control[] { _figures, _training, reset, close });
			refreshFigures();
		}

		private void refreshFigures()
		{
			_figures.Items.Clear();
			StatisticManager stm = _con.StatisticManager;
			// search takes a number of days; 0 gives the figures since the statistics began,
			// labelled with CreateTime in the "g" format (short date and short time).
			addRow("Last day", stm.search(1));
			addRow("Last 7 days", stm.search(7));
			addRow("Last 30 days", stm.search(30));
			addRow("Since " + stm.CreateTime.ToString("g"), stm.search(0));
			// addRow skips a period whose data is null, so the list can have fewer than five rows.
			addRow("Database total", stm.DatabaseStatistic);
			// Only the training snapshot is guarded here. An exception from search or
			// DatabaseStatistic is not caught in this method.
			try
			{
				StatisticData t = stm.InitialTrainingStatistic;
				_training.Text = "Training of " + t.Date.ToString("d") + ": " + t.GoodCount + " good and "
					+ t.JunkCount + " junk messages.";
			}
			catch (Exception ex)
			{
				Logger.log("StatistsicInfo", ex);
				_training.Text = "No training information.";
			}
		}

		private void addRow(string period, StatisticData sd)
		{
			if (sd == null) return;
			ListViewItem item = new ListViewItem(period);
			item.SubItems.Add(sd.Count.ToString());
			// NotRecon fills the Missed junk column and FalsePositiv fills Wrongly flagged; the
			// sub-items must stay in column order.
			item.SubItems.Add(sd.NotRecon.ToString());
			item.SubItems.Add(sd.FalsePositiv.ToString());
			_figures.Items.Add(item);
		}

		private void reset_Click(object sender, EventArgs e)
		{
			// ResetStatistics clears the statistics through the console, and refreshFigures then
			// reads them again so the rows show the cleared values.
			_con.ResetStatistics();
			refreshFigures();
		}
	}
}
