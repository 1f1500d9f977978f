/*
 * Shows a modal exit-confirmation dialog as soon as the helper is constructed, using either the
 * built-in message or the caller's message. It also keeps an exit flag, and the dialog is handed
 * the helper so it can set that flag.
 */
using System.Windows.Forms;
using Installer_form_application.Repository;

namespace Installer_form_application.Helpers
{
    public class ExitApplicationHelper
    {
        /// <summary>
        /// Stays false until IsExitApplication is called. ShowDialog blocks, so the flag is settled
        /// by the time a constructor returns and GetIsExitApp can be read.
        /// </summary>
        private bool IsExitApp;

        public ExitApplicationHelper()
        {
            ExitApplication();
        }

        public ExitApplicationHelper(string message)
        {
            ExitApplication(message);
        }

        public void ExitApplication()
        {
            using DialogueBox dlg = new DialogueBox(Constants.ExitApplicationMessage, MessageType.Exit, this)
            {
                StartPosition = FormStartPosition.CenterParent
            };
            dlg.ShowDialog();
        }

        public void ExitApplication(string message)
        {
            using DialogueBox dlg = new DialogueBox(message, MessageType.Exit, this)
            {
                StartPosition = FormStartPosition.CenterParent
            };
            dlg.ShowDialog();
        }

        public void IsExitApplication(bool isExit)
        {
            IsExitApp = isExit;
        }

        public bool GetIsExitApp()
        {
            return IsExitApp;
        }
    }
}
