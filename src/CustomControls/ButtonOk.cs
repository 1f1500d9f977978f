/*
 * A Button subclass that adds nothing; it serves the OK and Yes buttons.
 */
using System.Windows.Forms;

namespace Installer_form_application.CustomControls
{
    public class ButtonOk : Button
    {
        public ButtonOk() : base() { }
    }
}
