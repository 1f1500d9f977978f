/*
 * Runs the install job to its end against the setups unpacked by the ExtractedSetups fixture and
 * against DashboardServiceStandIn, then checks the registry, log and text files the run leaves
 * behind. The Machine base constructor resets the shared static properties; this class's
 * constructor then sets one service account, one repository instance and four dashboard ports as
 * the baseline each test may override. Install builds fresh InstallSettings, hosts a
 * RemoteProgressStep and waits until it picks a next step, and the test asserts on that step's
 * type and label texts. Failure cases are caused by blanking one required property before the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using CWFInstallerService;
using Installer_form_application.Common;
using Installer_form_application.Helpers;
using Installer_form_application.WizardSteps;
using Microsoft.Win32;
using Xunit;

namespace Installer_form_application.Tests
{
    /// <summary>The setups the program carries, written out as the program does at start (run-tests.sh links to them).</summary>
    public sealed class ExtractedSetups : IDisposable
    {
        /// <summary>
        /// xUnit builds a class fixture once for all tests of a class that takes it, so the files
        /// are written out before the first InstallTests test and stay until Dispose.
        /// </summary>
        public ExtractedSetups()
        {
            ExtractResourcesHelper.ExtractAllFiles();
        }

        /// <summary>
        /// xUnit calls this after the last test of the class, which removes what the constructor
        /// wrote out.
        /// </summary>
        public void Dispose()
        {
            ExtractResourcesHelper.DeleteAllFiles();
        }
    }

    /// <summary>The install job (RemoteProgressStep) running the program's own setups.</summary>
    public class InstallTests : Machine, IClassFixture<ExtractedSetups>, IClassFixture<DashboardServiceStandIn>
    {
        /// <summary>
        /// Given to all three service accounts by ServiceAccount unless a test passes another
        /// password.
        /// </summary>
        private const string Password = "Serv1ce!";
        /// <summary>
        /// xUnit shares this fixture across the class's tests; tests read its Port and ProductsFile
        /// to point the install at it and to check what it recorded.
        /// </summary>
        private readonly DashboardServiceStandIn dashboardService;

        /// <summary>
        /// xUnit runs this for each test after the Machine base constructor has reset properties,
        /// so these values are the starting point of every test.
        /// </summary>
        public InstallTests(DashboardServiceStandIn dashboardService)
        {
            this.dashboardService = dashboardService;
            ServiceAccount(@"MELRETRO\svc-safe");
            // The chained assignment gives the repository instance and the dashboard's IDInstance
            // the same server name.
            properties.SQLsafeOptions.Repository.InstanceName = properties.DashboardOptions.IDInstance = @"SQLSERVER01\PRODUCTION";
            // The agent and dashboard tests later look for these four ports, in this order, in the
            // firewall file and in the registry.
            properties.DashboardOptions.CoreServicesPort = 9392;
            properties.DashboardOptions.WebAppServicePort = 9390;
            properties.DashboardOptions.WebAppMonitorPort = 9194;
            properties.DashboardOptions.WebAppSSLPort = 9391;
        }

        /// <summary>
        /// Sets the dashboard, backup agent and management service accounts together, so the three
        /// never differ unless a test changes one afterwards, as the failure tests do.
        /// </summary>
        private static void ServiceAccount(string account, string password = Password)
        {
            properties.DashboardOptions.IDSUsername = properties.SQLsafeOptions.BackupAgent.BAUsername =
                properties.SQLsafeOptions.ManagementService.SPSUsername = account;
            properties.DashboardOptions.IDSPassword = properties.SQLsafeOptions.BackupAgent.BAPassword =
                properties.SQLsafeOptions.ManagementService.SPSPassword = password;
        }

        /// <summary>
        /// Runs the install of the chosen components to its end; returns the step it goes on to.
        /// The texts of the messages shown meanwhile are added to shown, when given.
        /// </summary>
        private static BaseStep Install(bool dashboard, bool agent, bool sqlSafe, List<string> shown = null)
        {
            // The three flags go in as the third, fourth and fifth constructor arguments
            // (dashboard, agent, sqlSafe); the other four arguments are the same for every test.
            properties.installSettings = new InstallSettings(false, true, dashboard, agent, sqlSafe, false, false);
            // The using block disposes the host once the wait ends, and also when the wait throws.
            using (var host = new StepHost(new RemoteProgressStep()))
            {
                // The wait ends as soon as the step sets NextStep; 120 is the limit given to
                // WaitUntil, and Dismissing returns the texts of the messages shown during it.
                List<string> messages = Ui.Dismissing(() => Ui.WaitUntil(() => host.NextStep != null, 120));
                // Callers that pass no list get no texts back; the messages are still dismissed.
                shown?.AddRange(messages);
                return host.NextStep;
            }
        }

        [Fact]
        public void A_full_install_installs_SQL_Safe_and_the_Dashboard_and_registers_SQL_Safe_with_it()
        {
            // Uses the fixture's own login and port, so registering with the dashboard service can
            // succeed.
            ServiceAccount(DashboardServiceStandIn.User, DashboardServiceStandIn.Password);
            properties.DashboardOptions.CoreServicesPort = dashboardService.Port;

            BaseStep finish = Install(true, false, true);

            Assert.IsType<FinishStep>(finish);
            Assert.Equal(Constants.FinishFullInstallHeading, Ui.Find<Label>(finish, "lblFinish").Text);
            Assert.True(SqlSafeHelper.CheckSafeInstallation());
            Assert.True(SqlSafeHelper.CheckDashboardInstallation());
            // The products file written by the fixture must hold an "Instance" entry whose value
            // is the dashboard DisplayName.
            Assert.Contains("\"Instance\": \"" + properties.DashboardOptions.DisplayName + "\"", File.ReadAllText(dashboardService.ProductsFile));
        }

        [Fact]
        public void Backup_Agent_is_installed_with_its_service_account_and_the_ports_noted()
        {
            ServiceAccount(@"MELRETRO\svc-agent");

            Assert.IsType<FinishStep>(Install(false, true, false));

            // The agent's install is read back from the "SQLsafe" product details and compared as
            // the text "True".
            Assert.Equal("True", SqlSafeHelper.getProductDetailsFromRegistry(new Dictionary<string, string>(), "SQLsafe")["BackupAgentInstalled"]);
            // The file named by LSA_RIGHTS_FILE holds lines of account, tab and right; the agent
            // account must have been granted the service logon right.
            Assert.Contains("MELRETRO\\svc-agent\tSeServiceLogonRight", File.ReadAllLines(Environment.GetEnvironmentVariable("LSA_RIGHTS_FILE")));
            string firewall = File.ReadAllText("SQLSafe_FirewallConfigurationInformation.txt");
            // Each constructor port must show up as a table cell in the firewall summary, with
            // four spaces before and three after it, for example "|    9392   |".
            foreach (int port in new[] { 9392, 9390, 9194, 9391 })
                Assert.Contains("|    " + port + "   |", firewall);
        }

        [Fact]
        public void Dashboard_is_installed_with_its_ports_and_the_next_start_sees_it()
        {
            Assert.IsType<FinishStep>(Install(true, false, false));

            // The same check a later start of the wizard uses; the four ports come back as
            // strings, in the order the constructor set them.
            Dictionary<string, string> dashboard = InstallationHelper.checkIfDashboardIsAlreadyInstalled();
            Assert.Equal("true", dashboard["isInstalled"]);
            Assert.Equal("4.6.0.9", dashboard["ProductVersion"]);
            Assert.Equal(new[] { "9392", "9390", "9194", "9391" },
                new[] { dashboard["CoreServicesPort"], dashboard["WebAppPort"], dashboard["WebAppMonitorPort"], dashboard["WebAppSSLPort"] });
            // A new InstallForm is shown and its messages pumped, so its first step reflects the
            // dashboard installed above.
            var form = new InstallForm();
            form.Show();
            Ui.Pump();
            BaseStep first = Ui.CurrentStep(form);
            Assert.IsType<InstallCustomSetupStep>(first);
            Assert.Equal(Constants.NewerVersionOfDashBorad, Ui.Find<LinkLabel>(first, "lblInstallationStatus").Text);
        }

        [Fact]
        public void A_setup_that_refuses_shows_the_failure_and_records_nothing()
        {
            // The blank agent password makes the setup refuse, and its log must name the missing
            // property.
            properties.SQLsafeOptions.BackupAgent.BAPassword = string.Empty;

            BaseStep next = Install(false, false, true);

            Assert.IsType<InstallationFailureStep>(next);
            Assert.Equal("SQL Safe Installation Unsuccessfull.", Ui.Find<Label>(next, "lblError").Text);
            Assert.Contains("SERVICE_PASSWORD_AGENT is missing", File.ReadAllText("installLogs_SQLsafe.log"));
            // Both keys must be as the Machine constructor left them: an Uninstall key with no
            // product entries and no product key under SOFTWARE.
            using (RegistryKey uninstall = LocalMachine.OpenSubKey(UninstallKeyPath))
                Assert.Empty(uninstall.GetSubKeyNames());
            using (RegistryKey melretro = LocalMachine.OpenSubKey(@"SOFTWARE\Melretro"))
                Assert.Null(melretro);
        }

        [Fact]
        public void An_error_during_the_install_shows_the_failure()
        {
            // An empty InstallDirectory leads to an error during the run rather than a refusal by
            // a setup, and the run must still end on the failure step.
            properties.SQLsafeOptions.InstallDirectory = string.Empty;

            Assert.IsType<InstallationFailureStep>(Install(false, true, false));
        }

        [Fact]
        public void A_Dashboard_that_refuses_fails_the_install_beside_the_Backup_Agent()
        {
            // Only the dashboard password is blanked, so the agent setup can still run; the
            // install as a whole must still end on the failure step.
            properties.DashboardOptions.IDSPassword = string.Empty;

            BaseStep next = Install(true, true, false);

            Assert.IsType<InstallationFailureStep>(next);
            Assert.Equal("Melretro Dashboard installation Unsuccessfull", Ui.Find<Label>(next, "lblError").Text);
            Assert.False(SqlSafeHelper.CheckDashboardInstallation());
        }

        [Fact]
        public void Licence_keys_that_cannot_be_added_to_the_repository_are_reported()
        {
            // With the repository at this instance, adding newLicenses fails; only the reported
            // message is asserted, not the step the install reaches.
            properties.SQLsafeOptions.Repository.InstanceName = "127.0.0.1,1";
            properties.SQLsafeOptions.newLicenses = new List<string> { "AAAA-BBBB-CCCC-DDDD" };
            var shown = new List<string>();

            Install(false, false, true, shown);

            Assert.Contains(shown, text => text.Contains("Failed to add the license keys to the SQL Safe repository"));
        }

        /// <summary>
        /// Runs twice: with the fixture's password, registration succeeds and FinishStep follows;
        /// with "wrong", the install fails with the RegistrationFailed text.
        /// </summary>
        [Theory]
        [InlineData(DashboardServiceStandIn.Password, typeof(FinishStep))]
        [InlineData("wrong", typeof(InstallationFailureStep))]
        public void SQL_Safe_registers_with_a_remote_Dashboard_that_accepts_the_account(string password, Type next)
        {
            // InstallLocal false makes the job register with the host and account given here
            // rather than with a dashboard installed by this run.
            properties.DashboardOptions.InstallLocal = false;
            properties.DashboardOptions.RemoteHostname = "127.0.0.1";
            properties.DashboardOptions.RemoteUsername = DashboardServiceStandIn.User;
            properties.DashboardOptions.RemotePassword = password;
            // The password is part of the display name, so each case looks for its own entry in
            // the products file.
            properties.DashboardOptions.DisplayName = "REMOTE-" + password;
            properties.DashboardOptions.CoreServicesPort = dashboardService.Port;

            BaseStep step = Install(false, false, true);

            Assert.IsType(next, step);
            string products = dashboardService.ProductsFile;
            // On success the products file must hold the name; on failure the file must be missing
            // or must not hold it.
            Assert.Equal(next == typeof(FinishStep), File.Exists(products) && File.ReadAllText(products).Contains("REMOTE-" + password));
            if (next == typeof(InstallationFailureStep))
                Assert.Equal(Constants.RegistrationFailed, Ui.Find<Label>(step, "lblError").Text);
        }
    }
}
