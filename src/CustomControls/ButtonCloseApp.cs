/*
 * A Button subclass that adds nothing; DialogueBox uses it for No.
 */
using System.Windows.Forms;

namespace Installer_form_application.CustomControls
{
    public class ButtonCloseApp : Button
    {
        public ButtonCloseApp() : base() { }
    }
}
