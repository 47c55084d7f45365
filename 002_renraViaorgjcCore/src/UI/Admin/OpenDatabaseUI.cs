/*
 * Lets the user choose one of the database types JCConnection builds. Selection answers the chosen
 * type as jcConsole.changeDatabaseDialog passes it to openDB; OK and Cancel close the dialog with
 * their DialogResult.
 */
using System.Drawing;
using System.Windows.Forms;

namespace renraVia.org.jcCore.UI.Admin
{
	public class OpenDatabaseUI : Form
	{
		private ComboBox _types = new ComboBox();

		public OpenDatabaseUI()
		{
			Text = "Open Database";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(320, 110);

			Label label = new Label();
			label.Text = "Database type:";
			label.SetBounds(12, 14, 296, 18);
			_types.DropDownStyle = ComboBoxStyle.DropDownList;
			_types.Items.AddRange(new object[] { "RENRAVIA", "MICROSOFT SQL SERVER" });
			_types.SelectedIndex = 0;
			_types.SetBounds(12, 36, 296, 21);

			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(152, 74, 75, 23);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(233, 74, 75, 23);
			AcceptButton = ok;
			CancelButton = cancel;
			Controls.AddRange(new Control[] { label, _types, ok, cancel });
		}

		public string Selection
		{
			get { return (string)_types.SelectedItem; }
		}
	}
}
