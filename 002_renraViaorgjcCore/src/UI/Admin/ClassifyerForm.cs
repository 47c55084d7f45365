/*
 * Shows one classification result: the message's subject and sender, its probability, class and
 * block-list state, and every token of the message with its probability and count, the most
 * decisive first.
 */
using System.Drawing;
using System.Windows.Forms;
using renraVia.org.JMController;
using renraVia.org.JMController.classifying;

namespace renraVia.org.jcCore.UI.Admin
{
	/// <summary>
	/// updateMessage may be called again on the same window; each call replaces what an earlier
	/// call showed.
	/// </summary>
	public class ClassifyerForm : Form
	{
		private Label _info = new Label();
		private ListView _tokens = new ListView();

		public ClassifyerForm()
		{
			Text = "Message Analysis";
			ClientSize = new Size(560, 440);
			StartPosition = FormStartPosition.CenterScreen;
			_info.Dock = DockStyle.Top;
			_info.Height = 92;
			_info.Padding = new Padding(6);
			_tokens.Dock = DockStyle.Fill;
			_tokens.View = View.Details;
			_tokens.FullRowSelect = true;
			_tokens.Columns.Add("Token", 360, HorizontalAlignment.Left);
			_tokens.Columns.Add("Probability", 90, HorizontalAlignment.Right);
			_tokens.Columns.Add("Count", 60, HorizontalAlignment.Right);
			// The list is added before the info label so that the label, docked last, keeps the
			// top 92 pixels and the list fills the rest.
			Controls.Add(_tokens);
			Controls.Add(_info);
		}

		public void updateMessage(ClassifiedMessage cm)
		{
			_tokens.Items.Clear();
			if (cm == null)
			{
				// For a null result the list is left empty and the title keeps its earlier text.
				_info.Text = "No result.";
				return;
			}
			Text = "Message Analysis - " + cm.Subject;
			_info.Text = "Subject: " + cm.Subject
				+ "\nFrom: " + cm.From + " <" + cm.FromAdress + ">"
				+ "\nProbability: " + cm.Propability.ToString("0.0000")
				+ "\nClass: " + cm.Class
				+ "\nBlock list: " + cm.IsInBlockList;
			// A result without a matrix, or no result at all, leaves the list empty while the
			// message's header information still shows.
			ClassifyerMatrix m = cm.Result == null ? null : cm.Result.AllTokens;
			if (m == null) return;
			// BeginUpdate holds back painting until EndUpdate, so a long token list is drawn once
			// instead of after every row.
			_tokens.BeginUpdate();
			foreach (classifyer cf in m)
			{
				ListViewItem item = new ListViewItem(cf.Name);
				item.SubItems.Add(cf.Probability.ToString("0.0000"));
				// The matrix's indexer gives the count kept for this token.
				item.SubItems.Add(m[cf].ToString());
				_tokens.Items.Add(item);
			}
			_tokens.EndUpdate();
		}
	}
}
