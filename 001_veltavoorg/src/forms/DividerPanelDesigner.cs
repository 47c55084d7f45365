/*
 * The design-time support that DividerPanel names in its Designer attribute; it keeps the
 * standard behaviour of a scrollable container control.
 */
using System.Windows.Forms.Design;

namespace _veltavo.org.forms
{
	public class DividerPanelDesigner : ScrollableControlDesigner
	{
	}
}
