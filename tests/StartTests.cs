using System.Linq;
using System.Windows.Forms;
using Installer_form_application.Repository;
using Installer_form_application.WizardSteps;
using Xunit;

namespace Installer_form_application.Tests
{
    /// <summary>The start and the components screen (InstallCustomSetupStep inside InstallForm).</summary>
    public class StartTests : Machine
    {
        private static InstallForm Start()
        {
            var form = new InstallForm();
            form.Show();
            Ui.Pump();
            return form;
        }

        [Fact]
        public void Opens_on_the_components_screen_with_Next_disabled()
        {
            InstallForm form = Start();

            BaseStep step = Ui.CurrentStep(form);
            Assert.IsType<InstallCustomSetupStep>(step);
            Assert.StartsWith("What you need to install MELRETRO SQL Safe Backup", Ui.Find<Label>(step, "lbl_head").Text);
            Assert.False(Ui.Find<Button>(form, "buttonNext").Enabled);
        }

        [Fact]
        public void Ticking_a_component_and_the_licence_enables_Next()
        {
            InstallForm form = Start();
            BaseStep step = Ui.CurrentStep(form);

            Ui.Click(step, "checkBox_Backup");
            Assert.False(Ui.Find<Button>(form, "buttonNext").Enabled);
            Ui.Click(step, "checkBoxCustomTnC");

            Assert.True(Ui.Find<Button>(form, "buttonNext").Enabled);
        }
    }
}
