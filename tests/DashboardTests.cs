using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using Installer_form_application.CWFPlugin;
using Installer_form_application.WizardSteps;
using Melretro.SQLsafe.CWFPlugin.Common;
using Melretro.SQLsafe.CWFPlugin.Common.Models;
using Xunit;

namespace Installer_form_application.Tests
{
    /// <summary>DashboardCredentialsStep (the Dashboard SQL Safe registers with) and SafeRegistration.</summary>
    public class DashboardTests : Machine, IClassFixture<DashboardServiceStandIn>
    {
        private readonly DashboardServiceStandIn dashboard;

        public DashboardTests(DashboardServiceStandIn dashboard)
        {
            this.dashboard = dashboard;
        }

        private static void Fill(StepHost host, string hostName, string port, string user, string password)
        {
            Ui.Type(host.Step, "txtHost", hostName);
            Ui.Type(host.Step, "txtPort", port);
            Ui.Type(host.Step, "txtUsername", user);
            Ui.Type(host.Step, "txtPassword", password);
        }

        /// <summary>
        /// Binding to port 0 lets the system pick a free port; stopping the listener right away
        /// leaves that port with nothing listening.
        /// </summary>
        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void Next_with_the_right_credentials_stores_the_remote_Dashboard_and_goes_on()
        {
            using (var host = new StepHost(new DashboardCredentialsStep()))
            {
                Assert.Equal("MELRETRO Dashboard Registration", Ui.Find<Label>(host.Step, "lbl_head").Text);
                // Before anything is typed, the port box shows 9292.
                Assert.Equal("9292", Ui.Find<TextBox>(host.Step, "txtPort").Text);
                Fill(host, "localhost", dashboard.Port.ToString(), @"domain\ADMIN", DashboardServiceStandIn.Password);
                Ui.Type(host.Step, "txtDisplayName", "SALES");

                Assert.Empty(host.Next());

                Assert.IsType<DescriptionStep>(host.NextStep);
                DashboardOptions options = properties.DashboardOptions;
                Assert.False(options.InstallLocal);
                Assert.True(options.RemoteDashboardInstalled && options.RegisterWithDashboard);
                // The typed port text is stored as an int in CoreServicesPort, and the literal
                // "secret" is expected to equal DashboardServiceStandIn.Password as typed.
                Assert.Equal(new object[] { "localhost", @"domain\ADMIN", "secret", dashboard.Port, "SALES" },
                    new object[] { options.RemoteHostname, options.RemoteUsername, options.RemotePassword, options.CoreServicesPort, options.DisplayName });
            }
        }

        [Fact]
        public void With_the_Dashboard_installed_locally_Next_stores_its_service_account()
        {
            // With the Dashboard installed locally, the host box is fixed to "localhost" and
            // disabled. The port comes from CoreServicesPort and the display name defaults to the
            // machine name. The account is stored as the IDS service account, and RemoteHostname
            // stays empty.
            properties.IsDashboardInstalledLocally = true;
            properties.DashboardOptions.CoreServicesPort = dashboard.Port;
            using (var host = new StepHost(new DashboardCredentialsStep()))
            {
                var hostName = Ui.Find<TextBox>(host.Step, "txtHost");
                Assert.Equal("localhost", hostName.Text);
                Assert.False(hostName.Enabled);
                Assert.Equal(dashboard.Port.ToString(), Ui.Find<TextBox>(host.Step, "txtPort").Text);
                Assert.Equal(Environment.MachineName, Ui.Find<TextBox>(host.Step, "txtDisplayName").Text);
                Ui.Type(host.Step, "txtUsername", DashboardServiceStandIn.User);
                Ui.Type(host.Step, "txtPassword", DashboardServiceStandIn.Password);

                Assert.Empty(host.Next());

                Assert.IsType<DescriptionStep>(host.NextStep);
                DashboardOptions options = properties.DashboardOptions;
                Assert.True(options.InstallLocal && options.RegisterWithDashboard);
                Assert.Equal(DashboardServiceStandIn.User, options.IDSUsername);
                Assert.Equal(DashboardServiceStandIn.Password, options.IDSPassword);
                Assert.Equal(string.Empty, options.RemoteHostname);
            }
        }

