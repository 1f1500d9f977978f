namespace Installer_form_application.WizardSteps
{
    // PLACEHOLDER: to be written (configuration screens issue).
    public class ExtendedStoredProceduresStep : BaseStep
    {

        public void StoreSQLAuth(string username, string password, Common.RepoType type)
        {
        }

        public void SetWinAuth()
        {
        }
    }
}
