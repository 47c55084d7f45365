/*
 * Lists the features the controller has loaded, each with the number of trained messages it was
 * seen in and its probability, as getAllFeatureClassifyers answers them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _veltavo.org.util;
using renraVia.org.JMController;
using renraVia.org.JMController.classifying;

namespace renraVia.org.jcCore.UI.Admin
{
	public class FeatureClassifyerForm : Form
	{
		/// <summary>
		/// Fills the list once, when the window is built, so it shows the features as they were
		/// when it opened; it is not refreshed while open.
		/// </summary>
		public FeatureClassifyerForm(JunkMessagesController jmc)
		{
			ClientSize = new Size(560, 420);
			StartPosition = FormStartPosition.CenterScreen;
			ListView list = new ListView();
			list.Dock = DockStyle.Fill;
			list.View = View.Details;
			list.FullRowSelect = true;
			list.Columns.Add("Feature", 360, HorizontalAlignment.Left);
			list.Columns.Add("Messages", 80, HorizontalAlignment.Right);
			list.Columns.Add("Probability", 90, HorizontalAlignment.Right);
			Controls.Add(list);
			// The try covers the whole loop, so if reading a row fails partway, the rows already
			// added stay and the error row is added after them.
			try
			{
				ClassifyerMatrix m = jmc.getAllFeatureClassifyers();
				for (int i = 0; i < m.Count; i++)
				{
					classifyer cf = m[i];
					ListViewItem item = new ListViewItem(cf.Name);
					item.SubItems.Add(cf.AppearesInMessages.ToString());
					// Four fixed decimals in the current culture, e.g. 0.98761 shows as 0.9876.
					item.SubItems.Add(cf.Probability.ToString("0.0000"));
					list.Items.Add(item);
				}
				Text = "Features (" + m.Count + ")";
			}
			catch (Exception ex)
			{
				Logger.log("FeatureClassifyerForm", ex);
				// On failure the title has no count, since none is known.
				Text = "Features";
				list.Items.Add("Features could not be read: " + ex.Message);
			}
		}
	}
}
