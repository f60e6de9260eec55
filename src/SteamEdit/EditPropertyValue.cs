/*
 * An empty form; its constructor adds no controls or settings.
 */
using System.Windows.Forms;

namespace SteamEdit
{
	class EditPropertyValue : Form
	{
		public EditPropertyValue()
		{
		}
	}
}
