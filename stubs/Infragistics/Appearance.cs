// Stand-in for Infragistics.Win: the Appearance a tool's image is set on.
using System.Drawing;

namespace Infragistics.Win
{
	public class Appearance
	{
		public Appearance()
		{
		}

		public Image Image { get; set; }
	}
}
