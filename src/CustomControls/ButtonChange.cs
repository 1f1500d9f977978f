/*
 * A Button subclass that adds nothing; only its type differs.
 */
using System.Windows.Forms;

namespace Installer_form_application.CustomControls
{
    public class ButtonChange : Button
    {
        public ButtonChange() : base() { }
    }
}
