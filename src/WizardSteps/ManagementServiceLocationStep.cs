namespace Installer_form_application.WizardSteps
{
    // PLACEHOLDER: to be written (configuration screens issue).
    public class ManagementServiceLocationStep : BaseStep
    {
    }
}