        [Fact]
        public void Each_empty_field_is_named_and_once_all_are_filled_the_step_goes_on()
        {
            using (var host = new StepHost(new DashboardCredentialsStep()))
            {
                Fill(host, "", "", "", "");
                var checks = new (string Message, string Field, string Correction)[]
                {
                    (Constants.HostFieldEmpty, "txtHost", "localhost"),
                    (Constants.PortFielsEmpty, "txtPort", "port"),
                    (Constants.PortFielsEmpty, "txtPort", dashboard.Port.ToString()),
                    (Constants.UsernameFielsEmpty, "txtUsername", DashboardServiceStandIn.User),
                    (Constants.PasswordFieldEmpty, "txtPassword", DashboardServiceStandIn.Password)
                };
                foreach (var check in checks)
                {
                    // Each message ends with a newline and Constants.ValidCreds.
                    Assert.Contains(check.Message + "\n" + Constants.ValidCreds, Assert.Single(host.Next()));
                    Assert.Null(host.NextStep);
                    Ui.Type(host.Step, check.Field, check.Correction);
                }

                Assert.Empty(host.Next());
                Assert.IsType<DescriptionStep>(host.NextStep);
            }
        }

        [Fact]
        public void A_wrong_password_or_no_Dashboard_is_reported_unless_validation_is_off()
        {
            using (var host = new StepHost(new DashboardCredentialsStep()))
            {
                Fill(host, "localhost", dashboard.Port.ToString(), DashboardServiceStandIn.User, "wrong");
                Assert.Contains(Constants.IncorrectRemoteCreds, Assert.Single(host.Next()));

                // A port with no listener turns the wrong-credentials message into the
                // not-connected message.
                Ui.Type(host.Step, "txtPort", FreePort().ToString());
                Assert.Contains(Constants.RemoteNotConnected, Assert.Single(host.Next()));
                Assert.Null(host.NextStep);

                // With NoValidationRequired set, Next accepts the same unreachable port and goes
                // on.
                properties.installSettings.NoValidationRequired = true;
                Assert.Empty(host.Next());
                Assert.IsType<DescriptionStep>(host.NextStep);
            }
        }

        [Fact]
        public void A_Dashboard_older_than_the_registration_needs_is_reported()
        {
            using (var old = new DashboardServiceStandIn("4.5.0.0"))
            using (var host = new StepHost(new DashboardCredentialsStep()))
            {
                Fill(host, "localhost", old.Port.ToString(), DashboardServiceStandIn.User, DashboardServiceStandIn.Password);

                // The message is formatted with the version the Dashboard reported and the minimum
                // version registration needs.
                Assert.Contains(string.Format(Constants.DashboardVersionNotSupportedForRegistration, "4.5.0.0", Constants.DashboardVersionForSafeRegistration),
                    Assert.Single(host.Next()));
                Assert.Null(host.NextStep);
            }
        }

        [Fact]
        public void Back_keeps_what_was_entered()
        {
            using (var host = new StepHost(new DashboardCredentialsStep()))
            {
                Fill(host, "dashboard-host", "9300", "DOMAIN\\user", "pw");
                Ui.Type(host.Step, "txtDisplayName", "HR");

                // Back stores what was typed (the port parsed to 9300) but leaves
                // RegisterWithDashboard false.
                host.Step.BackButtonClicked();

                DashboardOptions options = properties.DashboardOptions;
                Assert.Equal(new object[] { "dashboard-host", 9300, "DOMAIN\\user", "pw", "HR" },
                    new object[] { options.RemoteHostname, options.CoreServicesPort, options.RemoteUsername, options.RemotePassword, options.DisplayName });
                Assert.False(options.RegisterWithDashboard);
            }
        }

        [Fact]
        public void SafeRegistration_registers_SQL_Safe_once_and_upgrades_it_after()
        {
            // RegisterSafe takes its target from these DashboardOptions: changing only
            // RemotePassword to "wrong" later makes it return false.
            DashboardOptions options = properties.DashboardOptions;
            options.InstallLocal = false;
            options.RemoteHostname = "localhost";
            options.CoreServicesPort = dashboard.Port;
            options.RemoteUsername = DashboardServiceStandIn.User;
            options.RemotePassword = DashboardServiceStandIn.Password;
            options.DisplayName = "FINANCE";
            var info = new CwfPluginInfo
            {
                ServerInfo = new CwfServerInfo
                {
                    ServiceAccount = options.RemoteUsername,
                    ServiceAccountPass = options.RemotePassword,
                    HostUrl = new HostUrlData { HostName = options.RemoteHostname, PortNumber = options.CoreServicesPort }
                }
            };
            // The helper is built from the same host, port and account, and is used only to read
            // back what RegisterSafe stored.
            var helper = new InstanceRegistrationHelper(info);

            Assert.True(new SafeRegistration().RegisterSafe());
            Assert.Equal("9.1.0.65", helper.GetSafeProduct("SQLSafe", "FINANCE").Version);
            Assert.True(new SafeRegistration().RegisterSafe());
            Assert.Single(helper.GetSafeProducts("SQLSafe", "FINANCE"));
            Assert.Contains("FINANCE", File.ReadAllText(dashboard.ProductsFile));

            options.RemotePassword = "wrong";
            Assert.False(new SafeRegistration().RegisterSafe());
        }
    }
}
