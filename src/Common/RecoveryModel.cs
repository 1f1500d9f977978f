/*
 * Three recovery model choices: Simple, Full and BulkLogged.
 */
namespace Installer_form_application.Common
{
    public enum RecoveryModel
    {
        Simple,
        Full,
        BulkLogged
    }
}
