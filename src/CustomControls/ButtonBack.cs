/*
 * Subclasses the Windows Forms Button, adding no members or behavior of its own.
 */
using System.Windows.Forms;
namespace Installer_form_application.CustomControls
{
    public class ButtonBack : Button
    {
        public ButtonBack() : base() { }
    }
}
