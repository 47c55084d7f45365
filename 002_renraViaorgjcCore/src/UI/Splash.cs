/*
 * The start-up splash: a borderless window in the middle of the screen with the product's name and
 * version. UIManager.showSplash shows it and disposeSplash removes it.
 */
using System.Drawing;
using System.Windows.Forms;

using renraVia.org.jcCore.factory;

namespace renraVia.org.jcCore.UI
{
	public class Splash : Form
	{
		public Splash()
		{
			Label labText = new Label();
			labText.Dock = DockStyle.Fill;
			labText.TextAlign = ContentAlignment.MiddleCenter;
			labText.Font = new Font("Tahoma", 12F);
			labText.Text = jcFactory.ApplicationData["NAME"] + "\nVersion " + jcFactory.VERSION + "\n\nStarting ...";
			this.Controls.Add(labText);
			this.BackColor = Color.White;
			this.ClientSize = new Size(400, 160);
			this.FormBorderStyle = FormBorderStyle.None;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.TopMost = true;
		}
	}
}
