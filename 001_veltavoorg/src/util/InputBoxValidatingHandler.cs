using System.Drawing.Imaging;
using System.Windows.Forms;

namespace _veltavo.org.util
{
	/// <summary>
	/// Represents the method that will handle the InputValidating event.
	/// </summary>
	public delegate void InputBoxValidatingHandler(object sender, InputBoxValidatingArgs e);
}
