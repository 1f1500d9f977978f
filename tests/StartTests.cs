/*
 * Drives the installer's opening components screen through InstallForm. Each test starts the form,
 * ticks or clicks controls with the Ui helpers, and checks which step becomes visible, what its
 * labels show and whether Next is enabled. Confirmation boxes raised by Cancel are answered with
 * Ui.Pressing, and any message shown during navigation is closed by Ui.Dismissing so the test
 * never blocks on a modal window. The last two tests call the resource extraction helper and the
 * command-line reader directly, then check the files and the properties values they change.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Installer_form_application.Helpers;
using Installer_form_application.WizardSteps;
using Xunit;

namespace Installer_form_application.Tests
{
    /// <summary>The start and the components screen (InstallCustomSetupStep inside InstallForm).</summary>
    public class StartTests : Machine
    {
        /// <summary>
        /// Showing the form and pumping messages for 50 ms lets its first step load and become
        /// visible before a test inspects it.
        /// </summary>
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

            // One component alone is not enough: Next stays disabled until the licence box is
            // ticked as well.
            Ui.Click(step, "checkBox_Backup");
            Assert.False(Ui.Find<Button>(form, "buttonNext").Enabled);
            Ui.Click(step, "checkBoxCustomTnC");

            Assert.True(Ui.Find<Button>(form, "buttonNext").Enabled);
        }

        [Fact]
        public void The_licence_link_opens_the_agreement()
        {
            InstallForm form = Start();

            Ui.ClickLink(Ui.CurrentStep(form), "linkLabel3");

            // Single fails the test if the link opened no agreement window or more than one.
            EnduserLicenseAgreement agreement = Application.OpenForms.OfType<EnduserLicenseAgreement>().Single();
            Assert.Contains("MELRETRO Software License Agreement", Ui.Find<RichTextBox>(agreement, "richTextBoxLicense").Text);
        }

        [Fact]
        public void Cancel_asks_and_confirmed_shows_the_interrupted_screen_naming_the_components()
        {
            InstallForm form = Start();
            Ui.Click(Ui.CurrentStep(form), "checkBox_Backup");

            // Pressing clicks buttonNo on the confirmation box that Cancel raises and returns that
            // box's texts. Declining must leave the components screen in place.
            var asked = Ui.Pressing("buttonNo", () => Ui.Click(form, "buttonCancel"));
            Assert.Contains(Constants.ExitApplicationMessage, asked.Single());
            Assert.IsType<InstallCustomSetupStep>(Ui.CurrentStep(form));

            // Answering Yes this time moves to the cancel step, where the Cancel button is
            // relabelled Finish.
            Ui.Pressing("buttonYes", () => Ui.Click(form, "buttonCancel"));
            BaseStep step = Ui.CurrentStep(form);
            Assert.IsType<InstallationCancelStep>(step);
            Assert.Equal("The wizard was interrupted before SQL Safe Backup could be completely installed.",
                Ui.Find<Label>(step, "lblInterrupted").Text);
            Assert.Equal("Finish", Ui.Find<Button>(form, "buttonCancel").Text);
        }

        [Fact]
        public void An_older_SQL_Safe_in_the_registry_is_to_be_upgraded()
        {
            Installed("{ef7b512b-5a1b-4574-9f0a-f0f76c7af954}", "Melretro SQLsafe (x64)", "9.0.0.10",
                @"SOFTWARE\Melretro\SQLsafe\Management Service\CurrentVersion=9.0.0.10");

            BaseStep step = Ui.CurrentStep(Start());

            Assert.Equal(Constants.PreviousVersionOfSQLSafe, Ui.Find<LinkLabel>(step, "lblInstallSQLSafe").Text);
            var backup = Ui.Find<CheckBox>(step, "checkBox_Backup");
            Assert.True(backup.Checked);
            Assert.False(backup.Enabled);
            Assert.True(properties.SQLsafeOptions.IsUpgrade);
        }

        /// <summary>
        /// Each row gives the check box names to tick, separated by spaces, then the step the first
        /// Next must show, then the step a second Next must reach. A null second step means only
        /// one Next is checked; Backup alone, for example, goes straight to
        /// DashboardCredentialsStep.
        /// </summary>
        [Theory]
        [InlineData("checkBox_Backup", typeof(DashboardCredentialsStep), null)]
        [InlineData("checkBox_Backup checkBox_Dashboard", typeof(DescriptionStep), typeof(RepositoryDetailsStep))]
        [InlineData("checkBox_Dashboard", typeof(DescriptionStep), typeof(RepositoryDetailsStep))]
        [InlineData("checkBox_ManagementConsole", typeof(DescriptionStep), typeof(ManagementServiceLocationStep))]
        [InlineData("checkBox_AgentCpomponents", typeof(DescriptionStep), typeof(ServiceAccountStep))]
        public void The_components_chosen_lead_to_their_screens(string components, Type first, Type second)
        {
            InstallForm form = Start();
            foreach (string component in components.Split(' '))
                Ui.Click(Ui.CurrentStep(form), component);
            Ui.Click(Ui.CurrentStep(form), "checkBoxCustomTnC");

            Ui.Next(form);
            Assert.IsType(first, Ui.CurrentStep(form));
            if (second == null)
                return;
            // Dismissing closes any window the second Next opens and returns its texts, so an
            // empty list proves no message interrupted the move.
            Assert.Empty(Ui.Dismissing(() => Ui.Next(form)));
            Assert.IsType(second, Ui.CurrentStep(form));
        }

        [Fact]
        public void The_start_writes_out_the_setups_it_carries_and_the_end_removes_them()
        {
            string[] setups = { "MelretroDashboard.msi", ExtractResourcesHelper.iderasqlsafeEXEname, ExtractResourcesHelper.SQLsafeBackupServiceEXEname };

            // Extraction must place all three setups beside the running assembly, and deletion
            // must remove every one of them again.
            ExtractResourcesHelper.ExtractAllFiles();
            Assert.All(setups, setup => Assert.True(File.Exists(Constants.CurrentAssemblyLocation + @"\" + setup)));
            ExtractResourcesHelper.DeleteAllFiles();
            Assert.All(setups, setup => Assert.False(File.Exists(Constants.CurrentAssemblyLocation + @"\" + setup)));
        }

        [Fact]
        public void The_command_line_sets_no_validation_and_the_Dashboard_ports()
        {
            // The two numeric ports are taken as given, while the unparsable "x" for the SSL port
            // must leave that port at 9291.
            Program.ReadCommandLine(new[] { "-novalidation", "-dashboardWebAppPort", "8080", "-dashboardCollectionPort", "9393", "-dashboardWebAppSSLPort", "x" });

            Assert.True(properties.installSettings.NoValidationRequired);
            Assert.Equal(8080, properties.DashboardOptions.WebAppServicePort);
            Assert.Equal(9393, properties.DashboardOptions.CoreServicesPort);
            Assert.Equal(9291, properties.DashboardOptions.WebAppSSLPort);
        }
    }
}
