/*
 * A Form subclass that adds no controls or behavior of its own.
 */
using System.Windows.Forms;

namespace SteamEdit
{
    class PropertyViewer : Form
    {
        public PropertyViewer()
            : base()
        {
        }
    }
}
