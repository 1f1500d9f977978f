/*
 * Names the back-button kinds, None or Back.
 */
namespace Installer_form_application.ButtonsTypes
{
    public enum BackBtnType
    {
        /// <summary>
        /// None is zero, so an unset BackBtnType holds it.
        /// </summary>
        None,
        Back
    }
}
