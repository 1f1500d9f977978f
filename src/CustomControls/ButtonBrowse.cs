/*
 * Derives from the Windows Forms Button and keeps its base behavior unchanged.
 */
using System.Windows.Forms;

namespace Installer_form_application.CustomControls
{
    public class ButtonBrowse : Button
    {
        public ButtonBrowse() : base() { }
    }
}
