/*
 * Drives three installer wizard steps (the service account, the ports and the summary) one at a
 * time inside a StepHost. Each test first writes the shared static properties, mostly through
 * Choose, then builds the step. It types into controls found by name and calls host.Next(). An
 * empty result together with the type of host.NextStep shows the step was accepted and where the
 * wizard goes next; a single message and a null NextStep show a rejection. After an accepted Next
 * the tests check what the step wrote back into properties. The last test instead runs a whole
 * InstallForm and moves back and forth through it.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Installer_form_application.WizardSteps;
using Melretro.SQLInventoryManager.Install.Helpers;
using Xunit;

namespace Installer_form_application.Tests
{
    /// <summary>ServiceAccountStep, PortFormStep and SummaryStep.</summary>
    public class AccountPortsSummaryTests : Machine
    {
        /// <summary>
        /// Only the third, fourth and fifth InstallSettings arguments vary (dashboard, agent and
        /// safe, in that order); the other four are fixed, so each test sees the same settings
        /// apart from the three services chosen.
        /// </summary>
        private static void Choose(bool safe, bool dashboard, bool agent)
        {
            properties.installSettings = new InstallSettings(false, true, dashboard, agent, safe, false, false);
        }

        private static void TypeAccount(Control step, string user, string password)
        {
            Ui.Type(step, "txtUserName", user);
            Ui.Type(step, "txtPassword", password);
        }

        [Fact]
        public void ServiceAccount_stores_one_account_for_every_service_and_goes_to_the_ports()
        {
            Choose(true, true, true);
            using (var host = new StepHost(new ServiceAccountStep()))
            {
                // With all three services chosen, the label joins them as "A, B and C" and places
                // that inside Constants.ServiceAccountText.
                string services = Constants.SQLSafeBackup + ", " + Constants.MELRETRODashboard + " and " + Constants.SQLSafeBackupAgentComponents;
                Assert.Equal(string.Format(Constants.ServiceAccountText, services), Ui.Find<Label>(host.Step, "lblServiceAccountText").Text);
                TypeAccount(host.Step, @"DOM\svc", "pw");

                // Next returns the messages it raised, so an empty collection means the step
                // accepted the input.
                Assert.Empty(host.Next());

                Assert.IsType<PortFormStep>(host.NextStep);
                var management = properties.SQLsafeOptions.ManagementService;
                var agent = properties.SQLsafeOptions.BackupAgent;
                // The one typed account is copied to all three services: Dashboard (IDS),
                // Management Service (SPS) and Backup Agent (BA).
                Assert.Equal(new[] { @"DOM\svc", "pw", @"DOM\svc", "pw", @"DOM\svc", "pw" }, new[] {
                    properties.DashboardOptions.IDSUsername, properties.DashboardOptions.IDSPassword,
                    management.SPSUsername, management.SPSPassword, agent.BAUsername, agent.BAPassword });
            }
        }

        [Theory]
        [InlineData(true, true)]   // the Dashboard is chosen but already installed here
        [InlineData(false, false)] // no Dashboard (Backup Agent only)
        public void ServiceAccount_skips_the_ports_unless_a_new_Dashboard_is_installed(bool dashboard, bool installedHere)
        {
            // Both rows end on ExtendedStoredProceduresStep, which skips PortFormStep: one has a
            // Dashboard already installed here, the other has no Dashboard at all.
            Choose(false, dashboard, true);
            properties.IsDashboardInstalledLocally = installedHere;
            properties.SQLsafeOptions.BackupAgent.BAUsername = @"DOM\agent";
            properties.SQLsafeOptions.BackupAgent.BAPassword = "pw";
            using (var host = new StepHost(new ServiceAccountStep()))
            {
                // An account already stored for the Backup Agent is shown in the user box when the
                // step opens, so Next succeeds without typing.
                Assert.Equal(@"DOM\agent", Ui.Find<TextBox>(host.Step, "txtUserName").Text);

                Assert.Empty(host.Next());

                Assert.IsType<ExtendedStoredProceduresStep>(host.NextStep);
            }
        }

        [Theory]
        [InlineData(true, true, false, Constants.IncompleteManagementCred, Constants.ManagementServiceCredFormat)]
        [InlineData(false, true, true, Constants.IncompleteDashboardCred, Constants.DashboardServiceCredFormat)]
        [InlineData(false, false, true, Constants.IncompleteAgentCred, Constants.AgentServiceCredFormat)]
        public void ServiceAccount_rejects_incomplete_or_badly_formed_accounts(bool safe, bool dashboard, bool agent,
            string incomplete, string format)
        {
            Choose(safe, dashboard, agent);
            using (var host = new StepHost(new ServiceAccountStep()))
            {
                // Empty user or password gives the "incomplete" message. A user with no backslash,
                // an empty domain or a second backslash gives the "format" message. Which service
                // each message names depends on the row's services: Management if SQL Safe is
                // chosen, else Dashboard, else Agent.
                var wrong = new[]
                {
                    Tuple.Create("", "pw", incomplete), Tuple.Create(@"DOM\svc", "", incomplete),
                    Tuple.Create("svc", "pw", format), Tuple.Create(@"\svc", "pw", format), Tuple.Create(@"DOM\a\b", "pw", format)
                };
                foreach (var entry in wrong)
                {
                    TypeAccount(host.Step, entry.Item1, entry.Item2);
                    // Assert.Single both checks that exactly one message came back and returns it
                    // for the substring check. Each rejected entry is overwritten by the next one,
                    // since both boxes are typed again on the same step.
                    Assert.Contains(entry.Item3, Assert.Single(host.Next()));
                    Assert.Null(host.NextStep);
                }

                TypeAccount(host.Step, @"DOM\svc", "pw");
                Assert.Empty(host.Next());
                Assert.NotNull(host.NextStep);
            }
        }

        [Fact]
        public void PortForm_stores_the_ports_and_goes_to_the_extended_stored_procedures()
        {
            Choose(true, true, false);
            properties.DashboardOptions.CoreServicesPort = 9500;
            using (var host = new StepHost(new PortFormStep()))
            {
                Assert.Equal("9500", Ui.Find<TextBox>(host.Step, "txtCoreServicesPort").Text);
                // The REST service port box is visible here because SQL Safe is chosen (safe is
                // true).
                Assert.True(Ui.Find<TextBox>(host.Step, "txtRestServicePort").Visible);
                string[] boxes = { "txtCoreServicesPort", "txtWebAppPort", "txtMonitorPort", "txtSSLPort", "txtRestServicePort" };
                // The loop types 8001 to 8005 into the boxes in the order listed, which matches
                // the order of the asserted option fields.
                for (int i = 0; i < boxes.Length; i++)
                    Ui.Type(host.Step, boxes[i], (8001 + i).ToString());

                Assert.Empty(host.Next());

                Assert.IsType<ExtendedStoredProceduresStep>(host.NextStep);
                DashboardOptions options = properties.DashboardOptions;
                Assert.Equal(new[] { 8001, 8002, 8003, 8004, 8005 }, new[] {
                    options.CoreServicesPort, options.WebAppServicePort, options.WebAppMonitorPort, options.WebAppSSLPort, options.SqlSafeRestServicePort });
            }
        }

        [Theory]
        [InlineData(false, typeof(SummaryStep))]
        [InlineData(true, typeof(ExtendedStoredProceduresStep))]
        public void PortForm_goes_to_the_extended_stored_procedures_only_for_SQL_Safe_or_the_Backup_Agent(bool agent, Type expected)
        {
            Choose(false, true, agent);
            using (var host = new StepHost(new PortFormStep()))
            {
                // With SQL Safe not chosen, the REST port box is hidden. The next step then
                // depends only on whether the Backup Agent is chosen.
                Assert.False(Ui.Find<TextBox>(host.Step, "txtRestServicePort").Visible);

                Assert.Empty(host.Next());

                Assert.IsType(expected, host.NextStep);
            }
        }

        [Fact]
        public void PortForm_rejects_invalid_and_repeated_ports()
        {
            Choose(true, true, false);
            using (var host = new StepHost(new PortFormStep()))
            {
                // Each bad value is rejected, then its box is set to 7001 plus its index. The last
                // two rows depend on that: the web app port "7001" repeats the core port set at
                // index 0, and the REST port "7003" repeats the monitor port set at index 2. The
                // final values are 7001, 7005, 7003, 7004 and 7006, all distinct, so the last Next
                // passes.
                var wrong = new[]
                {
                    Tuple.Create("txtCoreServicesPort", "0", Constants.InvalidPorts),
                    Tuple.Create("txtWebAppPort", "65536", Constants.InvalidPorts),
                    Tuple.Create("txtMonitorPort", "80a", Constants.InvalidPorts),
                    Tuple.Create("txtSSLPort", "", Constants.InvalidPorts),
                    Tuple.Create("txtWebAppPort", "7001", Constants.DistinctPorts),
                    Tuple.Create("txtRestServicePort", "7003", Constants.DistinctPorts)
                };
                foreach (var entry in wrong)
                {
                    Ui.Type(host.Step, entry.Item1, entry.Item2);
                    Assert.Contains(entry.Item3, Assert.Single(host.Next()));
                    Assert.Null(host.NextStep);
                    Ui.Type(host.Step, entry.Item1, (7001 + Array.IndexOf(wrong, entry)).ToString());
                }

                Assert.Empty(host.Next());
                Assert.NotNull(host.NextStep);
            }
        }

        [Fact]
        public void Summary_of_a_full_install_lists_the_choices_and_Install_goes_to_the_progress()
        {
            Choose(true, true, false);
            properties.DashboardOptions.IDSUsername = @"DOM\svc";
            properties.DashboardOptions.IDSPassword = "secret";
            using (var host = new StepHost(new SummaryStep()))
            {
                // For the summary the next button reads Install, and the summary text shows
                // install folders, repository names and the account user.
                Assert.Equal(ButtonsTypes.NextBtnType.Install, host.Step.NextBtn);
                Assert.Equal(Constants.ReadySafe, Ui.Find<Label>(host.Step, "lblReady").Text);
                Assert.Equal(Constants.SafeDashboard, Ui.Find<Label>(host.Step, "lblOperations").Text);
                string summary = Ui.Find<TextBox>(host.Step, "txtSummary").Text;
                foreach (string shown in new[] { properties.SQLsafeOptions.InstallDirectory, properties.DashboardOptions.InstallDirectory,
                             "SQLsafeRepository", "MelretroDashboardRepository", @"DOM\svc" })
                    Assert.Contains(shown, summary);
                // The typed password must not appear in the summary text.
                Assert.DoesNotContain("secret", summary);

                Assert.Empty(host.Next());

                Assert.IsType<RemoteProgressStep>(host.NextStep);
                host.NextStep.Dispose();
            }
        }

        [Fact]
        public void Summary_of_a_Management_Console_install_names_SQL_Safe_and_the_Management_Service()
        {
            // Unlike Choose, this sets the sixth argument, with no Dashboard, no SQL Safe and the
            // Backup Agent flag on. The summary then names the Management Service location.
            properties.installSettings = new InstallSettings(false, true, false, true, false, true, false);
            properties.SQLsafeOptions.ManagementService.Location = "SAFESERVER";
            using (var host = new StepHost(new SummaryStep()))
            {
                Assert.Equal(Constants.ReadySafe, Ui.Find<Label>(host.Step, "lblReady").Text);
                Assert.Equal(Constants.InstallSafe, Ui.Find<Label>(host.Step, "lblOperations").Text);
                Assert.Contains("SQL Safe Management Service: SAFESERVER", Ui.Find<TextBox>(host.Step, "txtSummary").Text);
            }
        }

        [Theory]
        [InlineData(true, false, false, Constants.SafeDashboardUpgrade)]
        [InlineData(true, false, true, Constants.UpgradeSafeDashboard)]
        [InlineData(false, true, false, Constants.BackupAgentUpgradeDashboard)]
        [InlineData(false, false, false, Constants.DashboardUpgrade)]
        public void Summary_names_the_older_Dashboard_and_its_upgrade(bool safe, bool agent, bool safeUpgrade, string operations)
        {
            // Installed is given a product code, a name and version 4.5.0.1. The expected label
            // carries that version next to MsiHelper.MsiDashboardVersion, formatted into one of
            // four operation texts chosen by the safe, agent and safe-upgrade flags.
            Installed("{D0A5B0A2-0000-4000-8000-000000000001}", "Melretro Dashboard", "4.5.0.1");
            Choose(safe, true, agent);
            // The chained assignment sets both IsDashboardInstalledLocally and
            // DashboardOptions.upgrading to true.
            properties.IsDashboardInstalledLocally = properties.DashboardOptions.upgrading = true;
            properties.SQLsafeOptions.IsUpgrade = safeUpgrade;
            using (var host = new StepHost(new SummaryStep()))
            {
                Assert.Equal(Constants.DashboardLabelVer + "4.5.0.1" + Constants.OperationsLabel + string.Format(operations, MsiHelper.MsiDashboardVersion),
                    Ui.Find<Label>(host.Step, "lblOperations").Text);
            }
        }

        [Fact]
        public void Back_keeps_the_account_and_the_ports_typed()
        {
            var form = new InstallForm();
            form.Show();
            Ui.Pump();
            // The non-public SendNextStep is invoked by reflection on the form's current step, to
            // jump straight to the account step.
            typeof(BaseStep).GetMethod("SendNextStep", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Ui.CurrentStep(form), new object[] { new ServiceAccountStep() });
            // The settings are written after the account step is shown and before Next, so Next
            // sees the Dashboard-only choice and moves to the ports step.
            Choose(false, true, false);
            TypeAccount(Ui.CurrentStep(form), @"DOM\svc", "pw");

            Assert.Empty(Ui.Dismissing(() => Ui.Next(form)));
            Ui.Type(Ui.CurrentStep(form), "txtCoreServicesPort", "9500");
            Ui.Back(form);

            Assert.Equal(@"DOM\svc", Ui.Find<TextBox>(Ui.CurrentStep(form), "txtUserName").Text);
            Assert.Empty(Ui.Dismissing(() => Ui.Next(form)));
            // Back and then Next again must bring back the port typed before Back, just as Back
            // kept the typed user name.
            Assert.Equal("9500", Ui.Find<TextBox>(Ui.CurrentStep(form), "txtCoreServicesPort").Text);
        }
    }
}
