
/*
 * Lists the installation choices and the message kinds Message, Error and Exit.
 */
namespace Installer_form_application
{
    public enum InstallationType
    {
        /// <summary>
        /// Typical is zero, so an unset InstallationType holds it.
        /// </summary>
        Typical,
        DashboardOnly,
        SafeOnly,
        BackupAgentOnly,
        MgmtConsoleOnly,
        Custom,
        SafeAndDashboard,
        MgmtconsoleAndDashboard,
        BackupAndDashboard

    }

    public enum MessageType
    {
        Message,
        Error,
        Exit
    }
}
