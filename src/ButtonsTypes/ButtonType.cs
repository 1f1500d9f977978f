/*
 * Enumerations choosing a variant for the close, next and test-connection buttons, each including
 * None.
 */
namespace Installer_form_application.ButtonsTypes
{
    public enum CloseBtnType { None, Cancel, Close, Finish }
    public enum NextBtnType { None, Next, Install, OK }
    public enum TestConnectionBtnType { None, TestConnection }
}
